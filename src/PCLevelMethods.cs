using UnityEngine;

public static class PCLevelMethods
{
    /// <summary>
    /// Fame points that win the game (GameManager.FAME_POINTS_TO_WIN): all four skills at their
    /// maximum of 10 plus the most famous shop (20).
    /// </summary>
    public const int MAXIMUM_FAME_POINTS = 60;

    /// <summary>
    /// The highest level whose minimum the fame points reach. A new character has spent the 10
    /// starting skill points in a shop of 0 fame, so the game starts at BEGINNER; NOVICE is below
    /// that (a character still being made, or one that lost skills).
    /// </summary>
    public static PCLevel GetLevel(int famePoints)
    {
        PCLevel level = PCLevel.NOVICE;
        for (int i = (int)PCLevel.NOVICE; i <= (int)PCLevel.GRANDMASTER; i++)
        {
            if (famePoints >= GetMinimumPointsForLevel((PCLevel)i))
            {
                level = (PCLevel)i;
            }
        }
        return level;
    }

    public static int GetMinimumPointsForLevel(PCLevel level)
    {
        switch (level)
        {
            case PCLevel.NOVICE:
                return 0;
            case PCLevel.BEGINNER:
                return 10;
            case PCLevel.APPRENTICE:
                return 14;
            case PCLevel.RECEPTIONIST:
                return 18;
            case PCLevel.BUYER_LEV1:
                return 23;
            case PCLevel.BUYER_LEV2:
                return 28;
            case PCLevel.BUYER_LEV3:
                return 34;
            case PCLevel.BUYER_LEV4:
                return 41;
            case PCLevel.GRANDMASTER:
                return 50;
            default:
                throw new UnityException("PCLevel " + level + " has no minimum fame points");
        }
    }

    /// <summary>
    /// Scales cash amounts (event cash, encounter payments) with the level, e.g. 1000 at
    /// BUYER_LEV1 becomes 4000.
    /// </summary>
    public static float GetCashMultiplierByLevel(PCLevel level)
    {
        switch (level)
        {
            case PCLevel.NOVICE:
                return 1f;
            case PCLevel.BEGINNER:
                return 1.5f;
            case PCLevel.APPRENTICE:
                return 2f;
            case PCLevel.RECEPTIONIST:
                return 3f;
            case PCLevel.BUYER_LEV1:
                return 4f;
            case PCLevel.BUYER_LEV2:
                return 6f;
            case PCLevel.BUYER_LEV3:
                return 8f;
            case PCLevel.BUYER_LEV4:
                return 11f;
            case PCLevel.GRANDMASTER:
                return 15f;
            default:
                throw new UnityException("PCLevel " + level + " has no cash multiplier");
        }
    }

    /// <summary>
    /// Scales the cash of free gifts; it grows slower than GetCashMultiplierByLevel.
    /// </summary>
    public static float GetFreeGiftCashMultiplierByLevel(PCLevel level)
    {
        switch (level)
        {
            case PCLevel.NOVICE:
                return 1f;
            case PCLevel.BEGINNER:
                return 1f;
            case PCLevel.APPRENTICE:
                return 1.5f;
            case PCLevel.RECEPTIONIST:
                return 2f;
            case PCLevel.BUYER_LEV1:
                return 2.5f;
            case PCLevel.BUYER_LEV2:
                return 3f;
            case PCLevel.BUYER_LEV3:
                return 4f;
            case PCLevel.BUYER_LEV4:
                return 5f;
            case PCLevel.GRANDMASTER:
                return 6f;
            default:
                throw new UnityException("PCLevel " + level + " has no free gift cash multiplier");
        }
    }

    /// <summary>
    /// The level's title in the current language, e.g. "Apprentice".
    /// </summary>
    public static string GetLocalizedDescription(PCLevel level)
    {
        return Localization.LocalizationService.Instance.GetTextByKey("pcLevel_" + level.ToString());
    }
}
