/*
 * Runs one auction monitor opened from an auction ad. Initialize hides every page, tints the
 * display border and shows the main page that matches the ad's auction type, then marks the ad as
 * read. From the buy pages the player joins a standard or storage auction, which swaps in the
 * matching auction page. A single alert window serves every confirmation and result popup: each
 * popup passes the name of a private method here, and RemoveAlertWindow later runs that method by
 * name through Invoke. Pausing and resuming go through the auction page's IsAuctionPaused flag,
 * and quitting destroys the whole monitor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Localization;

public class AuctionCanvasManager : MonoBehaviour
{ 
    /// <summary>
    /// SetColorByAuctionType picks from these: the STORAGE pair for TO_BUY_STORAGE auctions and the
    /// STANDARD pair for every other type. Each pair has one border colour and one button colour.
    /// </summary>
    public static Color STANDARD_AUCTION_BORDER_COLOR = new Color32(16, 10, 197, 255);
    public static Color STANDARD_AUCTION_BUTTON_COLOR = new Color32(0, 33, 253, 255);
    public static Color STORAGE_AUCTION_BORDER_COLOR = new Color32(36, 143, 41, 255);
    public static Color STORAGE_AUCTION_BUTTON_COLOR = new Color32(53, 248, 62, 255);

    [SerializeField] private GameObject buyMainPage;
    [SerializeField] private GameObject buyAuctionPage;
    [SerializeField] private GameObject buyStorageMainPage;
    [SerializeField] private GameObject buyStorageAuctionPage;
    [SerializeField] private GameObject sellMainPage;
    [SerializeField] private GameObject alertWindow;
    /// <summary>
    /// This is fetched in Initialize, so the Play...Sound methods need Initialize to have run
    /// first.
    /// </summary>
    private AudioSource sfx;
    [SerializeField] private AudioClip myBidSound;
    [SerializeField] private AudioClip alertSound;
    [SerializeField] private AudioClip endAuctionWinSound;
    [SerializeField] private AudioClip endAuctionFailSound;
    [SerializeField] private AudioClip choiceSound;
    [SerializeField] private AudioClip clockSound;

    /// <summary>
    /// This is set in Initialize. GetAuctionType and SignAuctionAdAsRead read it, so
    /// SetColorByAuctionType also depends on Initialize having run.
    /// </summary>
    private AuctionAdAsset currentAuctionAd;

    /// <summary>
    /// Auctions asked for by a single-item page, waiting for the buy list to take them.
    /// </summary>
    private List<NPCAssetInfo> startRequestList = new List<NPCAssetInfo>();

    public void Initialize(AuctionAdAsset auctionAd)
    {
        sfx = GetComponent<AudioSource>();
        currentAuctionAd = auctionAd;

        // Start from a blank state so that only the page chosen by the switch below is visible,
        // even if the monitor is initialized again.
        ClearPages();

        // currentAuctionAd is already assigned at this point, so the colour lookup sees this ad's
        // type. false selects the border colour.
        SetColorByAuctionType(this.transform.Find("ComputerDisplay/Bordo").gameObject, false);

        switch (auctionAd.AuctionEvent.AuctionType)
        {
            case AuctionType.TO_BUY:
                buyMainPage.SetActive(true);
                buyMainPage.GetComponent<AuctionBuyMainPageManager>().Initialize(auctionAd.AuctionEvent.ItemsNumber);
                AnalyticsService.AuctionBuyStartSession(); //for analytics
                break;
            case AuctionType.TO_SELL:
                sellMainPage.SetActive(true);
                sellMainPage.GetComponent<AuctionSellMainPageManager>().Initialize();
                AnalyticsService.AuctionSellStartSession(); //for analytics
                break;
            case AuctionType.TO_BUY_STORAGE:
                buyStorageMainPage.SetActive(true);
                buyStorageMainPage.GetComponent<AuctionBuyStorageMainPageManager>().Initialize(auctionAd.AuctionEvent.ItemsNumber);
                break;
            // An unknown type logs an error and returns early, leaving every page hidden and the
            // ad not marked as read.
            default:
                Debug.LogError("AuctionType non gestito - " + auctionAd.AuctionEvent.AuctionType.ToString());
                return;
        }

        SignAuctionAdAsRead();
    }

    /// <summary>
    /// Shows the ad's XText marker and hides its button object.
    /// </summary>
    private void SignAuctionAdAsRead()
    {
        currentAuctionAd.XText.SetActive(true);
        currentAuctionAd.AdButtonObject.SetActive(false);
    }

    private void ClearPages()
    {
        buyMainPage.SetActive(false);
        buyAuctionPage.SetActive(false);
        buyStorageMainPage.SetActive(false);
        buyStorageAuctionPage.SetActive(false);
        alertWindow.SetActive(false);
        sellMainPage.SetActive(false);
    }

    /// <summary>
    /// The position goes to InitializeStandardAuction. EndAuction later reads AuctionPosition back
    /// from this page to remove the finished entry from the buy list.
    /// </summary>
    public void JoinAuction(NPCAssetInfo auctionInfo, int auctionPosition)
    {
        ClearPages();
        PlayChoiceSound();

        buyAuctionPage.SetActive(true);
        buyAuctionPage.GetComponent<AuctionPageManager>().InitializeStandardAuction(auctionInfo, auctionPosition);
    }

    public void JoinStorageAuction(List<NPC> itemsList)
    {
        ClearPages();
        PlayChoiceSound();

        buyStorageAuctionPage.SetActive(true);
        buyStorageAuctionPage.GetComponent<AuctionPageManager>().InitializeStorageAuction(itemsList);
    }

    /// <summary>
    /// The running auction page is paused before asking for confirmation. Confirming runs
    /// QuitAuctionMainPage for storage auctions or EndAuction for standard ones. Cancelling must go
    /// through AlertWindowCancelButton to unpause.
    /// </summary>
    public void ExitAuctionBeforeEndPopup(bool isStorageAuction)
    {
        (isStorageAuction ? buyStorageAuctionPage : buyAuctionPage).GetComponent<AuctionPageManager>().IsAuctionPaused = true;
        PlayAlertSound();
        alertWindow.SetActive(true);
        alertWindow.GetComponent<AuctionAlertWindowManager>().Initialize(TextManager.AuctionSureToExitTitle(), TextManager.AuctionSureToExitDescription(), false, isStorageAuction ? "QuitAuctionMainPage" : "EndAuction");
    }

    public void EndAuctionResultsPopup(int bidValue, string bidderName, bool isStorageAuction, bool hasPGWon)
    {
        // hasPGWon chooses between the win and fail sounds. The follow-up method is chosen the
        // same way as in ExitAuctionBeforeEndPopup.
        PlayEndAuctionSound(hasPGWon);
        alertWindow.SetActive(true);
        alertWindow.GetComponent<AuctionAlertWindowManager>().Initialize(TextManager.AuctionEndedTitle(), TextManager.AuctionEndedDescription(bidValue, bidderName), true, isStorageAuction ? "QuitAuctionMainPage" : "EndAuction");
    }

    public void QuitAuctionMainPagePopup()
    {
        PlayAlertSound();
        alertWindow.SetActive(true);
        alertWindow.GetComponent<AuctionAlertWindowManager>().Initialize(TextManager.GetAuctionWantToQuitTitle(), TextManager.GetAuctionWantToQuitDescription(), false, "QuitAuctionMainPage");
    }

    public void SellItemPopup()
    {
        PlayAlertSound();
        alertWindow.SetActive(true);
        alertWindow.GetComponent<AuctionAlertWindowManager>().Initialize(TextManager.GetAuctionWantToSellThisItemTitle(), TextManager.GetAuctionWantToSellThisItemDescription(), false, "SellItemOnAuction");
    }

    /// <summary>
    /// This uses the two-argument Initialize, so no follow-up method name is passed and closing the
    /// window invokes nothing by name.
    /// </summary>
    public void InfoItemPopup(IAuctionBuyPageManager page)
    {
        PlayAlertSound();
        alertWindow.SetActive(true);
        alertWindow.GetComponent<AuctionAlertWindowManager>().Initialize(LocalizationService.Instance.GetTextByKey("auctionInfoItemTitle"), LocalizationService.Instance.GetTextByKey("auctionInfoItemDescription"));
    }

    public void ExpertAcquireItemPopup(IAuctionBuyPageManager page)
    {
        PlayAlertSound();
        alertWindow.SetActive(true);
        alertWindow.GetComponent<AuctionAlertWindowManager>().Initialize(LocalizationService.Instance.GetTextByKey("auctionExpertAcquireItemTitle"), LocalizationService.Instance.GetTextByKey("auctionExpertAcquireItemDescription"));
    }

    /// <summary>
    /// Queues a single-item auction. StartRequestList returns this same list instance, so whoever
    /// reads it sees and can change these entries.
    /// </summary>
    public void AddNewItemAuctionToStartRequestList(NPCAssetInfo auctionInfo)
    {
        startRequestList.Add(auctionInfo);
    }

    public List<NPCAssetInfo> StartRequestList
    {
        get { return startRequestList; }
    }

    /// <summary>
    /// Called by name from RemoveAlertWindow when the alert raised by SellItemPopup is confirmed.
    /// Invoke can reach private methods.
    /// </summary>
    private void SellItemOnAuction()
    {
        sellMainPage.GetComponent<AuctionSellMainPageManager>().SellItem();
    }

    public void SellItemOkPopup()
    {
        PlayAlertSound();
        alertWindow.SetActive(true);
        alertWindow.GetComponent<AuctionAlertWindowManager>().Initialize(TextManager.GetAuctionItemSoldOnAuctionTitle(), TextManager.GetAuctionItemSoldOnAuctionDescription(), true, "QuitAuctionSellMainPage");
    }

    /// <summary>
    /// methodToInvoke must match a method on this component, such as EndAuction,
    /// QuitAuctionMainPage, QuitAuctionSellMainPage or SellItemOnAuction. The method is run through
    /// Unity's Invoke, not called directly.
    /// </summary>
    public void RemoveAlertWindow(string methodToInvoke)
    {
        alertWindow.SetActive(false);
        Invoke(methodToInvoke, 0);
    }

    /// <summary>
    /// Resumes the auction page that is visible.
    /// </summary>
    public void AlertWindowCancelButton()
    {
        // The two checks are independent. Whichever auction page is active gets unpaused; if
        // neither is active, nothing changes.
        if (buyAuctionPage.activeSelf)
        {
            buyAuctionPage.GetComponent<AuctionPageManager>().IsAuctionPaused = false;
        }
        if (buyStorageAuctionPage.activeSelf)
        {
            buyStorageAuctionPage.GetComponent<AuctionPageManager>().IsAuctionPaused = false;
        }
    }

    /// <summary>
    /// The auction is removed by its stored position before PopulateMainPage runs, so the rebuilt
    /// list no longer shows the finished auction.
    /// </summary>
    private void EndAuction()
    {
        buyMainPage.SetActive(true);
        buyMainPage.GetComponent<AuctionBuyMainPageManager>().RemoveAuction(buyAuctionPage.GetComponent<AuctionPageManager>().AuctionPosition);
        buyAuctionPage.SetActive(false);
        buyMainPage.GetComponent<AuctionBuyMainPageManager>().PopulateMainPage();
    }

    private void QuitAuctionSellMainPage()
    {
        QuitAuctionMainPage();
    }

    private void QuitAuctionMainPage()
    {
        CloseAuctionMonitor();
    }

    /// <summary>
    /// Hides every page, then destroys the whole monitor object, taking the pages and their auction
    /// state with it.
    /// </summary>
    public void CloseAuctionMonitor()
    {
        ClearPages();
        GameObject.Destroy(this.gameObject);
    }

    private AuctionType GetAuctionType()
    {
        return this.currentAuctionAd.AuctionEvent.AuctionType;
    }

    /// <summary>
    /// Example: for a TO_BUY_STORAGE ad with isButton true, the storage button colour is used;
    /// TO_BUY and TO_SELL fall through to the standard pair. The target object must carry an Image
    /// component.
    /// </summary>
    public void SetColorByAuctionType(GameObject objectToBeColored, bool isButton)
    {
        Color32 color;

        switch (GetAuctionType())
        {
            case AuctionType.TO_BUY_STORAGE:
                color = isButton ? STORAGE_AUCTION_BUTTON_COLOR : STORAGE_AUCTION_BORDER_COLOR;
                break;
            default:
                color = isButton ? STANDARD_AUCTION_BUTTON_COLOR : STANDARD_AUCTION_BORDER_COLOR;
                break;
        }

        objectToBeColored.GetComponent<Image>().color = color;
    }

    public void PlayNewBidSound()
    {
        Utils.PlayEffectAudioSource(sfx, this.myBidSound);
    }

    public void PlayAlertSound()
    {
        Utils.PlayEffectAudioSource(sfx, this.alertSound);
    }

    public void PlayEndAuctionSound(bool hasPGWon)
    {
        Utils.PlayEffectAudioSource(sfx, hasPGWon ? this.endAuctionWinSound : this.endAuctionFailSound);
    }

    public void PlayChoiceSound()
    {
        Utils.PlayEffectAudioSource(sfx, this.choiceSound);
    }

    /// <summary>
    /// Plays the clock clip on the AudioSource passed in, not on this object's sfx.
    /// </summary>
    public void PlayClockSound(AudioSource audioSource)
    {
        Utils.PlayEffectAudioSource(audioSource, this.clockSound);
    }

    /// <summary>
    /// These static helpers need no instance. The item is requested with minimum rarity RARE, and
    /// the NPC is always a SELLER holding the given item.
    /// </summary>
    public static Item GenerateNewAuctionItem(PCLevel level)
    {
        return ItemGeneratorService.generateNewItemOfMinRarity(level, Rarity.RARE, null, true);
    }

    public static NPC GenerateNewAuctionNPC(PCLevel level, Item item)
    {
        return NPCGeneratorService.generateNewNPC(level, NPCType.SELLER, item);
    }
}
