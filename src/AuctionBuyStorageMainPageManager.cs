/*
 * Generates a storage lot of NPC-held items for the current level and shows it in up to four item
 * sections, with all item descriptions joined in one text. The static helpers use no instance
 * fields, so they can be called without this page. Initialize chains generation and display.
 * JoinStorageAuction then hands the whole list to the manager as a single auction.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AuctionBuyStorageMainPageManager : MonoBehaviour
{
    [SerializeField]
    private List<NPC> itemsInStorageList = new List<NPC>();
    [SerializeField]
    private List<GameObject> itemSectionsList = null;
    [SerializeField]
    private Text itemsDescription = null;
    /// <summary>
    /// Sections past the item count, up to this limit, are hidden.
    /// </summary>
    private const int STORAGE_AUCTION_MAX_ITEMS = 4;

    private AuctionCanvasManager auctionManager = null;

    public void Initialize(int itemsNumber)
    {
        auctionManager = GetComponentInParent<AuctionCanvasManager>();
        itemsInStorageList.AddRange(GenerateAuctionStorageNpcWithItems(itemsNumber, GameManager.Instance.Game.Level));
        PopulateItemsValues(itemSectionsList, itemsInStorageList, true, itemsDescription);
    }
    public static List<NPC> GenerateAuctionStorageNpcWithItems(int numberOfItems, PCLevel level)
    {
        List<NPC> itemsInStorage = new List<NPC>();
        // Each item gets its own NPC; a count of zero gives an empty list.
        for (int i = 0; i < numberOfItems; i++)
        {
            Item item = AuctionCanvasManager.GenerateNewAuctionItem(level);
            NPC npc = AuctionCanvasManager.GenerateNewAuctionNPC(level, item);
            itemsInStorage.Add(npc);
        }
        return itemsInStorage;
    }

    public static void PopulateItemsValues(List<GameObject> itemSectionsList, List<NPC> itemsOnAuctionList, bool populateDescription, Text itemsDescription = null)
    {
        if(populateDescription)
        {
            // The reset keeps repeated calls from piling up text, and itemsDescription must be
            // non-null whenever populateDescription is true.
            itemsDescription.text = "";
        }
        for (int i = 0; i < itemsOnAuctionList.Count; i++)
        {
            var itemSection = itemSectionsList.ElementAt(i);
            NPC npc = itemsOnAuctionList.ElementAt(i);
            RenderItem(npc.Item, itemSection);

            if(populateDescription)
            {
                // The separator is added only after the first description, so two items give
                // "A\n\nB", each with its first letter upper-cased.
                itemsDescription.text += (itemsDescription.text.Length > 0 ? "\n\n": "") + TextManager.ToUpperCaseFirstLetter(npc.Item.Description);
            }
        }
        // For example, 3 items hide only section 3.
        for (int i = itemsOnAuctionList.Count; i < STORAGE_AUCTION_MAX_ITEMS; i++)
        {
            itemSectionsList.ElementAt(i).SetActive(false);
        }
    }
    /// <summary>
    /// The section needs the children "Image", "Image/ConditionsLayer" and "ScaledRays/Rays".
    /// </summary>
    public static void RenderItem(Item item, GameObject sectionToBeFilled)
    {
                sectionToBeFilled.SetActive(true);
                sectionToBeFilled.transform.Find("Image").GetComponent<Image>().sprite = AssetBundleManager.Instance.GetItemSprite(item.BaseItem.SpriteName);
                // Quality selects the condition overlay, and FinalRarity drives the rays.
                ItemAsset.SetConditionSprite(item.Quality , sectionToBeFilled.transform.Find("Image/ConditionsLayer").GetComponent<Image>());
                ItemAsset.SetItemRays(item.FinalRarity, sectionToBeFilled.transform.Find("ScaledRays/Rays").gameObject);
    }

    public void JoinStorageAuction()
    {
        auctionManager.JoinStorageAuction(itemsInStorageList);
    }

    public void CloseStorageAuctionMainPage()
    {
        auctionManager.QuitAuctionMainPagePopup();
    }
}
