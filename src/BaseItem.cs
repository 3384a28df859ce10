using SQLite4Unity3d;
using System;
using UnityEngine;

/// <summary>
/// One base item row: the kind of object an Item is made from. Price and Rarity are the starting
/// values the item generator works from; YearMin..YearMax is the range its dating is drawn in
/// (YearMax is CSVLoader.MAX_YEAR_USE_CURRENT_YEAR when the column is empty). Items keep a copy of
/// the row in the save.
/// </summary>
[Serializable]
public class BaseItem
{
    [SerializeField]    private int id;
    [SerializeField]    private int price;
    [SerializeField]    private Rarity rarity;
    [SerializeField]    private int yearMin;
    [SerializeField]    private int yearMax;
    [SerializeField]    private string spriteName;


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
    public int Price { get => price; set => price = value; }
    public Rarity Rarity { get => rarity; set => rarity = value; }
    public int YearMin { get => yearMin; set => yearMin = value; }
    public int YearMax { get => yearMax; set => yearMax = value; }
    public string SpriteName { get => spriteName; set => spriteName = value; }
}
