using System;
using UnityEngine;

public static class RarityMethods
{
    /// <summary>
    /// Parses the exact enum name as written in the CSV files ("COMMON", "EPIC", ...); null, empty
    /// or unknown text is logged and throws, so a bad row stops the load.
    /// </summary>
    public static Rarity getRarity(string rarityString)
    {
        try
        {
            if (!string.IsNullOrEmpty(rarityString))
            {
                return (Rarity)Enum.Parse(typeof(Rarity), rarityString.Trim());
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse Rarity " + e.Message);
        }

        throw new UnityException("Cannot parse Rarity " + rarityString);
    }

    /// <summary>
    /// The rarity's name in the current language, e.g. "Common".
    /// </summary>
    public static string getDescription(Rarity rarity)
    {
        return Localization.LocalizationService.Instance.GetTextByKey("rarity_" + rarity.ToString());
    }

    /// <summary>
    /// Colour of the rarity's text and of the rays behind an item.
    /// </summary>
    public static Color getColor(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.COMMON:
                return new Color32(130, 130, 130, 255);     // Grey
            case Rarity.UNCOMMON:
                return new Color32(46, 160, 67, 255);       // Green
            case Rarity.RARE:
                return new Color32(33, 110, 220, 255);      // Blue
            case Rarity.EPIC:
                return new Color32(150, 60, 200, 255);      // Purple
            case Rarity.LEGENDARY:
                return new Color32(240, 140, 20, 255);      // Orange
            case Rarity.MYTHIC:
                return new Color32(215, 40, 40, 255);       // Red
            case Rarity.ETERNITY:
                return new Color32(225, 190, 40, 255);      // Gold
            default:
                throw new UnityException("Rarity " + rarity + " has no color");
        }
    }

    /// <summary>
    /// Chance (0..1) that a newly generated item of this rarity is authentic: the rarer the item,
    /// the more fakes there are around.
    /// </summary>
    public static float getAuthenticProbabilityRange(this Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.COMMON:
                return 95 * 0.01f;
            case Rarity.UNCOMMON:
                return 90 * 0.01f;
            case Rarity.RARE:
                return 85 * 0.01f;
            case Rarity.EPIC:
                return 80 * 0.01f;
            case Rarity.LEGENDARY:
                return 75 * 0.01f;
            case Rarity.MYTHIC:
            case Rarity.ETERNITY:
                return 70 * 0.01f;
            default:
                throw new UnityException("Rarity " + rarity + " has no authentic probability range");
        }
    }
}
