/*
 * Picks a random item quality by walking the Quality enum in order and adding up each quality's
 * probability into a running bound for one random draw. Each probability is a base share plus a
 * per-level shift; the four bases total 1.0 and the four shifts cancel out, so the total stays 1.
 * Optional minimum and maximum qualities narrow the result.
 */
using UnityEngine;

public class QualityGeneratorService
{
    public static Quality GenerateItemQuality(PCLevel progressionLevel, Quality? minimumQuality = null, Quality? maximumQuality = null)
    {
        if (minimumQuality !=null && maximumQuality != null)
        {
            if(minimumQuality == maximumQuality)
            {
                // Equal bounds skip the random draw; reversed bounds log an error and return the
                // maximum.
                return (Quality) minimumQuality;
            }
            else if ((int)minimumQuality > (int)maximumQuality)
            {
                Debug.LogError("GenerateItemQuality, cannot generate quality: minimumQuality (" + minimumQuality + ") is higher than maximumQuality (" + maximumQuality + ")");
                return (Quality)maximumQuality;
            }
        }

        float randomValue = Random.value;

        float qualityProbabilityRange = 0;
        foreach(Quality currentQuality in System.Enum.GetValues(typeof(Quality)))
        {
            float qualityProbability = getProbabilityRange(currentQuality, progressionLevel);
            // Qualities below the minimum still add their share to the running bound, so their
            // probability falls to the first allowed quality.
            qualityProbabilityRange += qualityProbability;

            if (minimumQuality == null || currentQuality >= minimumQuality)
            {
                // Reaching the maximum returns it whatever the draw, so all probability above it
                // collapses onto the maximum.
                if (maximumQuality != null && currentQuality == maximumQuality)
                {
                    return (Quality) maximumQuality;
                }
                if (Utils.probabilityCheck(randomValue, qualityProbabilityRange))
                {
                    return currentQuality;
                }
            }
        }

        throw new UnityException("The random value " + randomValue + " has no quality equivalent");
    }

    private static float getProbabilityRange(Quality quality, PCLevel progressionLevel)
    {
        // Example at level 5: TERRIBLE 0.30-0.14=0.16, BAD 0.45-0.18=0.27, GOOD 0.20+0.18=0.38,
        // VERY_GOOD 0.05+0.14=0.19, totalling 1.0.
        return getBaseProbabilityRange(quality) + getProgressionModifier(quality, progressionLevel);
    }

    private static float getBaseProbabilityRange(Quality quality)
    {
        //Total 1
        switch(quality)
        {
            case Quality.TERRIBLE:
                return 30 *0.01f;
            case Quality.BAD:
                return 45 * 0.01f;
            case Quality.GOOD:
                return 20 * 0.01f;
            case Quality.VERY_GOOD:
                return 5 * 0.01f;
            default:
                throw new UnityException("Quality " + quality + " has no base probability range");
        }
    }

    private static float getProgressionModifier(Quality quality, PCLevel progressionLevel)
    {
        float progressionModifier = 0;
        switch (quality)
        {
            case Quality.TERRIBLE:
                progressionModifier = -0.035f;
                break;
            case Quality.BAD:
                progressionModifier = -0.045f;
                break;
            case Quality.GOOD:
                progressionModifier = 0.045f;
                break;
            case Quality.VERY_GOOD:
                progressionModifier = 0.035f;
                break;
            default:
                throw new UnityException("Quality " + quality + " has no progression modifier");
        }
        // The shift is zero at level 1 and grows linearly with each level above it.
        return progressionModifier * ((int)progressionLevel - 1);
    }

    public static void logQualityRanges(bool isStartingItem, PCLevel progressionLevel)
    {
        float terribleProbability = getProbabilityRange(Quality.TERRIBLE, progressionLevel );
        // Each logged figure is a cumulative bound, not the probability of that quality alone.
        float badProbability = terribleProbability + getProbabilityRange(Quality.BAD, progressionLevel);
        float goodProbability = badProbability + getProbabilityRange(Quality.GOOD, progressionLevel);
        float veryGoodProbability = goodProbability + getProbabilityRange(Quality.VERY_GOOD, progressionLevel);
        Debug.Log("Probability for level " + progressionLevel
            + ":\nterribleProbability = " + terribleProbability
            + "\nbadProbability = " + badProbability
            + "\ngoodProbability = " + goodProbability
            + "\nveryGoodProbability = " + veryGoodProbability
            );
    }
}
