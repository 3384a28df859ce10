/*
 * Drives the item sheet shown while negotiating with a customer. Awake caches the sound source,
 * the Text fields and the two stamps by path under ItemDescription, plus the scene's ItemAsset.
 * ShowItem stores the customer, activates the sheet and initializes ItemAsset.
 * ActivateNegotiationSheet reads that stored customer, so it must come after ShowItem; it plays a
 * sound, slides the paper in, fills the texts from TextManager and TradeManager, and sets the
 * stamps. The three move methods set the Animator's MoveIn and MoveOut bools as a pair, with at
 * most one of them true.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDetails : MonoBehaviour {
    private AudioSource sfx;
    [SerializeField] private AudioClip displaySound;

    private NPCAssetInfo customer;

    private GameObject timbroFake;
    private GameObject timbroExpert;

    private Text what;
    private Text rarity;
    private Text conditions;
    private Text estValue;
    private Text paid;
    private Text currentPrice;

    private ItemAsset itemAsset;

    private void Awake() {
        sfx = GetComponent<AudioSource>();
        timbroFake = transform.Find("ItemDescription/TimbroFake").gameObject;
        timbroExpert = transform.Find("ItemDescription/TimbroExpert").gameObject;
        what = transform.Find("ItemDescription/What").GetComponent<Text>();
        rarity = transform.Find("ItemDescription/Rarity").GetComponent<Text>();
        conditions = transform.Find("ItemDescription/Conditions").GetComponent<Text>();
        estValue = transform.Find("ItemDescription/EstValue").GetComponent<Text>();
        paid = transform.Find("ItemDescription/Paid").GetComponent<Text>();
        currentPrice = transform.Find("ItemDescription/CurrentPrice").GetComponent<Text>();
        itemAsset = GameObject.Find("ItemAsset").GetComponent<ItemAsset>();
    }

    public void ShowItem(NPCAssetInfo npc) {
        this.customer = npc;
        this.gameObject.SetActive(true);
        // ItemAsset is given the customer's NPC data so it can display the item.
        itemAsset.Initialize(customer.Npc);
    }

    public void ActivateNegotiationSheet() {
        PlayDisplaySound();
        SetPaperMoveInOn();

        what.text = TextManager.ItemDetailsWhat();
        rarity.text = TextManager.ItemDetailsRarity(customer.Npc.Item);
        conditions.text = TextManager.ItemDetailsConditions(customer.Npc.Item);
        estValue.text = TextManager.ItemDetailsEstValue(TradeManager.Instance.EstimatedPrice);

        // The customer's item is looked up in the inventory by InventoryId; if it is absent, the
        // paid line stays blank and the expert stamp stays hidden.
        InventoryItem item = ShopManager.Instance.GetInventoryItem(customer.Npc.InventoryId);
        string paidValue = "";
        bool estimated = false;
        if (item != null) {
            estimated = item.EstimatedByExpert;
            // A Payed of 0 or less leaves the paid line empty.
            if (item.Payed > 0){
               paidValue = TextManager.ItemDetailsPaid(item.Payed);
           }
        }

        // Paid
        paid.text = paidValue;        

        // expert estimation request received
        timbroExpert.SetActive(estimated);
        // check if pc already found it counterfeit
        timbroFake.SetActive(customer.PcItemFakeRecognized);

        CurrentPriceInitialize();
    }

    public void CurrentPriceInitialize() {
        // An Offer of -1 or below shows "$ ???"; 0 and above is formatted as money.
        if (TradeManager.Instance.TradeService.Trade.Offer > -1) {
            currentPrice.text = Utils.GetLocalizedStringForMoney(TradeManager.Instance.TradeService.Trade.Offer);
        } else {
            currentPrice.text = "$ ???";
        }
    }

    private void PlayDisplaySound() {
        sfx.clip = displaySound;
        Utils.PlayEffectAudioSource(sfx);
    }

    public void SetPaperMoveInOn() {
        GetComponent<Animator>().SetBool("MoveIn", true);
        GetComponent<Animator>().SetBool("MoveOut", false);
    }

    public void SetPaperMoveOutOn() {
        GetComponent<Animator>().SetBool("MoveIn", false);
        GetComponent<Animator>().SetBool("MoveOut", true);
    }

    public void SetPaperMoveOff() {
        GetComponent<Animator>().SetBool("MoveIn", false);
        GetComponent<Animator>().SetBool("MoveOut", false);
    }
}
