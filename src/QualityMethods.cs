/*
 * Turns an item's condition into text and colour for display: getDescription builds a localization
 * key from GetKeyName's fixed name, and getColor picks one colour per condition.
 */
using UnityEngine;

public static class QualityMethods
{
    /// <summary>
    /// The condition's name in the current language, e.g. "Very good". EXCELLENT shares
    /// VERY_GOOD's value, so it reads the VERY_GOOD text.
    /// </summary>
    public static string getDescription(Quality quality)
    {
        return Localization.LocalizationService.Instance.GetTextByKey("quality_" + GetKeyName(quality));
    }

    /// <summary>
    /// EXCELLENT lands in the VERY_GOOD case because the two values are equal, so the default
    /// throws only for a number outside 0..3.
    /// </summary>
    public static Color getColor(Quality quality)
    {
        switch (quality)
        {
            case Quality.TERRIBLE:
                return new Color32(200, 40, 40, 255);       // Red
            case Quality.BAD:
                return new Color32(225, 120, 30, 255);      // Orange
            case Quality.GOOD:
                return new Color32(120, 160, 40, 255);      // Olive green
            case Quality.VERY_GOOD:
                return new Color32(40, 150, 60, 255);       // Green
            default:
                throw new UnityException("Quality " + quality + " has no color");
        }
    }

    /// <summary>
    /// The names are written out so the key stays fixed: ToString on the value shared by EXCELLENT
    /// and VERY_GOOD could give either name.
    /// </summary>
    private static string GetKeyName(Quality quality)
    {
        switch (quality)
        {
            case Quality.TERRIBLE:
                return "TERRIBLE";
            case Quality.BAD:
                return "BAD";
            case Quality.GOOD:
                return "GOOD";
            case Quality.VERY_GOOD:
                return "VERY_GOOD";
            default:
                throw new UnityException("Quality " + quality + " has no description");
        }
    }
}
