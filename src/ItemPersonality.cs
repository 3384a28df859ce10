using SQLite4Unity3d;
using System;
using UnityEngine;

/// <summary>
/// One item personality row: a special feature about who owned an item. PriceModifier multiplies
/// the item's price; the personality fits items dated up to YearMax (YearMax is
/// CSVLoader.MAX_YEAR_USE_CURRENT_YEAR when the column is empty).
/// </summary>
[Serializable]
public class ItemPersonality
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
