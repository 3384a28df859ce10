/*
 * Arithmetic helpers for the Massive*Test log lines: an average, returned as a float or as a
 * rounded string, and percentages as strings.
 */
using UnityEngine;

public static class TestUtils
{
    public static string GetAverageString(long totalSumOfOccurrencies, int totalNumberOfEntries)
    {
        return "" + GetAverage(totalSumOfOccurrencies, totalNumberOfEntries, true);
    }

    public static float GetAverage(long totalSumOfOccurrencies, int totalNumberOfEntries, bool rounded = false)
    {
        // Zero entries return 0 when the sum is also 0, and throw UnityException otherwise.
        if (totalNumberOfEntries == 0)
        {
            if (totalSumOfOccurrencies != 0)
            {
                throw new UnityException("Average error");
            }
            return 0;
        }
        if (rounded)
        {
            // Rounds to the nearest integer, e.g. 2600 / 1000 = 2.6 gives 3.
            return Mathf.RoundToInt(((float)totalSumOfOccurrencies) / totalNumberOfEntries);
        }
        return ((float)totalSumOfOccurrencies) / totalNumberOfEntries;
    }

    public static string GetPercentage(int occurrencies, int totalNumberOfEntries)
    {
        // No zero check: with zero entries the float division gives NaN or infinity instead of
        // throwing.
        return ((float)occurrencies / totalNumberOfEntries * 100) + "%";
    }

    public static string GetPercentage(long occurrencies, long totalNumberOfEntries)
    {
        return ((float)occurrencies / totalNumberOfEntries * 100) + "%";
    }
}
