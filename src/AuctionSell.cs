using System;
using UnityEngine;

/// <summary>
/// The item the player handed to the auction house and the price it will sell for; the result
/// arrives on a later start of day (AuctionSellResultService), which then clears it from the Game.
/// </summary>
[Serializable]
public class AuctionSell
{
    [SerializeField]    private InventoryItem itemOnAuction = null;
    [SerializeField]    private int itemOnAcutionSellingPrice = 0;

    public InventoryItem ItemOnAuction { get => itemOnAuction; set => itemOnAuction = value; }
    public int ItemOnAuctionSellingPrice { get => itemOnAcutionSellingPrice; set => itemOnAcutionSellingPrice = value; }
}
