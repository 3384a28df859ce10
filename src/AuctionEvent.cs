using System;
using UnityEngine;

/// <summary>
/// An auction advertised in the day's newspaper: what kind of auction it is and how many items go
/// under the hammer (one for an auction where the player sells).
/// </summary>
[Serializable]
public class AuctionEvent
{
    [SerializeField]    private AuctionType auctionType;
    [SerializeField]    private int itemsNumber;

    public AuctionType AuctionType { get => auctionType; set => auctionType = value; }
    public int ItemsNumber { get => itemsNumber; set => itemsNumber = value; }
}
