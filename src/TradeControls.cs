/*
 * Handles the trade screen's buttons. SetupCounterOfferSlider seeds CounterOfferDisplay with a
 * starting price and an upper bound, DealButton accepts or counters, NoDealButton ends the trade,
 * and CounterOfferButton sends the player's offer to TradeManager. After an accept or a no-deal, a
 * buttonPressed latch blocks both of those handlers until EnableControllerButtons clears it, and
 * DisableControllerButtons turns off every button tagged GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeControls : MonoBehaviour
{
    private AudioSource sfx;
    private CounterOfferDisplay counterOfferDisplay;

    private int minValue;
    private int maxValue;
    private int padValue;
    private int increment;
    /// <summary>
    /// The player's current counter offer; DealButton compares it with the NPC's offer, and
    /// CounterOfferButton sends it.
    /// </summary>
    private int counterOffer;

    private bool buttonPressed = false;

    [SerializeField]
    private AudioClip counterOfferButton;
    [SerializeField]
    private AudioClip dealButton;
    [SerializeField]
    private AudioClip nodealButton;
    [SerializeField]
    private AudioClip error;

    // Use this for initialization
    private void Start()
    {
        sfx = GetComponent<AudioSource>();
        counterOfferDisplay = FindObjectOfType<CounterOfferDisplay>();
    }

    public void SetupCounterOfferSlider()
    {
        TradeManager tradeInstance = TradeManager.Instance;
        int initialPrice;
        NPC npc = tradeInstance.TradeService.Npc;
        int playerCash = GameManager.Instance.Game.Cash;
        
        if (npc.Type == NPCType.SELLER)
        {
            if (tradeInstance.TradeService.Trade.Offer > -1)
            {
                if (tradeInstance.TradeService.Trade.PcOffer == -1)
                {
                    // A seller's opening offer is capped by cash: an offer of 500 with 300 cash
                    // starts the slider at 300.
                    initialPrice = Mathf.Min(tradeInstance.TradeService.Trade.Offer, playerCash);
                } else {
                    // Once the player has offered, the slider restarts from that offer for either
                    // NPC type.
                    initialPrice = tradeInstance.TradeService.Trade.PcOffer;
                }
            }
            else
            {
                initialPrice = Mathf.Min(tradeInstance.EstimatedPrice, playerCash);
            }
        } else {
            if (tradeInstance.TradeService.Trade.Offer > -1)
            {
                if (tradeInstance.TradeService.Trade.PcOffer == -1)
                {
                    initialPrice = tradeInstance.TradeService.Trade.Offer;
                } else
                {
                    initialPrice = tradeInstance.TradeService.Trade.PcOffer;
                }
            }
            else if (tradeInstance.EstimatedPrice > 0)
            {
                initialPrice = tradeInstance.EstimatedPrice;
            }
            else
            {
                // With no offer and no positive estimate, a buyer starts from
                // ShopManager.GetPricePaid for the NPC's InventoryId.
                initialPrice = ShopManager.Instance.GetPricePaid(npc.InventoryId);
            }
        }
        // Only sellers get an upper bound, which is the player's cash rounded by increment. Buyers
        // use -1.
        int maxOffer = npc.Type == NPCType.SELLER ? Utils.GetPriceRoundedByIncrement(playerCash, 0) : -1;
        counterOfferDisplay.Inizialize(initialPrice, maxOffer);
    }

    public void DealButton()
    {
        if (!buttonPressed)
        {
            sfx.clip = dealButton;
            Utils.PlayEffectAudioSource(sfx);
            // Matching the NPC's offer exactly accepts the deal; any other value becomes a counter
            // offer, which leaves buttonPressed unset.
            if (counterOffer == TradeManager.Instance.TradeService.Trade.Offer)
            {
                buttonPressed = true;
                TradeManager.Instance.DealButton();
                DisableControllerButtons();
            } else {
                CounterOfferButton();
            }
        }
    }

    public void NoDealButton()
    {
        if (!buttonPressed)
        {
            buttonPressed = true;

            sfx.clip = nodealButton;
            Utils.PlayEffectAudioSource(sfx);
            TradeManager.Instance.NoDealButton();

            DisableControllerButtons();
        }
    }

    public void CounterOfferButton()
    {
        // Only a seller trade needs cash: if the counter offer exceeds cash, an error sound and a
        // not-enough-money message play and nothing is sent.
        if (TradeManager.Instance.TradeService.Npc.Type == NPCType.SELLER && GameManager.Instance.Game.Cash < counterOffer)
        {
            sfx.clip = error;
            Utils.PlayEffectAudioSource(sfx);
            GameObject.Find("NPCQueue").GetComponent<NPCQueue>().PrintOnEndTradeWindow(TextManager.OhNo(), TextManager.NotEnoughMoney(), false);
            return;
        }
        sfx.clip = counterOfferButton;
        Utils.PlayEffectAudioSource(sfx);
        // Copies the display's shown text into CurrentPrice, wrapped in bold rich-text tags,
        // before the offer is sent.
        GameObject.Find("CurrentPrice").GetComponent<Text>().text = "<b>$ " + counterOfferDisplay.gameObject.transform.GetComponentInChildren<Text>().text + "</b>";
        TradeManager.Instance.CounterOffer(counterOffer);
    }

    /// <summary>
    /// These are plain accessors over the backing fields; only counterOffer is read within this
    /// class.
    /// </summary>
    public int MinValue
    {
        get
        {
            return minValue;
        }

        set
        {
            minValue = value;
        }
    }

    public int MaxValue
    {
        get
        {
            return maxValue;
        }

        set
        {
            maxValue = value;
        }
    }

    public int PadValue
    {
        get
        {
            return padValue;
        }

        set
        {
            padValue = value;
        }
    }

    public int Increment
    {
        get
        {
            return increment;
        }

        set
        {
            increment = value;
        }
    }
    public int CounterOffer
    {
        get
        {
            return counterOffer;
        }

        set
        {
            counterOffer = value;
        }
    }

    public void DisableControllerButtons()
    {
        // The display is deinitialized first, then every GameController-tagged object's Button is
        // made non-interactable, so each such object needs a Button.
        counterOfferDisplay.DeInizialize();
        GameObject[] controllers = GameObject.FindGameObjectsWithTag("GameController");
        foreach (GameObject controller in controllers)
        {
            controller.GetComponent<Button>().interactable = false;
        }
    }
    public void EnableControllerButtons()
    {
        GameObject[] controllers = GameObject.FindGameObjectsWithTag("GameController");
        foreach (GameObject controller in controllers)
        {
            controller.GetComponent<Button>().interactable = true;
        }
        // Clearing the latch here is the only way DealButton and NoDealButton work again after an
        // accept or a no-deal.
        buttonPressed = false;
    }
}
