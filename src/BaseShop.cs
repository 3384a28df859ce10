using SQLite4Unity3d;
using System;
using UnityEngine;

/// <summary>
/// One shop row: a shop the player can rent. FamePoints add to the player's fame while the shop is
/// rented; InventorySize, WorkingLocations and MaximumQueueSize cap the items, the employees and
/// the day's customers; Price is paid once to rent it and WeeklyPrice every week. The Game keeps
/// copies of the rows (the rented shop and the shop ads).
/// </summary>
[Serializable]
public class BaseShop
{
    [SerializeField]    private int id;
    [SerializeField]    private int famePoints;
    [SerializeField]    private int inventorySize;
    [SerializeField]    private int workingLocations;
    [SerializeField]    private int maximumQueueSize;
    [SerializeField]    private Position position;
    [SerializeField]    private int price;
    [SerializeField]    private int weeklyPrice;
    [SerializeField]    private string spriteName;


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
    public int FamePoints { get => famePoints; set => famePoints = value; }
    public int InventorySize { get => inventorySize; set => inventorySize = value; }
    public int WorkingLocations { get => workingLocations; set => workingLocations = value; }
    public int MaximumQueueSize { get => maximumQueueSize; set => maximumQueueSize = value; }
    public Position Position { get => position; set => position = value; }
    public int Price { get => price; set => price = value; }
    public int WeeklyPrice { get => weeklyPrice; set => weeklyPrice = value; }
    public string SpriteName { get => spriteName; set => spriteName = value; }
}
