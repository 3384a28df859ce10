using System;
using UnityEngine;

/// <summary>
/// An item the shop owns, with what the player knows about it: what was paid (task and forge
/// costs included), the current and the previous estimate, whether an expert made the estimate,
/// whether it is a known fake, and whether the player locked it away from sale and display.
/// The id is made once, when the item enters the inventory, and is kept by the save.
/// </summary>
[Serializable]
public class InventoryItem
{
    [SerializeField]    private string id = Guid.NewGuid().ToString();
    [SerializeField]    private Item item = null;
    [SerializeField]    private int payed = 0;
    [SerializeField]    private int estimatedPrice = 0;
    [SerializeField]    private int previousEstimatedPrice = 0;
    [SerializeField]    private bool estimatedByExpert = false;
    [SerializeField]    private bool identifiedAsCounterfeit = false;
    [SerializeField]    private bool locked = false;

    public string Id { get => id; }
    public Item Item { get => item; set => item = value; }
    public int Payed { get => payed; set => payed = value; }
    public int EstimatedPrice { get => estimatedPrice; set => estimatedPrice = value; }
    public int PreviousEstimatedPrice { get => previousEstimatedPrice; set => previousEstimatedPrice = value; }
    public bool EstimatedByExpert { get => estimatedByExpert; set => estimatedByExpert = value; }
    public bool IdentifiedAsCounterfeit { get => identifiedAsCounterfeit; set => identifiedAsCounterfeit = value; }
    public bool Locked { get => locked; set => locked = value; }

    /// <summary>
    /// A forger adds a special feature (ShopManager.ForgeItem), which only an item without any
    /// special feature can take.
    /// </summary>
    public bool CanBeForged
    {
        get { return item != null && item.CanHaveHiddenTreasure; }
    }

    public override string ToString()
    {
        return string.Format("[InventoryItem: Id={0}, Item={1}, Payed={2}, EstimatedPrice={3}, PreviousEstimatedPrice={4}, EstimatedByExpert={5}, IdentifiedAsCounterfeit={6}, Locked={7}]",
            id, item, payed, estimatedPrice, previousEstimatedPrice, estimatedByExpert, identifiedAsCounterfeit, locked);
    }
}
