using UnityEngine;
using Localization;

/// <summary>
/// Runs the trade with the buyer or seller at the counter. Initialize makes a TradeService for the
/// customer; the table controls (TradeControls) route the player's offers and answers here, and
/// this class passes them to the TradeService, then updates the balloon, the item sheet and the
/// controls, and closes the deal (GameManager.Buy/Sell) or the no deal.
/// </summary>
public class TradeManager : MonoBehaviour
{
    private const string COUNTER_OFFER_SPEECH_KEY = "baloonCounterOffer";
    private const string BAD_COUNTER_OFFER_SPEECH_KEY = "baloonBadCounterOffer";
    private const string LAST_CALL_SPEECH_KEY = "baloonLastCall";
    private const string NO_DEAL_SPEECH_KEY = "baloonNoDeal";
    private const string FAKE_IDENTIFIED_SPEECH_KEY = "baloonFakeIdentified";

    private const string DEAL_TITLE_KEY = "tradeDealTitle";
    private const string BOUGHT_DESCRIPTION_KEY = "tradeBoughtDescription";
    private const string SOLD_DESCRIPTION_KEY = "tradeSoldDescription";
    private const string NO_DEAL_TITLE_KEY = "tradeNoDealTitle";
    private const string NO_DEAL_DESCRIPTION_KEY = "tradeNoDealDescription";
    private const string FAKE_IDENTIFIED_DESCRIPTION_KEY = "tradeFakeIdentifiedDescription";

    private static TradeManager instance;

    private NPCAsset customer;
    private TradeService tradeService;
    /// <summary>
    /// The player's estimate of the item in trade; 0 when the player could not estimate it.
    /// </summary>
    private int estimatedPrice;

    void Awake()
    {
        instance = this;
    }

    public static TradeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TradeManager>();
            }
            return instance;
        }
    }

    public TradeService TradeService
    {
        get { return tradeService; }
    }

    public int EstimatedPrice
    {
        get { return estimatedPrice; }
        set { estimatedPrice = value; }
    }

    /// <summary>
    /// A new trade with the buyer or seller who has just reached the counter, starting from the
    /// player's estimate of the item.
    /// </summary>
    public void Initialize(NPCAsset npcAsset)
    {
        customer = npcAsset;
        estimatedPrice = npcAsset.Info.PcItemEstimatedPrice;
        tradeService = new TradeService(npcAsset.Info.Npc, estimatedPrice);
    }

    /// <summary>
    /// The player chose to deal: the customer names a price or asks for one, the item sheet and
    /// the table controls come in.
    /// </summary>
    public void StartNegotiation()
    {
        Trade trade = tradeService.Trade;
        NPCBaloon.Instance.Speak(trade.Offer > -1 ? TextManager.MyFirstPriceIs(trade.Offer) : TextManager.WhatsYourPrice());

        GetItemDetails().ActivateNegotiationSheet();
        FindObjectOfType<TableControls>().GetComponent<Animator>().SetBool("comeIn", true);
        TradeControls tradeControls = FindObjectOfType<TradeControls>();
        tradeControls.SetupCounterOfferSlider();
        tradeControls.EnableControllerButtons();
    }

    /// <summary>
    /// The player takes the customer's offer.
    /// </summary>
    public void DealButton()
    {
        Trade trade = tradeService.Trade;
        if (trade.Offer < 0)
        {
            return;
        }
        trade.Deal = true;
        CloseDeal(trade.Offer);
    }

    /// <summary>
    /// The player sends the customer away.
    /// </summary>
    public void NoDealButton()
    {
        tradeService.Trade.NoDeal = true;
        CloseNoDeal(LocalizationService.Instance.GetTextByKey(NO_DEAL_SPEECH_KEY),
            string.Format(LocalizationService.Instance.GetTextByKey(NO_DEAL_DESCRIPTION_KEY), tradeService.Npc.Generality.getFullName()));
    }

    /// <summary>
    /// One negotiation turn: the customer accepts, walks away (also when a buyer spots a fake),
    /// or answers with a new offer, which the item sheet and the offer controls then show.
    /// </summary>
    public void CounterOffer(int counterOffer)
    {
        tradeService.counterOffer(counterOffer);
        Trade trade = tradeService.Trade;

        if (trade.Deal)
        {
            CloseDeal(trade.Offer);
            return;
        }

        if (trade.NoDeal)
        {
            if (trade.IdentifiedAsFake)
            {
                CloseNoDeal(LocalizationService.Instance.GetTextByKey(FAKE_IDENTIFIED_SPEECH_KEY),
                    string.Format(LocalizationService.Instance.GetTextByKey(FAKE_IDENTIFIED_DESCRIPTION_KEY),
                        tradeService.Npc.Generality.getFullName(), TextManager.LocalizedItemName(tradeService.Npc.Item.BaseItem.Id)));
            }
            else
            {
                CloseNoDeal(LocalizationService.Instance.GetTextByKey(NO_DEAL_SPEECH_KEY),
                    string.Format(LocalizationService.Instance.GetTextByKey(NO_DEAL_DESCRIPTION_KEY), tradeService.Npc.Generality.getFullName()));
            }
            return;
        }

        string speechKey = COUNTER_OFFER_SPEECH_KEY;
        if (trade.LastCall)
        {
            speechKey = LAST_CALL_SPEECH_KEY;
        }
        else if (trade.WtfAreUKiddingMe)
        {
            speechKey = BAD_COUNTER_OFFER_SPEECH_KEY;
        }
        NPCBaloon.Instance.Speak(string.Format(LocalizationService.Instance.GetTextByKey(speechKey), Utils.GetLocalizedStringForMoney(trade.Offer)));

        GetItemDetails().CurrentPriceInitialize();
        FindObjectOfType<TradeControls>().SetupCounterOfferSlider();
    }

    /// <summary>
    /// The item changes hands at price: bought from a seller with the player's estimate, or sold
    /// to a buyer from the inventory.
    /// </summary>
    private void CloseDeal(int price)
    {
        NPC npc = tradeService.Npc;
        bool fakeAware;
        string description;
        string itemName = TextManager.LocalizedItemName(npc.Item.BaseItem.Id);

        if (npc.isSeller)
        {
            fakeAware = customer.Info.PcItemFakeRecognized;
            GameManager.Instance.Buy(npc.Item, price, estimatedPrice, fakeAware);
            description = string.Format(LocalizationService.Instance.GetTextByKey(BOUGHT_DESCRIPTION_KEY), itemName, Utils.GetLocalizedStringForMoney(price));
        }
        else
        {
            InventoryItem inventoryItem = ShopManager.Instance.GetInventoryItem(npc.InventoryId);
            fakeAware = inventoryItem.IdentifiedAsCounterfeit;
            GameManager.Instance.Sell(inventoryItem, price);
            description = string.Format(LocalizationService.Instance.GetTextByKey(SOLD_DESCRIPTION_KEY), itemName, Utils.GetLocalizedStringForMoney(price));
        }

        EndTrade(tradeService.getSpeechForAcceptedOffer(fakeAware), LocalizationService.Instance.GetTextByKey(DEAL_TITLE_KEY), description);
    }

    private void CloseNoDeal(string speech, string description)
    {
        GameManager.Instance.NoDeal();
        EndTrade(speech, LocalizationService.Instance.GetTextByKey(NO_DEAL_TITLE_KEY), description);
    }

    /// <summary>
    /// The customer has the last word, the controls are locked, and the end-of-trade window calls
    /// the next customer when closed.
    /// </summary>
    private void EndTrade(string speech, string title, string description)
    {
        NPCBaloon.Instance.Speak(speech);
        FindObjectOfType<TradeControls>().DisableControllerButtons();
        NPCQueue.Instance.PrintOnEndTradeWindow(title, description, true);
    }

    private ItemDetails GetItemDetails()
    {
        return GameObject.Find("ItemDetails").GetComponent<ItemDetails>();
    }
}
