/*
 * Puts an ad button on a reward offer. Start caches the AudioSource, the AdButton child and the
 * XText child, which starts hidden. AdButton plays a sound and opens a RewardAdWindowCanvas,
 * passing this component so the window can read Reward and reach both children.
 */
using UnityEngine;

public class RewardAdAsset : MonoBehaviour
{
    [SerializeField] private GameObject rewardAdWindowPrefab;

    private RewardEvent reward;

    private GameObject adButtonObject;
    private GameObject xText;

    private AudioSource sfx;

    private bool buttonPressed = false;

    void Start()
    {
        sfx = GetComponent<AudioSource>();
        adButtonObject = transform.Find("AdButton").gameObject;
        xText = transform.Find("XText").gameObject;
        xText.SetActive(false);
    }

    public void Initialize(RewardEvent reward)
    {
        this.reward = reward;
    }

    public void AdButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            Utils.PlayEffectAudioSource(sfx);
            // buttonPressed is cleared as soon as the window is created, so every later press
            // opens another window.
            Instantiate(rewardAdWindowPrefab).GetComponent<RewardAdWindowCanvas>().Initialize(this);
            
            buttonPressed = false;
        }
    }

    public GameObject AdButtonObject { get => adButtonObject; set => adButtonObject = value; }
    public RewardEvent Reward { get => reward; set => reward = value; }
    public GameObject XText { get => xText; set => xText = value; }
}
