/*
 * Holds one NPC offer on the auction buy page and forwards its buttons to the parent auction
 * canvas. The info button opens a popup about this entry. Starting the auction queues the stored
 * offer as a start request, then tells the parent buy page that this single auction is done.
 */
using UnityEngine;

public class AuctionBuySingleMainPageManager : MonoBehaviour, IAuctionBuyPageManager {

    [SerializeField]
    private GameObject buyItem;
    [SerializeField]
    private GameObject info;

    private NPCAssetInfo npcAssetInfo;
    private AuctionCanvasManager auctionManager;
    private AuctionBuyMainPageManager auctionBuyMainPageManager;

    /// <summary>
    /// Must run before any button handler, since every handler dereferences auctionManager, and
    /// StartAuction also uses npcAssetInfo and auctionBuyMainPageManager.
    /// </summary>
    public void Initialize(int position, NPCAssetInfo npcAssetInfo, AuctionCanvasManager auctionManager, AuctionBuyMainPageManager auctionBuyMainPageManager) {
        this.npcAssetInfo = npcAssetInfo;
        this.auctionManager = auctionManager;
        this.auctionBuyMainPageManager = auctionBuyMainPageManager;
    }

    public void AcquireItemButton() {
        auctionManager.ExpertAcquireItemPopup(null);
    }

    public void InfoButton() {
        auctionManager.InfoItemPopup(this);
    }

    /// <summary>
    /// The offer is queued first and only then is the parent page told to move on.
    /// </summary>
    public void StartAuction() {
        auctionManager.AddNewItemAuctionToStartRequestList(npcAssetInfo);
        auctionBuyMainPageManager.SingleAuctionDone();
    }
}
