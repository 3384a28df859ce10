/*
 * Shows the player's sellable inventory four items at a time on fixed slots and turns a chosen
 * slot into a pending auction sale. Initialize fetches the list and computes the page count. The
 * page buttons move currentPage and repopulate the slots. Each populated slot records its
 * inventory id in a per-slot field. A slot click stores the position and asks for a confirmation
 * popup. SellItem then resolves that id, builds a buyer NPC and a sale price, and stores the sale
 * on the game before removing the item from the shop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AuctionSellMainPageManager : MonoBehaviour {

    /// <summary>
    /// The four slot fields and the position switches below handle positions 0 to 3 only, so
    /// raising this makes them log errors and return null or an empty id.
    /// </summary>
    private const int VISIBLE_ITEMS_PER_PAGE = 4;
    private int pageTotal;
    /// <summary>
    /// Page numbers are 1-based: page 1 shows list indexes 0 to 3.
    /// </summary>
    private int currentPage = 1;
    private int currentMaxItemDisplayed = -1;
    private List<InventoryItem> sellableItemsList;

    /// <summary>
    /// Both bounds are above 1, so the sale price ends up 5% to 20% above the buyer NPC's final
    /// price, before rounding.
    /// </summary>
    private const float FINAL_PRICE_PERCENTAGE_MIN = 1.05f;     // ratio between the auction price and the estimated final price of the item
    private const float FINAL_PRICE_PERCENTAGE_MAX = 1.2f;

    [SerializeField]
    private GameObject itemAsset0;
    [SerializeField]
    private GameObject itemAsset1;
    [SerializeField]
    private GameObject itemAsset2;
    [SerializeField]
    private GameObject itemAsset3;
    /// <summary>
    /// Filled by PopulateItemAsset each time a page is drawn. SellItem reads the one matching the
    /// clicked slot, so it must reflect the page currently on screen.
    /// </summary>
    private string invItemId0;
    private string invItemId1;
    private string invItemId2;
    private string invItemId3;

    [SerializeField]
    private GameObject nextItemsButton;
    [SerializeField]
    private GameObject prevItemsButton;

    private int positionToBeSold;
    private AuctionCanvasManager auctionManager;

    public void Initialize() {
        auctionManager = GetComponentInParent<AuctionCanvasManager>();
        sellableItemsList = ShopManager.Instance.GetSellableItemsList(true);
        // With an empty list pageTotal would be 0 and no slot could be filled, so initialization
        // stops here.
        if (sellableItemsList.Count == 0) {
            throw new UnityException("Initializing AuctionSell with 0 items!");
        }
        // The float division is needed for rounding up. For example, 9 items give 9 / 4 = 2.25,
        // which rounds up to 3 pages, while integer division would give 2 and hide the ninth item.
        pageTotal = Mathf.CeilToInt(sellableItemsList.Count / (float)VISIBLE_ITEMS_PER_PAGE);
        PopulateMainPage();
        // With a single page, next is disabled from the start. Previous is always disabled on page
        // 1.
        nextItemsButton.GetComponent<Button>().interactable = currentPage == pageTotal ? false : true;
        prevItemsButton.GetComponent<Button>().interactable = false;
    }

    private void PopulateMainPage() {
        // Hiding every slot first means a short last page leaves no stale slots visible.
        ClearAllItems();
        // For example, page 3 with 9 items gives first = 8 and last = min(12, 9) = 9, so only slot
        // 0 is filled.
        int firstItemToDisplay = VISIBLE_ITEMS_PER_PAGE * (currentPage - 1);
        int lastItemToDisplay = Mathf.Min(firstItemToDisplay + VISIBLE_ITEMS_PER_PAGE, sellableItemsList.Count);
        int itemPosition = 0;
        for (int i = firstItemToDisplay; i < lastItemToDisplay; i++) {
            PopulateItemAsset(itemPosition, sellableItemsList.ElementAt(i));
            itemPosition++;
        }
    }

    private bool StillItemsToBeDisplayed(int positionInPage) {
        return positionInPage < VISIBLE_ITEMS_PER_PAGE && currentMaxItemDisplayed < sellableItemsList.Count - 1;
    }

    private void PopulateItemAsset(int position, InventoryItem inventoryItem) {
        GameObject itemAsset = GetItemAssetByPosition(position);
        itemAsset.SetActive(true);
        itemAsset.transform.Find("Image").GetComponent<Image>().sprite = AssetBundleManager.Instance.GetItemSprite(inventoryItem.Item.BaseItem.SpriteName);
        itemAsset.transform.Find("Text").GetComponent<Text>().text = TextManager.ScannedItemDescription(inventoryItem.Item, inventoryItem.EstimatedPrice, inventoryItem.Payed);
        itemAsset.transform.Find("StampFake").gameObject.SetActive(inventoryItem.IdentifiedAsCounterfeit);
        itemAsset.transform.Find("StampExpert").gameObject.SetActive(inventoryItem.EstimatedByExpert);
        // Items identified as counterfeit stay visible with their stamp but cannot be put up for
        // sale.
        itemAsset.GetComponentInChildren<Button>().interactable = !inventoryItem.IdentifiedAsCounterfeit;
        SetInvItemId(position, inventoryItem.Id);
    }

    private void SetInvItemId(int position, string id) {
        switch (position) {
            case 0:
                invItemId0 = id;
                break;
            case 1:
                invItemId1 = id;
                break;
            case 2:
                invItemId2 = id;
                break;
            case 3:
                invItemId3 = id;
                break;
            default:
                Debug.LogError("SetInvItemId - posizione " + position + " non gestita.");
                break;
        }
    }

    private string GetInvItemId(int position) {
        switch (position) {
            case 0:
                return invItemId0;
            case 1:
                return invItemId1;
            case 2:
                return invItemId2;
            case 3:
                return invItemId3;
            default:
                Debug.LogError("SetInvItemId - posizione " + position + " non gestita.");
                return "";
        }
    }

    private void ClearAllItems() {
        for (int i = 0; i < VISIBLE_ITEMS_PER_PAGE; i++) {
            GetItemAssetByPosition(i).SetActive(false);
        }
    }

    private GameObject GetItemAssetByPosition(int position) {
        switch (position) {
            case 0:
                return itemAsset0;
            case 1:
                return itemAsset1;
            case 2:
                return itemAsset2;
            case 3:
                return itemAsset3;
            default:
                Debug.LogError("ItemAssetPosition " + position + " non gestita");
                return null;
        }
    }

    /// <summary>
    /// No bound check is made here. Staying within pageTotal relies on the button being
    /// non-interactable on the last page.
    /// </summary>
    public void NextItemsPageButton() {
        currentPage++;
        PopulateMainPage();
        nextItemsButton.GetComponent<Button>().interactable = currentPage == pageTotal ? false : true;
        prevItemsButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Likewise, this relies on the previous button being disabled on page 1 so the page never
    /// drops below 1.
    /// </summary>
    public void PrevItemsPageButton() {
        currentPage--;
        PopulateMainPage();
        nextItemsButton.GetComponent<Button>().interactable = true;
        prevItemsButton.GetComponent<Button>().interactable = currentPage == 1 ? false : true;
    }

    /// <summary>
    /// The position is the slot index, 0 to 3. The actual sale waits for the popup to call
    /// SellItem, which reads positionToBeSold.
    /// </summary>
    public void SellItemButton(int position) {
        positionToBeSold = position;
        auctionManager.SellItemPopup();
    }

    public void SellItem() {
        // Looks the item up by the id stored for the slot when the page was drawn, not by list
        // index.
        InventoryItem inventoryItemToSell = ShopManager.Instance.GetInventoryItem(GetInvItemId(positionToBeSold));
        // generating Auction NPC
        NPC npc = GenerateNewAuctionNPC(GameManager.Instance.Game.Level, inventoryItemToSell.Item);
        AuctionSell auctionSell = new AuctionSell();
        auctionSell.ItemOnAuction = inventoryItemToSell;
        // For example, an NPC final price of 1000 gives 1050 to 1200 before Utils rounds it by
        // increment.
        auctionSell.ItemOnAuctionSellingPrice = GetNpcMaxBid(npc.FinalPrice);
        GameManager.Instance.Game.CurrentAuctionSell = auctionSell;
        // The item leaves the shop inventory only after it has been attached to the game's
        // CurrentAuctionSell.
        ShopManager.Instance.RemoveItem(inventoryItemToSell);
        auctionManager.SellItemOkPopup();
    }

    public static NPC GenerateNewAuctionNPC(PCLevel level, Item item) {
        return NPCGeneratorService.generateNewNPC(level, NPCType.BUYER, item);
    }

    public static int GetNpcMaxBid(int npcFinalPrice) {
        return Utils.GetPriceRoundedByIncrement(Mathf.CeilToInt(npcFinalPrice * UnityEngine.Random.Range(FINAL_PRICE_PERCENTAGE_MIN, FINAL_PRICE_PERCENTAGE_MAX)), 0, true);
    }

    public void CloseAuctionMainPage() {
        auctionManager.QuitAuctionMainPagePopup();
    }
}
