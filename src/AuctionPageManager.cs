using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs one timed auction in which the player bids against computer buyers, either on a single item
/// or on a storage lot of several items treated as one price.
/// </summary>
public class AuctionPageManager : MonoBehaviour {

    /// <summary>
    /// The opening bid is a random 45% to 60% of the item final price, while the computer buyers
    /// stop at 80% to 95% of their own final price.
    /// </summary>
    private const float STARTING_OFFER_PERCENTAGE_MIN = 0.45f;
    private const float STARTING_OFFER_PERCENTAGE_MAX = 0.6f;
    private const float FINAL_PRICE_PERCENTAGE_MIN = 0.8f;
    private const float FINAL_PRICE_PERCENTAGE_MAX = 0.95f;
    /// <summary>
    /// Each raise adds five counter-offer increments to the current bid before rounding.
    /// </summary>
    private const int AUCTION_BID_MULTIPLIER = 5;

    /// <summary>
    /// The countdown restarts at 4 after every bid, and the computer bids when the countdown
    /// reaches a random value from 0 to 2, so it always bids before the time runs out while it is
    /// still willing to.
    /// </summary>
    private const int TOTAL_BIDDING_TIME = 4;
    private const int NPC_TIME_TO_BID_MAX = 2;
    private const int NPC_TIME_TO_BID_MIN = 0;
    /// <summary>
    /// From 3 to 5 computer bidder names are generated per auction.
    /// </summary>
    private const int GENERATED_NPC_NAMES_MIN = 3;
    private const int GENERATED_NPC_NAMES_MAX = 5;


    private bool isStorageAuction;
    private int auctionPosition;
    private NPC auctionNPC;
    private int pcItemEstimatedPrice;
    private List<NPC> itemsOnAuctionList;
    private bool isStartButton = true;

    private List<string> usersList = new List<string>(); //Array of random Customer Names

    private int maxBid;    //Max bid value
    private int currentBid;    //Last higher bid value
    private string currentBidder;  //Name of last bidder
    private int nextBid;   // Value of the next bid
    private int bidTime;       // time at which the NPC will bid
    private int currentTime;      // time of the current turn
    private bool isPgWinning;    //is the PG won
    private bool isAuctionPaused;


    [SerializeField]
    private GameObject bidButton;
    [SerializeField]
    private Transform itemDetails;

    [SerializeField]
    private Text timeLeftValue;
    [SerializeField]
    private Text lastBidValue;
    [SerializeField]
    private Text lastBidder;

    private AudioSource sfx;
    private AuctionCanvasManager auctionManager;

    private void OnDestroy() {
        StopCoroutine(IEAuctionTimer());
    }

    private void OnDisable() {
        StopCoroutine(IEAuctionTimer());
    }

    // Use this for initialization
    void Start() {
        sfx = GetComponent<AudioSource>();
        auctionManager = GetComponentInParent<AuctionCanvasManager>();
    }

    public void InitializeStandardAuction(NPCAssetInfo newAuction, int auctionPosition) {
        isStorageAuction = false;
        this.auctionPosition = auctionPosition;
        this.auctionNPC = newAuction.Npc;
        pcItemEstimatedPrice = newAuction.PcItemEstimatedPrice;
        PopulateItemDetails();
        InitializeAuctionValues(auctionNPC.Item.FinalPrice, auctionNPC.FinalPrice);
        GenerateUsersList();

        AnalyticsService.AuctionBuyStartSingle();
    }

    public void InitializeStorageAuction(List<NPC> itemsList) {
        isStorageAuction = true;
        this.itemsOnAuctionList = itemsList;
        PopulateStorageDetails(); 
        int totalItemsFinalPrice = 0;
        int totalNpcFinalPrice = 0;
        foreach (NPC npc in itemsList) {
            totalItemsFinalPrice += npc.Item.FinalPrice;
            totalNpcFinalPrice += npc.FinalPrice;
        }
        InitializeAuctionValues(totalItemsFinalPrice, totalNpcFinalPrice);
        GenerateUsersList();

        AnalyticsService.AuctionBuyStartStorage();
    }

    private void PopulateItemDetails() {
        itemDetails.transform.Find("Image").GetComponent<Image>().sprite = AssetBundleManager.Instance.GetItemSprite(auctionNPC.Item.BaseItem.SpriteName);
        itemDetails.transform.Find("Text").GetComponent<Text>().text = TextManager.ScannedItemDescription(auctionNPC.Item, pcItemEstimatedPrice, 0);
    }

    private void PopulateStorageDetails() {
        AuctionBuyStorageMainPageManager.PopulateItemsValues(new List<GameObject> {
            itemDetails.transform.Find("Item0").gameObject,
            itemDetails.transform.Find("Item1").gameObject,
            itemDetails.transform.Find("Item2").gameObject,
            itemDetails.transform.Find("Item3").gameObject},
            itemsOnAuctionList,
            false,
            null);
    }

    private void InitializeAuctionValues(int itemFinalPrice, int npcFinalPrice) {
        currentBid = 0;
        currentBidder = "";
        maxBid = GetNpcMaxBid(npcFinalPrice);
        nextBid = GetStartingBid(itemFinalPrice);    //the first bid of the auction
        usersList.Clear();

        UpdateAuctionTimer(0);
        //Values used to modify the page every time I bid
        lastBidValue.text = Utils.GetLocalizedStringForMoney(0);
        lastBidder.text = "";
        lastBidValue.color = TextManager.BLACK_TEXT_COLOR;
        lastBidder.color = TextManager.BLACK_TEXT_COLOR;
        bidButton.transform.GetComponentInChildren<Text>().text = TextManager.StartText();
        bidButton.GetComponent<Button>().interactable = true;

        isStartButton = true;
        isAuctionPaused = false;
    }

    /*Generates names of the NPCs who partecipate in the auction*/
    private void GenerateUsersList() {
        // The upper bound is drawn again on every pass, so the final count is not uniform over 3
        // to 5, though it always stays in that range.
        for (int i = 0; i < UnityEngine.Random.Range(GENERATED_NPC_NAMES_MIN, GENERATED_NPC_NAMES_MAX + 1); i++) {
            usersList.Add(NPCGeneratorService.generateGenerality(null).getFullName());
        }
    }

    /*Main method used to create the auction turns cycle that ends when the auction time ends
     *Hides the button to bid if 0 zero money left*/
    public void BidButton() {
        if (isStartButton) {
            bidButton.transform.GetComponentInChildren<Text>().text = TextManager.BidText(nextBid);
            isStartButton = false;
            if (GameManager.Instance.Game.Cash < nextBid) {
                bidButton.GetComponent<Button>().interactable = false;
            }
            StartAuction();
        } else {
            Bid(true);
        }
    }

    private void StartAuction() {
        UpdateAuctionTimer(TOTAL_BIDDING_TIME);
        // Range with int arguments excludes the maximum, hence the +1 to allow 2.
        bidTime = UnityEngine.Random.Range(NPC_TIME_TO_BID_MIN, NPC_TIME_TO_BID_MAX + 1);
        auctionManager.PlayClockSound(sfx);
        StartCoroutine(IEAuctionTimer());
    }

    private IEnumerator IEAuctionTimer() {
        do {
            yield return new WaitForSecondsRealtime(1.0f);
            // While paused the countdown freezes, but the one-second wait before the pause check
            // is not interrupted.
            yield return new WaitWhile(() => isAuctionPaused);
            UpdateAuctionTimer(currentTime - 1);
            // When the countdown hits the computer bid time the computer raises, which resets the
            // countdown to 4; a bid time of -1 is never reached, so the auction can then run down
            // to 0.
            if (bidTime == currentTime) {
                Bid(false);
            } else if (!isPgWinning && GameManager.Instance.Game.Cash >= nextBid) {
                bidButton.GetComponent<Button>().interactable = true;
            }
        } while (currentTime > 0);
        EndAuction();
    }

    private void Bid(bool isPgBidding) {
        auctionManager.PlayNewBidSound();
        bidButton.GetComponent<Button>().interactable = false;  //turns off the button so that the player does not bid twice in a row

        isPgWinning = isPgBidding;
        // Any bid restarts the full countdown, so the auction ends only after 4 quiet ticks.
        UpdateAuctionTimer(TOTAL_BIDDING_TIME);
        currentBid = nextBid;   //now the last offer is the offer I was ready to raise
        nextBid = GetNextBid(currentBid);  // new offer next turn
        bidButton.transform.GetComponentInChildren<Text>().text = TextManager.BidText(nextBid);   //writes the new value of the offer on the button

        // Once the next bid would exceed the computer maximum the computer stops; for example with
        // a maximum of 900 and a next bid of 950 it never bids again and a player lead wins.
        if (nextBid <= maxBid) {
            bidTime = UnityEngine.Random.Range(NPC_TIME_TO_BID_MIN, NPC_TIME_TO_BID_MAX + 1);
        } else {
            bidTime = -1;  // if the offer exceeds the maximum that the ai customer can pay, then the ai will not re-offer anymore
        }

        if (isPgBidding) {
            //PG determines who made the last bid and makes it disappear in the user list
            currentBidder = GameManager.Instance.Game.Pc.Nickname;
        } else {
            // The previous bidder is taken out of a copy so the same name never bids twice in a
            // row; this needs at least two names, which the 3 to 5 names ensure.
            List<string> auxUsersList = usersList.ToList();
            auxUsersList.Remove(currentBidder);
            currentBidder = auxUsersList.ElementAt(Utils.getRandomIndexForList(auxUsersList.Count)); //NPC determines who made the last bid and makes it disappear in the user list
        }

        //Updates page values that are changed for each bid
        lastBidValue.text = Utils.GetLocalizedStringForMoney(currentBid);
        lastBidder.text = TextManager.GetAuctionBidder(currentBidder);
        lastBidValue.color = isPgBidding ? TextManager.GREEN_TEXT_COLOR : TextManager.RED_TEXT_COLOR;
        lastBidder.color = isPgBidding ? TextManager.GREEN_TEXT_COLOR : TextManager.RED_TEXT_COLOR;
    }

    private void UpdateAuctionTimer(int timeValue) {
        currentTime = timeValue;
        // The shown value is capped at 3, so the reset to 4 displays as 3 and the last second
        // displays as 0.
        timeLeftValue.text = Mathf.Clamp(timeValue, NPC_TIME_TO_BID_MIN, TOTAL_BIDDING_TIME - 1).ToString();  //For graphics reasons I force the value in the latter case
    }

    private void EndAuction() {
        if (isPgWinning) {
            if (isStorageAuction) {
                // Integer division happens before CeilToInt, so the per-item price rounds down;
                // for example a bid of 1000 on 3 items charges 333 each, 999 in total.
                int itemPurchasedCommonPrice = Mathf.CeilToInt(currentBid / itemsOnAuctionList.Count);
                int totalFinalPrice = 0;
                foreach (NPC npc in itemsOnAuctionList) {
                    GameManager.Instance.Buy(npc.Item, itemPurchasedCommonPrice, 0, false, false);
                    totalFinalPrice += npc.Item.FinalPrice;
                }
                // Reports the winning bid as a percentage of the items' total final price, rounded
                // up.
                AnalyticsService.StorageAuctionBuyWin(Mathf.CeilToInt(currentBid * 100f / totalFinalPrice));
            } else {
                GameManager.Instance.Buy(auctionNPC.Item, currentBid, pcItemEstimatedPrice, false, false);
                AnalyticsService.AuctionBuyWin(Mathf.CeilToInt(currentBid * 100f / auctionNPC.Item.FinalPrice));
            }
        }
        sfx.Stop();
        auctionManager.EndAuctionResultsPopup(currentBid, currentBidder, isStorageAuction, isPgWinning);
    }

    public void ExitAuctionBeforeEnd() {
        auctionManager.ExitAuctionBeforeEndPopup(isStorageAuction);

    }

    public bool IsAuctionPaused {
        get { return isAuctionPaused; }
        set { isAuctionPaused = value; }
    }

    /// <summary>
    /// Price helpers are static so they can be used without an auction page; each draws a fresh
    /// random value per call.
    /// </summary>
    public static int GetStartingBid(int itemFinalPrice) {
        return Utils.GetPriceRoundedByIncrement(Mathf.CeilToInt(itemFinalPrice * UnityEngine.Random.Range(STARTING_OFFER_PERCENTAGE_MIN, STARTING_OFFER_PERCENTAGE_MAX)), 0, true);
    }

    public static int GetNpcMaxBid(int npcFinalPrice) {
        return Utils.GetPriceRoundedByIncrement(Mathf.CeilToInt(npcFinalPrice * UnityEngine.Random.Range(FINAL_PRICE_PERCENTAGE_MIN, FINAL_PRICE_PERCENTAGE_MAX)), 0, true);
    }

    public static int GetNextBid(int currentOffer) {
        return Utils.GetPriceRoundedByIncrement(currentOffer + (Utils.GetCounterOfferIncrement(currentOffer) * AUCTION_BID_MULTIPLIER), 0, true);
    }

    public int AuctionPosition {
        get { return auctionPosition; }
    }

}
