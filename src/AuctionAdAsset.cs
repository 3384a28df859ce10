using UnityEngine;
using UnityEngine.UI;
using Localization;

public class AuctionAdAsset : MonoBehaviour
{
    [SerializeField] private GameObject auctionAdWindowPrefab;

    private AudioSource sfx;

    private AuctionEvent auctionEvent;
    private string adTitle;
    private GameObject xText;
    private GameObject adButtonObject;

    private bool buttonPressed = false;

    void Start()
    {
        sfx = GetComponent<AudioSource>();
        // Children are found by name. A prefab without "AdButton" or "XText" throws here, since
        // Find returns null.
        adButtonObject = transform.Find("AdButton").gameObject;
        xText = transform.Find("XText").gameObject;
        xText.SetActive(false);
    }

    /// <summary>
    /// The title names the kind of auction; the ad shows it and the auction window reads it.
    /// </summary>
    public void Initialize(AuctionEvent auctionEvent)
    {
        this.auctionEvent = auctionEvent;
        this.adTitle = GetAdTitleByAuctionType(auctionEvent.AuctionType);
        // Title is looked up here rather than cached in Start, so Initialize works whether or not
        // Start has run.
        transform.Find("Title").GetComponent<Text>().text = adTitle;
    }

    /// <summary>
    /// Every AuctionType member needs a case here. Any other value throws instead of showing an
    /// empty title.
    /// </summary>
    private static string GetAdTitleByAuctionType(AuctionType auctionType)
    {
        switch (auctionType)
        {
            case AuctionType.TO_BUY:
                return LocalizationService.Instance.GetTextByKey("auctionAdTitleBuy");
            case AuctionType.TO_BUY_STORAGE:
                return LocalizationService.Instance.GetTextByKey("auctionAdTitleStorage");
            case AuctionType.TO_SELL:
                return LocalizationService.Instance.GetTextByKey("auctionAdTitleSell");
            default:
                throw new UnityException("Unkown auction type " + auctionType + " - GetAdTitleByAuctionType");
        }
    }

    /// <summary>
    /// Opens the auction window on this asset, so it can read AuctionEvent and AdTitle; the auction
    /// then toggles the button and XText.
    /// </summary>
    public void AdButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            Utils.PlayEffectAudioSource(sfx);
            Instantiate(auctionAdWindowPrefab).GetComponent<AuctionAdWindowCanvas>().Initialize(this);

            buttonPressed = false;
        }
    }

    public AuctionEvent AuctionEvent { get => auctionEvent; set => auctionEvent = value; }
    public string AdTitle { get => adTitle; set => adTitle = value; }
    public GameObject XText { get => xText; set => xText = value; }
    public GameObject AdButtonObject { get => adButtonObject; set => adButtonObject = value; }
}
