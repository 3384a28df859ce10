/*
 * Puts an ad button on a shop offered for rent. Start caches the AudioSource, the AdButton child
 * and the XText child, which starts hidden, and Initialize stores the offered BaseShop. AdButton
 * plays a sound and opens a ShopRentWindowCanvas.
 */
using UnityEngine;

public class ShopForRentAdAsset : MonoBehaviour
{
    [SerializeField] GameObject shopForRentWindowPrefab;

    private AudioSource sfx;

    private BaseShop newShop;
    private GameObject xText;
    private GameObject adButtonObject;

    private bool buttonPressed = false;

    void Start()
    {
        sfx = GetComponent<AudioSource>();
        adButtonObject = transform.Find("AdButton").gameObject;
        xText = transform.Find("XText").gameObject;
        xText.SetActive(false);
    }

    public void Initialize(BaseShop shop)
    {
        this.newShop = shop;
    }

    public void AdButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            Utils.PlayEffectAudioSource(sfx);
            GameObject shopForRentWindow = Instantiate(shopForRentWindowPrefab);
            // The window receives this GameObject, through whose ShopForRentAdAsset component
            // NewShop, XText and AdButtonObject can be reached.
            shopForRentWindow.GetComponent<ShopRentWindowCanvas>().Initialize(this.gameObject);

            buttonPressed = false;
        }
    }

    public BaseShop NewShop { get => newShop; set => newShop = value; }
    public GameObject XText { get => xText; set => xText = value; }
    public GameObject AdButtonObject { get => adButtonObject; set => adButtonObject = value; }
}
