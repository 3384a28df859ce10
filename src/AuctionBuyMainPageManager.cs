/*
 * Builds and shows up to four NPC auctions on the buy page. Initialize generates the requested
 * number of auctions for the current game level into auctionList. PopulateMainPage then fills one
 * slot per entry and hides the remaining slots, or closes the auction monitor when the list is
 * empty. JoinAuction and RemoveAuction address entries by the same index as the slots.
 * SingleAuctionDone moves the manager's queued StartRequestList into the list and redraws the
 * page.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AuctionBuyMainPageManager : MonoBehaviour
{
    /// <summary>
    /// The entry at index i is drawn in slot i.
    /// </summary>
    private List<NPCAssetInfo> auctionList = new List<NPCAssetInfo>();
    /// <summary>
    /// Number of slots, matching auction0 to auction3.
    /// </summary>
    private const int VISIBLE_AUCTIONS_PER_PAGE = 4;

    [SerializeField]
    private GameObject auction0 = null;
    [SerializeField]
    private GameObject auction1 = null;
    [SerializeField]
    private GameObject auction2 = null;
    [SerializeField]
    private GameObject auction3 = null;

    private AuctionCanvasManager auctionManager = null;

    public void Initialize(int itemsNumber)
    {   
        // The lookup must come before PopulateMainPage, which calls the manager when the list is
        // empty.
        auctionManager = GetComponentInParent<AuctionCanvasManager>();

        GenerateAuctions(itemsNumber);
        PopulateMainPage();
    }
    private void GenerateAuctions(int auctionsNumber)
    {
        for (int i = 0; i < auctionsNumber; i++)
        {
            Item item = AuctionCanvasManager.GenerateNewAuctionItem(GameManager.Instance.Game.Level);
            // The NPC is generated around the same item, so the offer and the item belong
            // together.
            NPCAssetInfo npcAuction = new NPCAssetInfo(AuctionCanvasManager.GenerateNewAuctionNPC(GameManager.Instance.Game.Level, item), false, true);
            auctionList.Add(npcAuction);
        }
    }

    public void PopulateMainPage()
    {
        // For example, once every auction has been removed and the page is redrawn, the monitor
        // closes instead.
        if (auctionList.Count == 0)
        {
            auctionManager.CloseAuctionMonitor();
            return;
        }

        for (int i = 0; i < auctionList.Count; i++)
        {
            GameObject auction = GetAuctionByPosition(i);
            NPCAssetInfo auctionNpc = auctionList.ElementAt(i);
            auction.SetActive(true);
            auction.transform.Find("Image").GetComponent<Image>().sprite = AssetBundleManager.Instance.GetItemSprite(auctionNpc.Npc.Item.BaseItem.SpriteName);
            auction.transform.Find("Text").GetComponent<Text>().text = TextManager.ScannedItemDescription(auctionNpc.Npc.Item, auctionNpc.PcItemEstimatedPrice);
            // With a full inventory, the first Button under each shown slot is made
            // non-interactable, so no auction can be joined.
            if (ShopManager.Instance.IsInventoryFull())
            {
                auction.transform.GetComponentInChildren<Button>().interactable = false;
            }
        }

        // With 2 auctions, slots 2 and 3 are hidden.
        for (int i = auctionList.Count; i < VISIBLE_AUCTIONS_PER_PAGE; i++)
        {
            GameObject auction = GetAuctionByPosition(i);
            auction.SetActive(false);
        }
    }

    /// <summary>
    /// Maps indices 0 to 3 to their slot objects; any other index logs an error and returns null.
    /// </summary>
    private GameObject GetAuctionByPosition(int position)
    {
        switch (position)
        {
            case 0:
                return auction0;
            case 1:
                return auction1;
            case 2:
                return auction2;
            case 3:
                return auction3;
            default:
                Debug.LogError("AuctionPosition " + position + " non gestita");
                return null;
        }
    }

    public void JoinAuction(int position)
    {
        auctionManager.JoinAuction(auctionList.ElementAt(position), position);
    }

    public void RemoveAuction(int position)
    {
        // RemoveAt shifts later entries down one index, so each slot shows a different entry after
        // the next PopulateMainPage.
        auctionList.RemoveAt(position);
    }

    /// <summary>
    /// A single-item page has queued its auction: the queued auctions join the list, which is
    /// drawn again.
    /// </summary>
    public void SingleAuctionDone()
    {
        auctionList.AddRange(auctionManager.StartRequestList);
        // Clearing after the copy keeps a later call from adding the same entries twice.
        auctionManager.StartRequestList.Clear();
        PopulateMainPage();
    }

    public void CloseAuctionMainPage()
    {
        auctionManager.QuitAuctionMainPagePopup();
    }
}
