/*
 * Picks a random item rarity by adding each rarity's probability into a running bound in enum
 * order and checking one random draw against it. Each probability is a base share plus a per-level
 * shift; the bases total 1.0 and the six shifts cancel out. At level 1 only COMMON, UNCOMMON and
 * RARE can occur. generateSpecialFeatureRarity reuses the same draw but never returns MYTHIC.
 */
using UnityEngine;

public class RarityGeneratorService
{
    public static Rarity generateSpecialFeatureRarity(PCLevel progressionLevel, Rarity? minimumRarity = null, Rarity? maximumRarity = null)
    {
        Rarity generatedRarity = generateItemRarity(progressionLevel, minimumRarity, maximumRarity);

        // Special features cannot be of MYTHIC rarity
        if(generatedRarity == Rarity.MYTHIC)
        {
            // The downgrade happens even when the caller's minimum was MYTHIC.
            return Rarity.LEGENDARY;
        }

        return generatedRarity;
    }

    public static Rarity generateItemRarity(PCLevel progressionLevel, Rarity? minimumRarity = null, Rarity? maximumRarity = null)
    {
        if (minimumRarity != null && maximumRarity != null)
        {
            // Equal bounds skip the random draw; reversed bounds log an error and return the
            // maximum.
            if (minimumRarity == maximumRarity)
            {
                return (Rarity)minimumRarity;
            }
            else if ((int)minimumRarity > (int)maximumRarity)
            {
                 Debug.LogError("GenerateItemRarity, cannot generate rarity: minimumRarity (" + minimumRarity + ") is higher than maximum rarity (" + maximumRarity +")");
                return (Rarity)maximumRarity;
            }
        }

        float randomValue = Random.value;

        float rarityProbabilityRange = 0;
        foreach (Rarity currentRarity in System.Enum.GetValues(typeof(Rarity)))
        {
            float rarityProbability = getProbabilityRange(currentRarity, progressionLevel);
            rarityProbabilityRange += rarityProbability;

            // Rarities below the minimum still widen the running bound, so their probability goes
            // to the first allowed rarity; reaching the maximum returns it whatever the draw.
            if (minimumRarity == null || currentRarity >= minimumRarity)
            {
                if (maximumRarity !=null && currentRarity == maximumRarity)
                {
                    return (Rarity) maximumRarity;
                }
                if (Utils.probabilityCheck(randomValue, rarityProbabilityRange))
                {
                    return currentRarity;
                }
            }
        }

        throw new UnityException("The random value " + randomValue + " has no rarity equivalent");
    }

    private static float getProbabilityRange(Rarity rarity, PCLevel progressionLevel)
    {
        // Example at level 5: COMMON 0.32, UNCOMMON 0.16, RARE 0.332, EPIC 0.14, LEGENDARY 0.04,
        // MYTHIC 0.008, totalling 1.0.
        return getBaseProbabilityRange(rarity) + getProgressionModifier(rarity, progressionLevel);
    }

    private static float getBaseProbabilityRange(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.COMMON:
                //64.0
                return 64 * 0.01f;
            case Rarity.UNCOMMON:
                //32.0
                return 32 * 0.01f;
            case Rarity.RARE:
                //4.0
                return 4 * 0.01f;
            case Rarity.EPIC:
                // EPIC and above start at zero and only appear through the per-level shift.
                return 0 * 0.01f;
            case Rarity.LEGENDARY:
                return 0 * 0.01f;
            case Rarity.MYTHIC:
                return 0 * 0.01f;
            default:
                throw new UnityException("Rarity " + rarity + " has no base probability range");
        }
    }

    private static float getProgressionModifier(Rarity rarity, PCLevel progressionLevel)
    {
        float progressionModifier = 0;
        switch (rarity)
        {
            case Rarity.COMMON:
                progressionModifier = -0.08f;
                break;
            case Rarity.UNCOMMON:
                progressionModifier = -0.04f;
                break;
            case Rarity.RARE:
                progressionModifier = 0.073f;
                break;
            case Rarity.EPIC:
                progressionModifier = 0.035f;
                break;
            case Rarity.LEGENDARY:
                progressionModifier = 0.01f;
                break;
            case Rarity.MYTHIC:
                progressionModifier = 0.002f;
                break;
            default:
                throw new UnityException("Rarity " + rarity + " has no progression modifier");
        }
        // The shift is zero at level 1 and grows linearly with each level above it.
        return progressionModifier * ((int)progressionLevel - 1);
    }

    public static void LogRarityRanges(PCLevel progressionLevel)
    {
        float commonProbability = getProbabilityRange(Rarity.COMMON, progressionLevel);
        // Each logged figure is a cumulative bound, matching the running bound used in
        // generateItemRarity.
        float uncommonProbability = commonProbability + getProbabilityRange(Rarity.UNCOMMON, progressionLevel);
        float rareProbability = uncommonProbability + getProbabilityRange(Rarity.RARE, progressionLevel);
        float epicProbability = rareProbability + getProbabilityRange(Rarity.EPIC, progressionLevel);
        float legendaryProbability = epicProbability + getProbabilityRange(Rarity.LEGENDARY, progressionLevel);
        float mythicProbability = legendaryProbability + getProbabilityRange(Rarity.MYTHIC, progressionLevel);
        Debug.Log("Probability for level " + progressionLevel
            + ":\ncommonProbability = " + commonProbability
            + "\nuncommonProbability = " + uncommonProbability
            + "\nrareProbability = " + rareProbability
            + "\nepicProbability = " + epicProbability
            + "\nlegendaryProbability = " + legendaryProbability
            + "\nmythicProbability = " + mythicProbability);
    }
}
