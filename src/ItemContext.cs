using SQLite4Unity3d;
using System;
using UnityEngine;

/// <summary>
/// One item context row: a special feature about where an item comes from. PriceModifier
/// multiplies the item's price; the context only fits items whose dating range overlaps
/// YearMin..YearMax (YearMax is CSVLoader.MAX_YEAR_USE_CURRENT_YEAR when the column is empty).
/// </summary>
[Serializable]
public class ItemContext
{
    [SerializeField]    private int id;
    [SerializeField]    private float priceModifier;
    [SerializeField]    private Rarity rarity;
    [SerializeField]    private int yearMin;
    [SerializeField]    private int yearMax;


    [PrimaryKey]
    public int Id { get => id; set => id = value; }
    public float PriceModifier { get => priceModifier; set => priceModifier = value; }
    public Rarity Rarity { get => rarity; set => rarity = value; }
    public int YearMin { get => yearMin; set => yearMin = value; }
    public int YearMax { get => yearMax; set => yearMax = value; }
}
