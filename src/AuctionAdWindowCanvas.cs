/*
 * Shows an auction offer window. Initialize fills the title, description, picture and OK button
 * from the AuctionAdAsset, and decides from the player's level and the shop inventory whether the
 * OK button can be pressed. OkButton either starts a rewarded ad through AdsManager or goes
 * straight to AuctionEventAdIsOK, which closes the window and opens the auction canvas with the
 * same asset. Children are found by path under GenericWindow, so renaming them in the prefab
 * breaks these lookups.
 */
using UnityEngine;
using UnityEngine.UI;

public class AuctionAdWindowCanvas : MonoBehaviour
{
    [SerializeField] GameObject videoIcon;

    [SerializeField] GameObject auctionNotOkWindowPrefab;
    [SerializeField] GameObject auctionCanvas;
    [SerializeField] GameObject goPremiumNoAdsButton;

    [SerializeField] Sprite auctionBuyImage;
    [SerializeField] Sprite auctionSellImage;
    [SerializeField] Sprite storageAuctionImage;

    /// <summary>
    /// Set by Initialize and handed on unchanged to the auction canvas, so Initialize must run
    /// before any button handler.
    /// </summary>
    private AuctionAdAsset auctionAd;

    /// <summary>
    /// Blocks a second run of a button handler while one is in progress; CancelButton leaves it set
    /// because the window is being destroyed.
    /// </summary>
    private bool buttonPressed = false;

    public void Initialize(AuctionAdAsset auctionAd)
    {
        this.auctionAd = auctionAd;
        // The level check comes first because it chooses the description text and also blocks the
        // OK button whatever the inventory holds.
        bool isAuctionDisabled = IsAuctionDisabled(this.auctionAd.AuctionEvent.AuctionType);

        // Imposto il titolo
        transform.Find("GenericWindow/Title").GetComponent<Text>().text = auctionAd.AdTitle;

        // Imposto la descrizione
        transform.Find("GenericWindow/Description").GetComponent<Text>().text =
            TextManager.GetAuctionAdDescription(
                auctionAd.AuctionEvent, isAuctionDisabled, GetPCLevelNeededByAuctionType(auctionAd.AuctionEvent.AuctionType));

        // Imposto l'immagine
        transform.Find("GenericWindow/AuctionHammerImage").GetComponent<Image>().sprite =
            GetAuctionImageByAuctionType(this.auctionAd.AuctionEvent.AuctionType);

        // Imposto il bottone di OK
        bool isAuctionPremiumOnly = this.isAuctionPremiumOnly(this.auctionAd.AuctionEvent.AuctionType);

        // NON ci sono bottoni "Premium" nella versione corrente
        transform.Find("GenericWindow/BuyFullButton").gameObject.SetActive(false);
        transform.Find("GenericWindow/PremiumOnlyText").gameObject.SetActive(false);

        // Metto il bottone di OK in base al tipo di asta
        if (isAuctionDisabled)
        {
            // Se non ho a sufficienza di PCLevel per partecipare all'asta, non faccio partire nulla
            SetOkButton(false, false, auctionAd.AuctionEvent.AuctionType);
        }
        else
        {
            // With enough level, the button is enabled only when the inventory suits this auction
            // type; the video icon stays hidden in both branches.
            if (isInventoryOkForAuction(auctionAd.AuctionEvent))
                SetOkButton(false, true, auctionAd.AuctionEvent.AuctionType);
            else
                SetOkButton(false, false, auctionAd.AuctionEvent.AuctionType);
        }
    }

    private bool isAuctionPremiumOnly(AuctionType auctionType)
    {
        return auctionType == AuctionType.TO_BUY_STORAGE;
    }

    private bool IsAuctionDisabled(AuctionType auctionType)
    {
        // Relies on the ordering of PCLevel values: TO_BUY_STORAGE needs APPRENTICE, so any level
        // that compares below APPRENTICE disables that auction.
        return GameManager.Instance.Game.Level < GetPCLevelNeededByAuctionType(auctionType);
    }

    private PCLevel GetPCLevelNeededByAuctionType(AuctionType auctionType)
    {
        // Per il momento le altre aste sono accessibili a tutti i player
        switch (auctionType)
        {
            case AuctionType.TO_BUY_STORAGE:
                return PCLevel.APPRENTICE;
            default:
                return PCLevel.BEGINNER;
        }
    }

    private Sprite GetAuctionImageByAuctionType(AuctionType auctionType)
    {
        switch (auctionType)
        {
            case AuctionType.TO_BUY:
                return auctionBuyImage;
            case AuctionType.TO_BUY_STORAGE:
                return storageAuctionImage;
            case AuctionType.TO_SELL:
                return auctionSellImage;
            default:
                // Throws for any type other than the three handled, so Initialize stops before the
                // OK button is set up.
                throw new UnityEngine.UnityException("Unkown auction type " + auctionType + " - GetAuctionImageByAuctionType");
        }
    }

    private bool isInventoryOkForAuction(AuctionEvent auction)
    {
        // Buying needs at least one free slot and selling needs at least one item. For a storage
        // auction, 3 free slots against ItemsNumber 4 gives false. Any other type falls through to
        // false.
        if (auction.AuctionType == AuctionType.TO_BUY)
        {
            if (!ShopManager.Instance.IsInventoryFull())
                return true;
        }
        else if (auction.AuctionType == AuctionType.TO_SELL)
        {
            if (!ShopManager.Instance.IsInventoryEmpty())
                return true;
        }
        else if (auction.AuctionType == AuctionType.TO_BUY_STORAGE)
        {
            if (ShopManager.Instance.GetNumberOfFreeInventorySlots() >= auction.ItemsNumber)
                return true;
        }

        return false;
    }

    void SetOkButton(bool isVideoIconVisible, bool isButtonInteractable, AuctionType auctionType)
    {
        videoIcon.SetActive(isVideoIconVisible);
        // The no-ads button follows the video icon, so both show or hide together.
        goPremiumNoAdsButton.SetActive(isVideoIconVisible);

        transform.Find("GenericWindow/OkButton").GetComponent<Button>().interactable = isButtonInteractable;
        transform.Find("GenericWindow/OkButton/Text").GetComponent<Text>().text = TextManager.GetAuctionAdButtonLabel(auctionType);
    }

    void RemoveOkButton()
    {
        goPremiumNoAdsButton.SetActive(false);
        // Hides the OK button and the no-ads button but leaves the video icon as it was.
        transform.Find("GenericWindow/OkButton").gameObject.SetActive(false);
    }

    public void OkButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;

            // Faccio partire una pubblicità e da qui l'evento ottenuto
            if (videoIcon.activeSelf)
                AdsManager.Instance.ShowRewardedAdForAuction(auctionAd.AuctionEvent.AuctionType);

            // In base alla risposta, avvio l'asta
            else
                AuctionEventAdIsOK();

            buttonPressed = false;
        }
    }

    public void AuctionEventAdIsOK(bool byCloseButton = false)
    {
        // Unity destroys the object at the end of the frame, so the lines below still run and can
        // read auctionAd. With byCloseButton true, the window only closes.
        Destroy(gameObject);
        if (!byCloseButton)
        {
            Instantiate(auctionCanvas).GetComponent<AuctionCanvasManager>().Initialize(auctionAd);
        }
    }

    public void AuctionEventAdIsNotOK()
    {
        GameObject connectionProblemWindowObj = Instantiate(auctionNotOkWindowPrefab);
        // This window is left in place; the problem window is only added on top, tagged with the
        // AUCTION_BUY_AD phase.
        connectionProblemWindowObj.GetComponent<ConnectionProblemWindowCanvas>().Initialize(ConnectionGamePhase.AUCTION_BUY_AD);
    }

    public void CancelButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;
            Destroy(gameObject);
        }
    }
}
