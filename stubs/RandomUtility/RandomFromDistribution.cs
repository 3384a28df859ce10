// Stand-in for the RandomUtility package's RandomFromDistribution (random draws that follow a
// distribution), written as a working replacement: a weighted choice of an index, and a normal draw
// inside a range at a named confidence level. Randomness comes from UnityEngine.Random.
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The callers name this class without a namespace (most of them have no `using RandomUtility;`),
/// so it lives in the global namespace; RandomUtility below only lets that using line compile.
/// </summary>
public static class RandomFromDistribution
{
    /// <summary>
    /// The share of draws that an untruncated normal distribution would put inside [min, max]:
    /// _80 is 80%, _998 is 99.8%, _999 is 99.9%. A higher level packs the draws closer to the middle.
    /// </summary>
    public enum ConfidenceLevel_e
    {
        _80,
        _90,
        _95,
        _98,
        _99,
        _998,
        _999
    }

    /// <summary>
    /// Picks an index of the list; each index is drawn with a chance proportional to its weight.
    /// Weights 1 and 3 give index 1 three chances in four. A weight of 0 is never drawn.
    /// </summary>
    public static int RandomChoiceFollowingDistribution(List<float> weights)
    {
        float total = 0f;
        foreach (float weight in weights)
        {
            if (weight < 0f)
            {
                throw new ArgumentException("Negative weight " + weight + " in the distribution.");
            }
            total += weight;
        }
        if (total <= 0f)
        {
            throw new ArgumentException("The distribution has no positive weight (" + weights.Count + " weights).");
        }

        float draw = Random.value * total;
        float cumulative = 0f;
        int lastDrawable = -1;
        for (int i = 0; i < weights.Count; i++)
        {
            if (weights[i] <= 0f)
            {
                continue;
            }
            lastDrawable = i;
            cumulative += weights[i];
            if (draw < cumulative)
            {
                return i;
            }
        }
        // Random.value can be exactly 1 (and float sums can fall short of total): the last index
        // with a weight takes the top of the range.
        return lastDrawable;
    }

    /// <summary>
    /// Draws from a normal distribution centred on the middle of [min, max] whose interval at the
    /// given confidence level is [min, max]; draws outside the range are drawn again. For example
    /// 5..13 at _95 has mean 9 and a standard deviation of about 2.04.
    /// </summary>
    public static float RandomRangeNormalDistribution(float min, float max, ConfidenceLevel_e confidenceLevel)
    {
        float low = Mathf.Min(min, max);
        float high = Mathf.Max(min, max);
        if (low == high)
        {
            return low;
        }

        float mean = (low + high) / 2f;
        float standardDeviation = (high - low) / 2f / ZScore(confidenceLevel);
        while (true)
        {
            float draw = mean + standardDeviation * StandardNormal();
            if (draw >= low && draw <= high)
            {
                return draw;
            }
        }
    }

    /// <summary>
    /// The number of standard deviations either side of the mean that holds the confidence level's
    /// share of a normal distribution.
    /// </summary>
    private static float ZScore(ConfidenceLevel_e confidenceLevel)
    {
        switch (confidenceLevel)
        {
            case ConfidenceLevel_e._80: return 1.2815516f;
            case ConfidenceLevel_e._90: return 1.6448536f;
            case ConfidenceLevel_e._95: return 1.9599640f;
            case ConfidenceLevel_e._98: return 2.3263479f;
            case ConfidenceLevel_e._99: return 2.5758293f;
            case ConfidenceLevel_e._998: return 3.0902323f;
            case ConfidenceLevel_e._999: return 3.2905267f;
            default:
                throw new ArgumentOutOfRangeException("confidenceLevel", confidenceLevel, null);
        }
    }

    /// <summary>
    /// A draw from the standard normal distribution (Box-Muller).
    /// </summary>
    private static float StandardNormal()
    {
        float u1 = Random.value;
        while (u1 <= 0f)
        {
            u1 = Random.value;
        }
        float u2 = Random.value;
        return (float)(Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2));
    }
}

namespace RandomUtility
{
    /// <summary>
    /// Placeholder: `using RandomUtility;` compiles only when the namespace holds a type. Nothing
    /// uses this class.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
