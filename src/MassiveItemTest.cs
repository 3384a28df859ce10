/*
 * Generates numberOfIterations items per progression level through
 * ItemGeneratorService.generateNewItem and logs their distribution. It covers counterfeit share,
 * dating era, final rarity with per-rarity average price, price band, number of special features,
 * and the cheapest and dearest item seen. Every counter is a local reset per level, except
 * numberOfRealItem, a field reset to numberOfIterations at the start of each level and decremented
 * per counterfeit. Each item falls into exactly one bucket of every grouping, because the chains
 * are exhaustive and an unknown rarity throws. The public price thresholds are static and shared
 * with MassiveFreeGiftTest, which bands its prizes by them.
 */
using System;
using UnityEngine;

public class MassiveItemTest : MonoBehaviour
{
    public bool go = false;
    public int numberOfIterations = 1000;
    /// <summary>
    /// Reset per level rather than at declaration, so after Start it holds the figure for the last
    /// level only.
    /// </summary>
    private int numberOfRealItem = 0;
    
    /// <summary>
    /// Dating thresholds are lower bounds tested from newest down: 1900 and later is modern, 1850
    /// falls in the 1800 band, 1600 in the 1600 band, and 999 is ancient.
    /// </summary>
    private static int MODERN_ITEM_THRESHOLD = 1900;
    private static int IN_1800_ITEM_THRESHOLD = 1800;
    private static int IN_1600_ITEM_THRESHOLD = 1600;
    private static int IN_1000_ITEM_THRESHOLD = 1000;
    /// <summary>
    /// Price thresholds are inclusive upper bounds checked from cheapest up. They are static and
    /// not readonly, so changing one at runtime changes the banding in MassiveFreeGiftTest too.
    /// </summary>
    public static int JUNK_ITEM_THRESHOLD = 1000;
    public static int VERY_CHEAP_ITEM_THRESHOLD = 5000;
    public static int CHEAP_ITEM_THRESHOLD = 20000;
    public static int PRICEY_ITEM_THRESHOLD = 100000;
    public static int EXPENSIVE_ITEM_THRESHOLD = 1000000;
    public static int VERY_EXPENSIVE_ITEM_THRESHOLD = 10000000;
    
    void Start()
    {
        // Does nothing unless go is ticked.
        if (!go)
        {
            return;
        }
        
        int initialTime = Environment.TickCount;

        // Levels are visited in the order Enum.GetValues returns, sorted by underlying value, and
        // each level's logs are written before the next level starts.
        foreach (PCLevel progressionLevel in Enum.GetValues(typeof(PCLevel)))
        {
            // Restarts the real count for this level; each counterfeit found below takes one off.
            numberOfRealItem = numberOfIterations;
            int i = 0;
            int counterfeitItemCount = 0;
            int modernItemCount = 0;
            int in1800ItemCount = 0;
            int in1600ItemCount = 0;
            int in1000ItemCount = 0;
            int ancientItemCount = 0;
            
            // Rarity counts pair with price totals so each rarity's average can be reported from
            // its own count.
            int commonItemCount = 0;
            int uncommonItemCount = 0;
            int rareItemCount = 0;
            int epicItemCount = 0;
            int legendaryItemCount = 0;
            int mythicItemCount = 0;
            // Totals are long so that summing many large int prices per rarity does not overflow.
            long totalCommonPrice = 0;
            long totalUncommonPrice = 0;
            long totalRarePrice = 0;
            long totalEpicPrice = 0;
            long totalLegendaryPrice = 0;
            long totalMythicPrice = 0;

            // Price bands run from junk up to porcoddueExpensiveItemCount, which takes prices
            // above VERY_EXPENSIVE_ITEM_THRESHOLD.
            int junkItemCount = 0;
            int veryCheapItemCount = 0;
            int cheapItemCount = 0;
            int priceyItemCount = 0;
            int expensiveItemCount = 0;
            int veryExpensiveItemCount = 0;
            int porcoddueExpensiveItemCount = 0;
            
            // Items grouped by how many of HasPersonality and HasContext are set.
            int zeroSpecialFeaturesItemCount = 0;
            int oneSpecialFeaturesItemCount = 0;
            int twoSpecialFeaturesItemCount = 0;
            
            int minimumPrice = -1;
            string minimumPriceItemDescription = "";
            // Starts at 0, so if every price in a level is 0 or lower the maximum stays 0 and its
            // description stays empty.
            int maximumPrice = 0;
            string maximumPriceItemDescription = "";
            // Sum of all final prices for the level, used for the overall average.
            long totalPriceValue = 0;
            
            while (i < numberOfIterations)
            {
                Item generatedItem = ItemGeneratorService.generateNewItem(progressionLevel);
                // A null item throws and ends the run for every remaining level.
                if (generatedItem == null)
                {
                    throw new UnityException("Porcoddue test con un item null!");
                }
                // i counts only items that passed the null check, and the loop stops when it
                // reaches numberOfIterations.
                i++;
                
                // Counterfeit items are still counted in every other grouping and in the price
                // totals.
                if (!generatedItem.Authentic)
                {
                    counterfeitItemCount++;
                    numberOfRealItem--;
                }

                // Exactly one era counter is incremented per item.
                if (generatedItem.Dating >= MODERN_ITEM_THRESHOLD)
                {
                    modernItemCount++;
                } else if (generatedItem.Dating >= IN_1800_ITEM_THRESHOLD)
                {
                    in1800ItemCount++;
                } else if (generatedItem.Dating >= IN_1600_ITEM_THRESHOLD)
                {
                    in1600ItemCount++;
                } else if (generatedItem.Dating >= IN_1000_ITEM_THRESHOLD)
                {
                    in1000ItemCount++;
                }
                else
                {
                    // Anything below 1000, including 0 or negative datings, counts as ancient.
                    ancientItemCount++;
                }

                // Read once and reused for the rarity total, the price band, the overall sum and
                // min/max tracking.
                int itemValue = generatedItem.FinalPrice;
                // Each of the six handled rarities adds to its own count and total; any other
                // rarity value throws and aborts the run.
                switch (generatedItem.FinalRarity)
                {
                    case Rarity.COMMON:
                        commonItemCount++;
                        totalCommonPrice += itemValue;
                        break;
                    case Rarity.UNCOMMON:
                        uncommonItemCount++;
                        totalUncommonPrice += itemValue;
                        break;
                    case Rarity.RARE:
                        rareItemCount++;
                        totalRarePrice += itemValue;
                        break;
                    case Rarity.EPIC:
                        epicItemCount++;
                        totalEpicPrice += itemValue;
                        break;
                    case Rarity.LEGENDARY:
                        legendaryItemCount++;
                        totalLegendaryPrice += itemValue;
                        break;
                    case Rarity.MYTHIC:
                        mythicItemCount++;
                        totalMythicPrice += itemValue;
                        break;
                    default:
                        throw new UnityException("Don't know what to do with rarity " + generatedItem.FinalRarity);
                }
                
                // With the current thresholds the band chain puts 1000 in junk, 20000 in cheap,
                // 20001 in pricey, 1000000 in expensive and 10000001 in
                // porcoddueExpensiveItemCount.
                totalPriceValue += itemValue;
                if (itemValue <= JUNK_ITEM_THRESHOLD)
                {
                    junkItemCount++;
                } else if (itemValue <= VERY_CHEAP_ITEM_THRESHOLD)
                {
                    veryCheapItemCount++;
                } else if (itemValue <= CHEAP_ITEM_THRESHOLD)
                {
                    cheapItemCount++;
                } else if (itemValue <= PRICEY_ITEM_THRESHOLD)
                {
                    priceyItemCount++;
                } else if (itemValue <= EXPENSIVE_ITEM_THRESHOLD)
                {
                    expensiveItemCount++;
                } else if (itemValue <= VERY_EXPENSIVE_ITEM_THRESHOLD)
                {
                    veryExpensiveItemCount++;
                }
                else
                {
                    porcoddueExpensiveItemCount++;
                }
                
                // Both flags set counts as two features, either one alone as one, and neither as
                // zero.
                if (generatedItem.HasPersonality && generatedItem.HasContext)
                {
                    twoSpecialFeaturesItemCount++;
                }else if (generatedItem.HasPersonality || generatedItem.HasContext)
                {
                    oneSpecialFeaturesItemCount++;
                }else
                {
                    zeroSpecialFeaturesItemCount++;
                }

                // -1 marks that no minimum has been found yet.
                if (minimumPrice == -1 || itemValue < minimumPrice)
                {
                    minimumPrice = itemValue;
                    minimumPriceItemDescription = generatedItem.ToString();
                }
                // Strict comparisons on both sides mean the first item to reach a new minimum or
                // maximum keeps its description when later items tie with it.
                if (itemValue > maximumPrice)
                {
                    maximumPrice = itemValue;
                    maximumPriceItemDescription = generatedItem.ToString();
                }
            }

            // The header reports i, which equals numberOfIterations when the loop ends.
            string toLog = "Generated " + i + " items for progressionLevel " + progressionLevel + " (" + ((int)progressionLevel) + ")!\n\n";
            // Every percentage in this log is passed numberOfIterations as its total.
            toLog += "counterfeitItemCount " + counterfeitItemCount + " - ( " + TestUtils.GetPercentage(counterfeitItemCount, numberOfIterations) + ")\n\n";
            toLog += "modernItemCount " + modernItemCount + " - ( " + TestUtils.GetPercentage(modernItemCount, numberOfIterations) + " )\n";
            toLog += "in1800ItemCount " + in1800ItemCount + " - ( " + TestUtils.GetPercentage(in1800ItemCount, numberOfIterations) + " )\n";
            toLog += "in1600ItemCount " + in1600ItemCount + " - ( " + TestUtils.GetPercentage(in1600ItemCount, numberOfIterations) + " )\n";
            toLog += "in1000ItemCount " + in1000ItemCount + " - ( " + TestUtils.GetPercentage(in1000ItemCount, numberOfIterations) + " )\n";
            toLog += "ancientItemCount " + ancientItemCount + " - ( " + TestUtils.GetPercentage(ancientItemCount, numberOfIterations) + " )\n\n";
            
            // Each rarity average is passed that rarity's own count; a rarity that never occurred
            // passes 0.
            toLog += "commonItemCount " + commonItemCount + " - ( " + TestUtils.GetPercentage(commonItemCount, numberOfIterations) + " ) - averageCommonPrice "+TestUtils.GetAverageString(totalCommonPrice, commonItemCount) + "\n";
            toLog += "uncommonItemCount " + uncommonItemCount + " - ( " + TestUtils.GetPercentage(uncommonItemCount, numberOfIterations) + " ) - averageUncommonPrice "+TestUtils.GetAverageString(totalUncommonPrice, uncommonItemCount) + "\n";
            toLog += "rareItemCount " + rareItemCount + " - ( " + TestUtils.GetPercentage(rareItemCount, numberOfIterations) + " ) - averageRarePrice "+TestUtils.GetAverageString(totalRarePrice, rareItemCount) + "\n";
            toLog += "epicItemCount " + epicItemCount + " - ( " + TestUtils.GetPercentage(epicItemCount, numberOfIterations) + " ) - averageEpicPrice "+TestUtils.GetAverageString(totalEpicPrice, epicItemCount) + "\n";
            toLog += "legendaryItemCount " + legendaryItemCount + " - ( " + TestUtils.GetPercentage(legendaryItemCount, numberOfIterations) + " ) - averageLegendaryPrice "+TestUtils.GetAverageString(totalLegendaryPrice, legendaryItemCount) + "\n";
            toLog += "mythicItemCount " + mythicItemCount + " - ( " + TestUtils.GetPercentage(mythicItemCount, numberOfIterations) + " ) - averageMythicPrice "+TestUtils.GetAverageString(totalMythicPrice, mythicItemCount) + "\n\n";
            
            toLog += "junkItemCount " + junkItemCount + " - ( " + TestUtils.GetPercentage(junkItemCount, numberOfIterations) + " )\n";
            toLog += "veryCheapItemCount " + veryCheapItemCount + " - ( " + TestUtils.GetPercentage(veryCheapItemCount, numberOfIterations) + " )\n";
            toLog += "cheapItemCount " + cheapItemCount + " - ( " + TestUtils.GetPercentage(cheapItemCount, numberOfIterations) + " )\n";
            toLog += "priceyItemCount " + priceyItemCount + " - ( " + TestUtils.GetPercentage(priceyItemCount, numberOfIterations) + " )\n";
            toLog += "expensiveItemCount " + expensiveItemCount + " - ( " + TestUtils.GetPercentage(expensiveItemCount, numberOfIterations) + " )\n";
            toLog += "veryExpensiveItemCount " + veryExpensiveItemCount + " - ( " + TestUtils.GetPercentage(veryExpensiveItemCount, numberOfIterations) + " )\n";
            toLog += "porcoddueExpensiveItemCount " + porcoddueExpensiveItemCount + " - ( " + TestUtils.GetPercentage(porcoddueExpensiveItemCount, numberOfIterations) + " )\n\n";
            
            toLog += "zeroSpecialFeaturesItemCount " + zeroSpecialFeaturesItemCount + " - ( " + TestUtils.GetPercentage(zeroSpecialFeaturesItemCount, numberOfIterations) + " )\n";
            toLog += "oneSpecialFeaturesItemCount " + oneSpecialFeaturesItemCount + " - ( " + TestUtils.GetPercentage(oneSpecialFeaturesItemCount, numberOfIterations) + " )\n";
            toLog += "twoSpecialFeaturesItemCount " + twoSpecialFeaturesItemCount + " - ( " + TestUtils.GetPercentage(twoSpecialFeaturesItemCount, numberOfIterations) + " )\n";
            
            // If numberOfIterations is 0 or less the loop never runs and minimumPrice is logged as
            // -1.
            toLog += "minimumPrice " + minimumPrice + "\n";
            toLog += "minimumPriceItemDescription " + minimumPriceItemDescription + "\n";
            toLog += "maximumPrice " + maximumPrice + "\n";
            toLog += "maximumPriceItemDescription " + maximumPriceItemDescription + "\n";
            
            // The overall average is rounded with Mathf.RoundToInt before logging, while the
            // per-rarity averages go through TestUtils.GetAverageString.
            toLog += "averagePrice " + Mathf.RoundToInt(TestUtils.GetAverage(totalPriceValue, i)) + "\n";
            
            // Equals numberOfIterations minus counterfeitItemCount.
            toLog += "numberOfRealItem " + numberOfRealItem + "\n";
            
            Debug.Log(toLog);
            // Unlabelled copy of the figures above, one per line and without the item
            // descriptions. Lines are identified only by position, so inserting or removing a
            // value shifts all later ones.
            Debug.Log(
                counterfeitItemCount + "\n" + TestUtils.GetPercentage(counterfeitItemCount, numberOfIterations) + "\n" +
                modernItemCount + "\n" + TestUtils.GetPercentage(modernItemCount, numberOfIterations) + "\n" +
                in1800ItemCount + "\n" + TestUtils.GetPercentage(in1800ItemCount, numberOfIterations) + "\n" +
                in1600ItemCount + "\n" + TestUtils.GetPercentage(in1600ItemCount, numberOfIterations) + "\n" +
                in1000ItemCount + "\n" + TestUtils.GetPercentage(in1000ItemCount, numberOfIterations) + "\n" +
                ancientItemCount + "\n" + TestUtils.GetPercentage(ancientItemCount, numberOfIterations) + "\n" +
                commonItemCount + "\n" + TestUtils.GetPercentage(commonItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(totalCommonPrice, commonItemCount) + "\n"+
                uncommonItemCount + "\n" + TestUtils.GetPercentage(uncommonItemCount, numberOfIterations) + "\n"+ TestUtils.GetAverageString(totalUncommonPrice, uncommonItemCount) + "\n"+
                rareItemCount + "\n" + TestUtils.GetPercentage(rareItemCount, numberOfIterations) + "\n"+ TestUtils.GetAverageString(totalRarePrice, rareItemCount) + "\n"+
                epicItemCount + "\n" + TestUtils.GetPercentage(epicItemCount, numberOfIterations) + "\n"+ TestUtils.GetAverageString(totalEpicPrice, epicItemCount) + "\n"+
                legendaryItemCount + "\n" + TestUtils.GetPercentage(legendaryItemCount, numberOfIterations) + "\n"+ TestUtils.GetAverageString(totalLegendaryPrice, legendaryItemCount) + "\n"+
                mythicItemCount + "\n" + TestUtils.GetPercentage(mythicItemCount, numberOfIterations) + "\n"+ TestUtils.GetAverageString(totalMythicPrice, mythicItemCount) + "\n"+
                junkItemCount + "\n" + TestUtils.GetPercentage(junkItemCount, numberOfIterations) + "\n" +
                veryCheapItemCount + "\n" + TestUtils.GetPercentage(veryCheapItemCount, numberOfIterations) + "\n" +
                cheapItemCount + "\n" + TestUtils.GetPercentage(cheapItemCount, numberOfIterations) + "\n" +
                priceyItemCount + "\n" + TestUtils.GetPercentage(priceyItemCount, numberOfIterations) + "\n" +
                expensiveItemCount + "\n" + TestUtils.GetPercentage(expensiveItemCount, numberOfIterations) + "\n" +
                veryExpensiveItemCount + "\n" + TestUtils.GetPercentage(veryExpensiveItemCount, numberOfIterations) + "\n" +
                porcoddueExpensiveItemCount + "\n" + TestUtils.GetPercentage(porcoddueExpensiveItemCount, numberOfIterations) + "\n" +
                zeroSpecialFeaturesItemCount + "\n" + TestUtils.GetPercentage(zeroSpecialFeaturesItemCount, numberOfIterations) + "\n" +
                oneSpecialFeaturesItemCount + "\n" + TestUtils.GetPercentage(oneSpecialFeaturesItemCount, numberOfIterations) + "\n" +
                twoSpecialFeaturesItemCount + "\n" + TestUtils.GetPercentage(twoSpecialFeaturesItemCount, numberOfIterations) + "\n" +
                minimumPrice + "\n" + 
                maximumPrice + "\n" + 
                Mathf.RoundToInt(TestUtils.GetAverage(totalPriceValue, i)) + "\n" +
                numberOfRealItem + "\n"
                );
        }
        
        // Elapsed milliseconds across all levels, measured with Environment.TickCount.
        Debug.Log("Total time in ms: " + (Environment.TickCount - initialTime));
    }
}
