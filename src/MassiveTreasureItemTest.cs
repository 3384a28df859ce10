/*
 * Measures special-feature prices. When go is set, Start builds one fixed item of GOOD quality.
 * For employee levels 1, 2 and 3 it applies AddSpecialFeature to that item numberOfIterations
 * times. Per level it logs the average price, the average forging cost, and the cheapest and
 * dearest results with their descriptions.
 */
using System.Collections.Generic;
using UnityEngine;

public class MassiveTreasureItemTest : MonoBehaviour
{
    public bool go = false;

    public int numberOfIterations = 1000;
    public int itemId = 1;

    void Start()
    {
        if (!go)
        {
            return;
        }
        int time = System.Environment.TickCount;

        Item item = ItemGeneratorService.generateFixedItem(itemId, Quality.GOOD);
        // Price before any feature is added; the forging cost is measured from it.
        int startingPrice = item.FinalPrice;
        int[] employeeLevels = { 1, 2, 3 };

        foreach (int level in employeeLevels)
        {
            int numberOfIterationDone = 0;
            // Starting at int.MaxValue lets the first sample always become the minimum.
            int minPrice = int.MaxValue;
            string minPriceName = "";
            int maxPrice = 0;
            string maxPriceName = "";
            long sumOfPrices = 0;
            long sumOfForgingCosts = 0;
            while (numberOfIterationDone < numberOfIterations)
            {
                ItemGeneratorService.AddSpecialFeature(item, level);
                sumOfPrices += item.FinalPrice;
                if (item.FinalPrice > maxPrice)
                {
                    maxPrice = item.FinalPrice;
                    maxPriceName = item.ToString();
                }
                if (item.FinalPrice < minPrice)
                {
                    minPrice = item.FinalPrice;
                    minPriceName = item.ToString();
                }

                // Forging cost is 30% of the price rise, rounded up: a rise from 100 to 135 gives
                // ceil(10.5) = 11.
                int forgingCost = Mathf.CeilToInt((item.FinalPrice - startingPrice) * 0.3f);
                sumOfForgingCosts += forgingCost;

                // The same item object is reused for every sample and level, so Context and
                // Personality are cleared before the next one.
                item.Context = null;
                item.Personality = null;
                numberOfIterationDone++;
            }
            string output = "Generated " + numberOfIterations + " treasures for item id " + itemId + ", item price " + startingPrice + " and employeeLevel " + level + "!\n\n";
            output += "Average price of treasures: " + TestUtils.GetAverageString(sumOfPrices, numberOfIterations) + "\n";
            output += "Average cost of forging: " + TestUtils.GetAverageString(sumOfForgingCosts, numberOfIterations) + "\n";
            output += "Lowest treasure price: " + minPrice + ": " + minPriceName + "\n";
            output += "Highest treasure price: " + maxPrice + ": " + maxPriceName + "\n";
            Debug.Log(output);
        }
        Debug.Log("Total time in ms: " + (System.Environment.TickCount - time));
    }
}
