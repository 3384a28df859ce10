/*
 * Measures, for every progression level, how generated item prizes compare with fixed price
 * targets, and logs win counts and average gains and losses. Each iteration generates one item of
 * at most RARE rarity and one between RARE and EPIC, then scores three comparisons. The single
 * item is set against Utils.GetCashByLevel(1000, level), and the rare item against three tabled
 * average item prices raised by AVERAGE_INVENTORY_BOOST. Each consecutive group of three single
 * items is set against Utils.GetCashByLevel(3000, level). Counters are reset per level, and
 * itemList is reused across levels but cleared at the start of each. A null item aborts the whole
 * run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MassiveItemPrizeTest : MonoBehaviour
{
    public bool go = false;
    public int numberOfIterations = 1000;

    /// <summary>
    /// Multiplier applied to three average item prices to form the rare-item target.
    /// </summary>
    private const float AVERAGE_INVENTORY_BOOST = 1.1f;

    /// <summary>
    /// One entry per level, read at index (int)progressionLevel - 1, so every PCLevel value has to
    /// lie between 1 and 9 or the lookup throws IndexOutOfRangeException.
    /// </summary>
    private int[] AVERAGE_PRICE_PER_ITEM = {559,2327,6323,12660,22682,43361,72510,114135,176543};
    
    void Start()
    {
        if (!go)
        {
            return;
        }

        // Both real-item counters start at numberOfIterations for each level and drop by one per
        // counterfeit, so after the loop each equals numberOfIterations minus its counterfeit
        // count.
        int numberOfRealItem = 0;
        int numberOfRealRareItem = 0;

        int initialTime = Environment.TickCount;

        List<Item> itemList = new List<Item>();
        
        foreach (PCLevel progressionLevel in Enum.GetValues(typeof(PCLevel)))
        {
            numberOfRealItem = numberOfIterations;
            numberOfRealRareItem = numberOfIterations;
            
            int i = 0;
            int counterfeitItemCount = 0;
            int counterfeitRareItemCount = 0;
            // Target for the single-item comparison, fetched once per level.
            int levelCashToOne = Utils.GetCashByLevel(1000, progressionLevel);
            long totalFullItemPrice = 0;
            int fullItemGambleWon = 0;
            long totalMoneyWonFullItemGamble = 0;
            long totalMoneyLossFullItemGamble = 0;
            
            long totalRareItemPrice = 0;
            int oneToThreeRareGambleWon = 0;
            long totalMoneyWonOneToThreeRareGamble = 0;
            long totalMoneyLossOneToThreeRareGamble = 0;
            
            // Items left over from the previous level are dropped here: with 1000 iterations only
            // 999 items fit into 333 groups, so one item per level never joins a group.
            itemList.Clear();
            
            int levelCashHighToThree = Utils.GetCashByLevel(3000, progressionLevel);
            int generatedThreeItemsGroupCounter = 0;
            long totalThreeItemsGroupPrice = 0;
            int winCashHighThreeItemsGroup = 0;
            long totalMoneyWonCashHighThreeItemsGroup = 0;
            long totalMoneyLossCashHighThreeItemsGroup = 0;
            
            while (i < numberOfIterations)
            {
                // Two independent items per iteration: the first feeds the single-item and
                // three-item comparisons, and the second feeds only the rare comparison.
                Item generatedItem = ItemGeneratorService.generateNewItemOfMaxRarity(progressionLevel, Rarity.RARE);
                Item generatedRareItem = ItemGeneratorService.generateNewItemOfMinAndMaxRarity(progressionLevel, Rarity.RARE, Rarity.EPIC);
                // Either item being null throws and ends the whole run, including the remaining
                // levels.
                if (generatedItem == null || generatedRareItem == null)
                {
                    throw new UnityException("Porcoddue test con un item null!");
                }
                i++;
                
                if (!generatedItem.Authentic)
                {
                    counterfeitItemCount++;
                    numberOfRealItem--;
                }
                
                if (!generatedRareItem.Authentic)
                {
                    counterfeitRareItemCount++;
                    numberOfRealRareItem--;
                }
                
                //for item generated with generateNewItemOfMaxRarity(pl, R)
                totalFullItemPrice += generatedItem.FinalPrice;
                // A price equal to the target counts as a win with zero gain. Each iteration adds
                // to exactly one of the won or lost totals, so the lost figure is paired with i -
                // fullItemGambleWon.
                if (generatedItem.FinalPrice >= levelCashToOne)
                {
                    fullItemGambleWon++;
                    totalMoneyWonFullItemGamble += generatedItem.FinalPrice - levelCashToOne;
                }
                else
                {
                    totalMoneyLossFullItemGamble += levelCashToOne - generatedItem.FinalPrice;
                }
                
                //for rare item generated with generateNewItemOfMinAndMaxRarity(pl, RR, E)
                totalRareItemPrice += generatedRareItem.FinalPrice;
                // int times int times float gives a float, which is rounded up: at a level whose
                // value is 1, 559 * 3 * 1.1 is about 1844.7, so the target is 1845. The value is
                // the same for every iteration of a level.
                int threeAverageItemsPrice = Mathf.CeilToInt(AVERAGE_PRICE_PER_ITEM[(int)progressionLevel-1] * 3 * AVERAGE_INVENTORY_BOOST);
                if (generatedRareItem.FinalPrice >= threeAverageItemsPrice)
                {
                    oneToThreeRareGambleWon++;
                    totalMoneyWonOneToThreeRareGamble += generatedRareItem.FinalPrice - threeAverageItemsPrice;
                }
                else
                {
                    totalMoneyLossOneToThreeRareGamble += threeAverageItemsPrice - generatedRareItem.FinalPrice;
                }
                
                //for three item level cash high
                itemList.Add(generatedItem);
                // Every third item closes a group, and the list is cleared after scoring so groups
                // never overlap.
                if (itemList.Count == 3)
                {
                    generatedThreeItemsGroupCounter++;
                    int threeItemGroupTotalValue = 0;
                    foreach (Item groupItem in itemList)
                    {
                        threeItemGroupTotalValue += groupItem.FinalPrice;
                    }

                    totalThreeItemsGroupPrice += threeItemGroupTotalValue;
                    // Ties again count as wins, so winning plus losing groups always equals
                    // generatedThreeItemsGroupCounter.
                    if (threeItemGroupTotalValue >= levelCashHighToThree)
                    {
                        winCashHighThreeItemsGroup++;
                        totalMoneyWonCashHighThreeItemsGroup += threeItemGroupTotalValue - levelCashHighToThree;
                    }
                    else
                    {
                        totalMoneyLossCashHighThreeItemsGroup += levelCashHighToThree - threeItemGroupTotalValue;
                    }
                    
                    itemList.Clear();
                }
            }

            string toLog = "Generated " + i + " prizes for progressionLevel " + progressionLevel + " (" + ((int)progressionLevel) + ")!\n\n";
            // Counterfeit and win percentages are passed numberOfIterations, which equals i once
            // the loop ends; the group win rate is passed the group count instead.
            toLog += "counterfeitItemCount " + counterfeitItemCount + " - ( " + TestUtils.GetPercentage(counterfeitItemCount, numberOfIterations) + " )\n";
            toLog += "numberOfRealItem " + numberOfRealItem + "\n";
            toLog += "averageItemPrice " + TestUtils.GetAverageString(totalFullItemPrice, i) + "\n";
            toLog += "winningGamblesLevelCashToOne " + fullItemGambleWon + " - ( " + TestUtils.GetPercentage(fullItemGambleWon, numberOfIterations) + " )\n";
            toLog += "averageMoneyWonInGamblesLevelCashToOne " + TestUtils.GetAverageString(totalMoneyWonFullItemGamble, fullItemGambleWon) + " \n";
            toLog += "averageMoneyLostInGamblesLevelCashToOne " + TestUtils.GetAverageString(totalMoneyLossFullItemGamble, i- fullItemGambleWon) + " \n\n";
            
            toLog += "counterfeitRareItemCount " + counterfeitRareItemCount + " - ( " + TestUtils.GetPercentage(counterfeitRareItemCount, numberOfIterations) + " )\n";
            toLog += "numberOfRealRareItem " + numberOfRealRareItem + "\n";
            toLog += "averageRareItemPrice " + TestUtils.GetAverageString(totalRareItemPrice, i) + "\n";
            toLog += "winningGamblesThreeToOneRare " + oneToThreeRareGambleWon + " - ( " + TestUtils.GetPercentage(oneToThreeRareGambleWon, numberOfIterations) + " )\n";
            toLog += "averageMoneyWonInGamblesThreeToOneRare " + TestUtils.GetAverageString(totalMoneyWonOneToThreeRareGamble, oneToThreeRareGambleWon) + " \n";
            // Loss figures receive the losing count, which is zero when every draw in the level
            // won.
            toLog += "averageMoneyLostInGamblesThreeToOneRare " + TestUtils.GetAverageString(totalMoneyLossOneToThreeRareGamble, i - oneToThreeRareGambleWon) + " \n\n";
            
            toLog += "generatedThreeItemsGroup " + generatedThreeItemsGroupCounter + "\n";
            toLog += "averageThreeItemsGroupPrice " + TestUtils.GetAverageString(totalThreeItemsGroupPrice, generatedThreeItemsGroupCounter) + "\n";
            toLog += "winningGambleLevelCashHighToThree " + winCashHighThreeItemsGroup + " - ( " + TestUtils.GetPercentage(winCashHighThreeItemsGroup, generatedThreeItemsGroupCounter) + " )\n";
            toLog += "averageMoneyWonInGamblesLevelCashHighToThree " + TestUtils.GetAverageString(totalMoneyWonCashHighThreeItemsGroup, winCashHighThreeItemsGroup) + " \n";
            toLog += "averageMoneyLostInGamblesLevelCashHighToThree " + TestUtils.GetAverageString(totalMoneyLossCashHighThreeItemsGroup, generatedThreeItemsGroupCounter - winCashHighThreeItemsGroup) + " \n";
            Debug.Log(toLog);
            // Unlabelled copy of the same figures, one per line. Lines are told apart only by
            // position, so adding or reordering a value shifts every later line.
            Debug.Log(
                counterfeitItemCount + "\n" + TestUtils.GetPercentage(counterfeitItemCount, numberOfIterations) + "\n" +
                numberOfRealItem + "\n" + TestUtils.GetAverageString(totalFullItemPrice, i) + "\n" +
                fullItemGambleWon + "\n" + TestUtils.GetPercentage(fullItemGambleWon, numberOfIterations) + "\n" +
                TestUtils.GetAverageString(totalMoneyWonFullItemGamble, fullItemGambleWon) + " \n" +
                TestUtils.GetAverageString(totalMoneyLossFullItemGamble, i- fullItemGambleWon) + " \n" +
                
                counterfeitRareItemCount + "\n" +  TestUtils.GetPercentage(counterfeitRareItemCount, numberOfIterations) + "\n" +
                numberOfRealRareItem + "\n" + TestUtils.GetAverageString(totalRareItemPrice, i) + "\n" +
                oneToThreeRareGambleWon + "\n" + TestUtils.GetPercentage(oneToThreeRareGambleWon, numberOfIterations) + "\n" +
                TestUtils.GetAverageString(totalMoneyWonOneToThreeRareGamble, oneToThreeRareGambleWon) + " \n" +
                TestUtils.GetAverageString(totalMoneyLossOneToThreeRareGamble, i - oneToThreeRareGambleWon) + " \n" +
                
                generatedThreeItemsGroupCounter + "\n" + TestUtils.GetAverageString(totalThreeItemsGroupPrice, generatedThreeItemsGroupCounter) + "\n" +
                winCashHighThreeItemsGroup + "\n" + TestUtils.GetPercentage(winCashHighThreeItemsGroup, generatedThreeItemsGroupCounter) + "\n" +
                TestUtils.GetAverageString(totalMoneyWonCashHighThreeItemsGroup, winCashHighThreeItemsGroup) + " \n" +
                TestUtils.GetAverageString(totalMoneyLossCashHighThreeItemsGroup, generatedThreeItemsGroupCounter - winCashHighThreeItemsGroup) + " \n"
                );
        }
        
        // Covers every level, including all three comparisons and the logging.
        Debug.Log("Total time in ms: " + (Environment.TickCount - initialTime));
    }
}
