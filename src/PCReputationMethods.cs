using System;
using UnityEngine;

public static class PCReputationMethods
{
    /// <summary>
    /// Reputation points run from MINIMUM_REPUTATION_POINTS to MAXIMUM_REPUTATION_POINTS
    /// (GameManager.ChangeReputation clamps them); a new game starts in the middle, as HONEST.
    /// </summary>
    public const int MINIMUM_REPUTATION_POINTS = 0;
    public const int MAXIMUM_REPUTATION_POINTS = 100;
    public const int STARTING_REPUTATION_POINTS = 50;

    /// <summary>
    /// Lowest points of each level above CRIMINAL. One fake found out at auction (-15) takes a new
    /// player from 50 to 35, still HONEST; a second one makes them DISHONEST.
    /// </summary>
    private const int MINIMUM_DISHONEST_POINTS = 15;
    private const int MINIMUM_HONEST_POINTS = 35;
    private const int MINIMUM_RESPECTABLE_POINTS = 70;

    public static PCReputation GetReputationLevel(int reputationPoints)
    {
        if (reputationPoints >= MINIMUM_RESPECTABLE_POINTS)
        {
            return PCReputation.RESPECTABLE;
        }
        if (reputationPoints >= MINIMUM_HONEST_POINTS)
        {
            return PCReputation.HONEST;
        }
        if (reputationPoints >= MINIMUM_DISHONEST_POINTS)
        {
            return PCReputation.DISHONEST;
        }
        return PCReputation.CRIMINAL;
    }

    public static bool IsReputationAtMax(int reputationPoints)
    {
        return reputationPoints >= MAXIMUM_REPUTATION_POINTS;
    }

    public static bool IsReputationAtMin(int reputationPoints)
    {
        return reputationPoints <= MINIMUM_REPUTATION_POINTS;
    }

    /// <summary>
    /// Parses the exact level name used in the encounter data ("HONEST", ...); null, empty or
    /// unknown text is logged and throws.
    /// </summary>
    public static PCReputation GetPCReputationFromText(string reputationString)
    {
        try
        {
            if (!string.IsNullOrEmpty(reputationString))
            {
                return (PCReputation)Enum.Parse(typeof(PCReputation), reputationString.Trim());
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse PCReputation " + e.Message);
        }

        throw new UnityException("Cannot parse PCReputation " + reputationString);
    }

    /// <summary>
    /// Colour of the reputation slider: isBackground gives the darker shade behind the fill.
    /// </summary>
    public static Color GetColor(PCReputation reputation, bool isBackground)
    {
        switch (reputation)
        {
            case PCReputation.CRIMINAL:
                return isBackground ? new Color32(110, 20, 20, 255) : new Color32(200, 40, 40, 255);
            case PCReputation.DISHONEST:
                return isBackground ? new Color32(125, 70, 15, 255) : new Color32(225, 130, 30, 255);
            case PCReputation.HONEST:
                return isBackground ? new Color32(20, 60, 120, 255) : new Color32(40, 120, 215, 255);
            case PCReputation.RESPECTABLE:
                return isBackground ? new Color32(20, 85, 35, 255) : new Color32(40, 160, 65, 255);
            default:
                throw new UnityException("PCReputation " + reputation + " has no color");
        }
    }
}
