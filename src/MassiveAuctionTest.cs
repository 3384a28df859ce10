/*
 * Runs a batch simulation of the auction price rules once per progression level above RECEPTIONIST
 * and logs statistics for each level. For every simulated auction it asks AuctionCanvasManager for
 * an item and an NPC and PCManager for an estimate. It then replays the bid ladder from
 * AuctionPageManager until the bid passes the NPC's maximum, and treats that bid as the price
 * paid. The paid prices are aggregated into counts, extremes, ratios to the item's FinalPrice,
 * rarity buckets and price tiers, and written twice to the console: once labelled and once as bare
 * values.
 */
using System;
using UnityEngine;
using RandomUtility;

public class MassiveAuctionTest : MonoBehaviour
{
    /// <summary>
    /// Start returns at once unless this is ticked, so the component can sit in a scene without
    /// running the simulation.
    /// </summary>
    public bool go;
    /// <summary>
    /// Number of auctions simulated for each progression level, and the denominator of most
    /// percentages in the log.
    /// </summary>
    public int numberOfIterations = 1000;
    /// <summary>
    /// Competence passed to the estimate for the first level that is processed; Start raises it by
    /// one after each level, so levels are tested at rising competence.
    /// </summary>
    public int STARTING_COMPETENCE = 3;
    /// <summary>
    /// A price paid at or below this percentage of the item's FinalPrice counts as a low-price
    /// auction, and its prices go into the below-threshold totals.
    /// </summary>
    public int PERCENTAGE_PRICE_PER_ITEM_LOW_THRESHOLD = 90;
    /// <summary>
    /// A price paid at or above this percentage counts as high; anything strictly between the two
    /// thresholds is counted as in range.
    /// </summary>
    public int PERCENTAGE_PRICE_PER_ITEM_HIGH_THRESHOLD = 110;
    /// <summary>
    /// When false, each auction places one more bid after the first bid above the NPC's maximum, so
    /// the price paid is one ladder step higher and the bid count one larger.
    /// </summary>
    public bool CONSIDER_MAX_BID = true;
    /// <summary>
    /// Auctions whose bid count is at or below this value, inclusive, are counted as low-bid
    /// auctions.
    /// </summary>
    public int LOW_NUMBER_OF_BID_THRESHOLD = 3;

	void Start ()
    {
        if (!go)
            return;

        int competence = STARTING_COMPETENCE;

        // TickCount is in milliseconds, so the final log reports the wall time of all levels
        // together.
        int startTime = Environment.TickCount;

        // Enum.GetValues yields the levels in order of their underlying values, and every level
        // starts with freshly zeroed statistics.
        foreach (PCLevel progressionLevel in Enum.GetValues(typeof(PCLevel)))
        {
            // Levels up to and including RECEPTIONIST get no simulation and do not raise
            // competence.
            if (progressionLevel <= PCLevel.RECEPTIONIST)
                continue;

            #region ---STAT VARIABLES---

            // Counts the auctions actually simulated and is the divisor for the averages and
            // percentages of this level.
            int i = 0;

            int numberOfEstimatedItem = 0;

            int totalNumberOfBids = 0;
            int lowNumberOfBidsOccurrencies = 0;
            // int.MaxValue is a sentinel, so the first auction always replaces it; it is printed
            // unchanged only if no auction ran.
            int minimumNumberOfBids = int.MaxValue;
            string minimumNumberOfBidsFullString = "";
            int maximumNumberOfBids = 0;
            string maximumNumberOfBidsFullString = "";

            // Totals are long because they add up numberOfIterations prices, which could pass the
            // int range for large runs.
            long totalPricePaid = 0;
            int minimumPricePaid = int.MaxValue;
            int maximumPricePaid = 0;

            #region ---commons---

            int commonItemCount = 0;
            long totalCommonPrice = 0;

            int uncommonItemCount = 0;
            long totalUncommonPrice = 0;

            int rareItemCount = 0;
            long totalRarePrice = 0;

            int epicItemCount = 0;
            long totalEpicPrice = 0;

            int legendaryItemCount = 0;
            long totalLegendaryPrice = 0;

            int mythicItemCount = 0;
            long totalMythicPrice = 0;

            #endregion ---commons---

            int junkItemCount = 0;
            int veryCheapItemCount = 0;
            int cheapItemCount = 0;
            int priceyItemCount = 0;
            int expensiveItemCount = 0;
            int veryExpensiveItemCount = 0;
            int porcoddueExpensiveItemCount = 0;

            // The sum of FinalPrice over all auctions, used against totalPricePaid to get the
            // overall ratio of paid price to final price.
            long totalFinalPrice = 0;
            long totalActualPriceBelowThreshold = 0;
            long totalFinalPriceBelowThreshold = 0;
            // The extremes are kept both as numbers and as full description strings, so the log
            // can show the bids that produced them.
            int minimumPercentagePerItem = int.MaxValue;
            int maximumPercentagePerItem = 0;
            string minimumPercentagePerItemFullString = "";
            string maximumPercentagePerItemFullString = "";
            int percentagePricePerItemBelowLowThresholdOccurrencies = 0;
            int percentagePricePerItemBetweenThresholdsOccurrencies = 0;
            int percentagePricePerItemAboveHighThresholdOccurrencies = 0;

            #endregion ---STAT VARIABLES---

            while (i < numberOfIterations)
            {
                i++;

                #region NEW AUCTION ITEM/NPC

                // A null item or NPC throws a UnityException and aborts the whole test, including
                // every level not yet processed.
                Item newAuctionItem = AuctionCanvasManager.GenerateNewAuctionItem(progressionLevel);

                if (newAuctionItem == null)
                    throw new UnityException("Porcoddue test con un item null!");

                NPC newAuctionNPC = AuctionCanvasManager.GenerateNewAuctionNPC(progressionLevel, newAuctionItem);

                if (newAuctionNPC == null)
                    throw new UnityException("Porcoddue test con newAuctionNPC null!");

                #endregion NEW AUCTION ITEM/NPC

                #region USER ESTIMATE

                // Only a non-zero estimate counts as an estimated item, so the reported share is
                // the fraction of auctions in which an estimate came back at this competence.
                int estimatePrice = PCManager.Instance.EstimatePriceForItem(newAuctionItem, competence, true);

                if (estimatePrice != 0)
                    numberOfEstimatedItem++;

                #endregion USER ESTIMATE

                #region USER BID

                // The NPC's maximum bid comes from the NPC's FinalPrice, while the ladder starts
                // from the FinalPrice of the item the NPC holds.
                int npcMaxBid = AuctionPageManager.GetNpcMaxBid(newAuctionNPC.FinalPrice);
                int startingBid = AuctionPageManager.GetStartingBid(newAuctionNPC.Item.FinalPrice);
                int nextBid = startingBid;
                // The starting bid counts as the first bid. If the starting bid already exceeds
                // the maximum, the loop never runs, and the result is one bid at the starting
                // price.
                int numberOfBid = 1;
                // Climbs the ladder until the bid first exceeds npcMaxBid. If GetNextBid added 50,
                // then start 100 and max 250 would go 150, 200, 250, 300, ending with nextBid 300
                // after 5 bids.
                while (nextBid <= npcMaxBid)
                {
                    numberOfBid++;
                    nextBid = AuctionPageManager.GetNextBid(nextBid);
                }

                // Takes the extra step described for CONSIDER_MAX_BID; in the example above it
                // gives 6 bids and the next ladder value after 300.
                if (!CONSIDER_MAX_BID)
                {
                    numberOfBid++;
                    nextBid = AuctionPageManager.GetNextBid(nextBid);
                }

                // The price paid is the last bid reached, always above npcMaxBid once the loop has
                // finished.
                int pricePaid = nextBid;



                totalNumberOfBids += numberOfBid;
                // A strict comparison keeps the first auction that reached a given extreme; later
                // ties do not replace its description.
                if (numberOfBid < minimumNumberOfBids)
                {
                    minimumNumberOfBids = numberOfBid;
                    minimumNumberOfBidsFullString = "lowestNumberOfBids " + numberOfBid +
                                                    " - startingBid " + startingBid +
                                                    " - maxBid " + npcMaxBid +
                                                    " - pricePaid " + pricePaid +
                                                    " - finalPrice " + newAuctionItem.FinalPrice + "\n";
                }
                if (numberOfBid > maximumNumberOfBids)
                {
                    maximumNumberOfBids = numberOfBid;
                    maximumNumberOfBidsFullString = "highestNumberOfBids " + numberOfBid +
                                                    " - startingBid " + startingBid +
                                                    " - maxBid " + npcMaxBid +
                                                    " - pricePaid " + pricePaid +
                                                    " - finalPrice " + newAuctionItem.FinalPrice + "\n";
                }
                if (numberOfBid <= LOW_NUMBER_OF_BID_THRESHOLD)
                    lowNumberOfBidsOccurrencies++;

                // Each auction falls into exactly one rarity bucket. A rarity outside the six
                // listed throws, which ends the whole test.
                switch (newAuctionItem.FinalRarity)
                {
                    case Rarity.COMMON:
                        commonItemCount++;
                        totalCommonPrice += pricePaid;
                        break;
                    case Rarity.UNCOMMON:
                        uncommonItemCount++;
                        totalUncommonPrice += pricePaid;
                        break;
                    case Rarity.RARE:
                        rareItemCount++;
                        totalRarePrice += pricePaid;
                        break;
                    case Rarity.EPIC:
                        epicItemCount++;
                        totalEpicPrice += pricePaid;
                        break;
                    case Rarity.LEGENDARY:
                        legendaryItemCount++;
                        totalLegendaryPrice += pricePaid;
                        break;
                    case Rarity.MYTHIC:
                        mythicItemCount++;
                        totalMythicPrice += pricePaid;
                        break;
                    default:
                        throw new UnityException("Don't know what to do with rarity " + newAuctionItem.FinalRarity);
                }

                totalPricePaid += pricePaid;
                totalFinalPrice += newAuctionItem.FinalPrice;

                // The tiers are checked in this order, and the first threshold the price does not
                // exceed decides the bucket. Prices above the last threshold land in
                // porcoddueExpensiveItemCount.
                if (pricePaid <= MassiveItemTest.JUNK_ITEM_THRESHOLD)
                    junkItemCount++;
                else if (pricePaid <= MassiveItemTest.VERY_CHEAP_ITEM_THRESHOLD)
                    veryCheapItemCount++;
                else if (pricePaid <= MassiveItemTest.CHEAP_ITEM_THRESHOLD)
                    cheapItemCount++;
                else if (pricePaid <= MassiveItemTest.PRICEY_ITEM_THRESHOLD)
                    priceyItemCount++;
                else if (pricePaid <= MassiveItemTest.EXPENSIVE_ITEM_THRESHOLD)
                    expensiveItemCount++;
                else if (pricePaid <= MassiveItemTest.VERY_EXPENSIVE_ITEM_THRESHOLD)
                    veryExpensiveItemCount++;
                else
                    porcoddueExpensiveItemCount++;

                if (pricePaid < minimumPricePaid)
                    minimumPricePaid = pricePaid;
                if (pricePaid > maximumPricePaid)
                    maximumPricePaid = pricePaid;

                // The paid price as a percentage of FinalPrice, rounded up: paying 300 for an item
                // of FinalPrice 280 gives 107.14, so 108, which falls between thresholds 90 and
                // 110.
                int percentagePerItem = Mathf.CeilToInt((pricePaid * 100f) / newAuctionItem.FinalPrice);
                if (percentagePerItem < minimumPercentagePerItem)
                {
                    minimumPercentagePerItem = percentagePerItem;
                    minimumPercentagePerItemFullString = "minimumPercentagePerItem " + percentagePerItem
                                                        + " - numberOfBids " + numberOfBid
                                                        + " - startingBid " + startingBid
                                                        + " - maxBid " + npcMaxBid
                                                        + " - pricePaid " + pricePaid
                                                        + " - finalPrice " + newAuctionItem.FinalPrice + "\n";
                }
                if (percentagePerItem > maximumPercentagePerItem)
                {
                    maximumPercentagePerItem = percentagePerItem;
                    maximumPercentagePerItemFullString = "maximumPercentagePerItem " + percentagePerItem
                                                        + " - numberOfBids " + numberOfBid
                                                        + " - startingBid " + startingBid
                                                        + " - maxBid " + npcMaxBid
                                                        + " - pricePaid " + pricePaid
                                                        + " - finalPrice " + newAuctionItem.FinalPrice + "\n";
                }

                // The low test comes first, so if the low threshold were set at or above the high
                // one, a value meeting both would count as low.
                if (percentagePerItem <= PERCENTAGE_PRICE_PER_ITEM_LOW_THRESHOLD)
                {
                    percentagePricePerItemBelowLowThresholdOccurrencies++;
                    totalActualPriceBelowThreshold += pricePaid;
                    totalFinalPriceBelowThreshold += newAuctionItem.FinalPrice;
                }
                else if (percentagePerItem >= PERCENTAGE_PRICE_PER_ITEM_HIGH_THRESHOLD)
                    percentagePricePerItemAboveHighThresholdOccurrencies++;
                else
                    percentagePricePerItemBetweenThresholdsOccurrencies++;
                #endregion USER BID
            }

            #region ---RESULTS DATA---

            // From here on, the accumulated figures for one level are formatted into a labelled
            // report and logged.
            string results = "Generated " + i + " auctions for progressionLevel " + progressionLevel.ToString() + " (" + (int)progressionLevel + ")" +
                                                                                    ", competence " + competence + ", low threshold " + PERCENTAGE_PRICE_PER_ITEM_LOW_THRESHOLD +
                                                                                    ", high threshold " + PERCENTAGE_PRICE_PER_ITEM_HIGH_THRESHOLD + " and considerMaxBid " + CONSIDER_MAX_BID.ToString() + "!\n\n";

            results += "numberOfEstimatedItem " + numberOfEstimatedItem + " - ( " + TestUtils.GetPercentage(numberOfEstimatedItem, i) + " )\n";

            // The average bid count is rounded to the nearest integer before printing.
            results += "averageNumberOfBids " + Mathf.RoundToInt(TestUtils.GetAverage(totalNumberOfBids, i, false)) + "\n";
            results += minimumNumberOfBidsFullString;
            results += maximumNumberOfBidsFullString;
            results += "lowNumberOfBidsOccurrencies " + lowNumberOfBidsOccurrencies + " - ( " + TestUtils.GetPercentage(lowNumberOfBidsOccurrencies, i) + " )\n\n";

            results += "minimumPricePaid " + minimumPricePaid + "\n";
            results += "maximumPricePaid " + maximumPricePaid + "\n";
            results += "averagePricePaid " + Mathf.RoundToInt(TestUtils.GetAverage(totalPricePaid, i, false)) + "\n";
            results += minimumPercentagePerItemFullString;
            results += maximumPercentagePerItemFullString;
            // This is the ratio of total paid to total FinalPrice, a price-weighted figure, not
            // the mean of the per-auction percentages.
            results += "averagePercentagePricePerItem " + TestUtils.GetPercentage(totalPricePaid, totalFinalPrice) + "\n";
            // Computed the same way, but only over the auctions that fell at or below the low
            // threshold.
            results += "averagePercentagePricePerItemBelowThreshold " + TestUtils.GetPercentage(totalActualPriceBelowThreshold, totalFinalPriceBelowThreshold) + "\n";
            results += "percentagePricePerItemBelowLowThresholdOccurrencies " + percentagePricePerItemBelowLowThresholdOccurrencies + " ( " + TestUtils.GetPercentage(percentagePricePerItemBelowLowThresholdOccurrencies, i) + " )\n";
            results += "percentagePricePerItemBetweenThresholdsOccurrencies " + percentagePricePerItemBetweenThresholdsOccurrencies + " ( " + TestUtils.GetPercentage(percentagePricePerItemBetweenThresholdsOccurrencies, i) + " )\n";
            results += "percentagePricePerItemAboveHighThresholdOccurrencies " + percentagePricePerItemAboveHighThresholdOccurrencies + " ( " + TestUtils.GetPercentage(percentagePricePerItemAboveHighThresholdOccurrencies, i) + " )\n\n";

            results += "commonItemCount " + commonItemCount + " - ( " + TestUtils.GetPercentage(commonItemCount, i) + " ) - averageCommonPrice " + TestUtils.GetAverageString(totalCommonPrice, commonItemCount) + "\n";
            results += "uncommonItemCount " + uncommonItemCount + " - ( " + TestUtils.GetPercentage(uncommonItemCount, i) + " ) - averageUncommonPrice " + TestUtils.GetAverageString(totalUncommonPrice, uncommonItemCount) + "\n";
            results += "rareItemCount " + rareItemCount + " - ( " + TestUtils.GetPercentage(rareItemCount, i) + " ) - averageRarePrice " + TestUtils.GetAverageString(totalRarePrice, rareItemCount) + "\n";
            // After the loop i equals numberOfIterations whenever that is positive, so dividing by
            // either gives the same percentage.
            results += "epicItemCount " + epicItemCount + " - ( " + TestUtils.GetPercentage(epicItemCount, numberOfIterations) + " ) - averageEpicPrice " + TestUtils.GetAverageString(totalEpicPrice, epicItemCount) + "\n";
            results += "legendaryItemCount " + legendaryItemCount + " - ( " + TestUtils.GetPercentage(legendaryItemCount, i) + " ) - averageLegendaryPrice " + TestUtils.GetAverageString(totalLegendaryPrice, legendaryItemCount) + "\n";
            results += "mythicItemCount " + mythicItemCount + " - ( " + TestUtils.GetPercentage(mythicItemCount, i) + " ) - averageMythicPrice " + TestUtils.GetAverageString(totalMythicPrice, mythicItemCount) + "\n\n";

            results += "junkItemCount " + junkItemCount + " - ( " + TestUtils.GetPercentage(junkItemCount, i) + " )\n";
            results += "veryCheapItemCount " + veryCheapItemCount + " - ( " + TestUtils.GetPercentage(veryCheapItemCount, i) + " )\n";
            results += "cheapItemCount " + cheapItemCount + " - ( " + TestUtils.GetPercentage(cheapItemCount, i) + " )\n";
            results += "priceyItemCount " + priceyItemCount + " - ( " + TestUtils.GetPercentage(priceyItemCount, i) + " )\n";
            results += "expensiveItemCount " + expensiveItemCount + " - ( " + TestUtils.GetPercentage(expensiveItemCount, i) + " )\n";
            results += "veryExpensiveItemCount " + veryExpensiveItemCount + " - ( " + TestUtils.GetPercentage(veryExpensiveItemCount, i) + " )\n";
            results += "porcoddueExpensiveItemCount " + porcoddueExpensiveItemCount + " - ( " + TestUtils.GetPercentage(porcoddueExpensiveItemCount, i) + " )\n\n";

            Debug.Log(results);

            // The same figures without labels, one per line, in a fixed order. Anyone reading the
            // output by position depends on this order and on the number of lines.
            string readableLogString = "";

            readableLogString +=
                TestUtils.GetPercentage(numberOfEstimatedItem, i) + "\n" +
                Mathf.RoundToInt(TestUtils.GetAverage(totalNumberOfBids, i, false)) + "\n" +
                TestUtils.GetPercentage(lowNumberOfBidsOccurrencies, i) + "\n" +
                minimumPricePaid + "\n" +
                maximumPricePaid + "\n" +
                Mathf.RoundToInt(TestUtils.GetAverage(totalPricePaid, i, false)) + "\n" +
                TestUtils.GetPercentage(totalPricePaid, totalFinalPrice) + "\n" +
                TestUtils.GetPercentage(totalActualPriceBelowThreshold, totalFinalPriceBelowThreshold) + "\n" +
                TestUtils.GetPercentage(percentagePricePerItemBelowLowThresholdOccurrencies, i) + "\n" +
                TestUtils.GetPercentage(percentagePricePerItemBetweenThresholdsOccurrencies, i) + "\n" +
                TestUtils.GetPercentage(percentagePricePerItemAboveHighThresholdOccurrencies, i) + "\n" +
                commonItemCount + "\n" + TestUtils.GetPercentage(commonItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(totalCommonPrice, commonItemCount) + "\n" +
                uncommonItemCount + "\n" + TestUtils.GetPercentage(uncommonItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(totalUncommonPrice, uncommonItemCount) + "\n" +
                rareItemCount + "\n" + TestUtils.GetPercentage(rareItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(totalRarePrice, rareItemCount) + "\n" +
                epicItemCount + "\n" + TestUtils.GetPercentage(epicItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(totalEpicPrice, epicItemCount) + "\n" +
                legendaryItemCount + "\n" + TestUtils.GetPercentage(legendaryItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(totalLegendaryPrice, legendaryItemCount) + "\n" +
                mythicItemCount + "\n" + TestUtils.GetPercentage(mythicItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(totalMythicPrice, mythicItemCount) + "\n" +
                junkItemCount + "\n" + TestUtils.GetPercentage(junkItemCount, numberOfIterations) + "\n" +
                veryCheapItemCount + "\n" + TestUtils.GetPercentage(veryCheapItemCount, numberOfIterations) + "\n" +
                cheapItemCount + "\n" + TestUtils.GetPercentage(cheapItemCount, numberOfIterations) + "\n" +
                priceyItemCount + "\n" + TestUtils.GetPercentage(priceyItemCount, numberOfIterations) + "\n" +
                expensiveItemCount + "\n" + TestUtils.GetPercentage(expensiveItemCount, numberOfIterations) + "\n" +
                veryExpensiveItemCount + "\n" + TestUtils.GetPercentage(veryExpensiveItemCount, numberOfIterations) + "\n" +
                porcoddueExpensiveItemCount + "\n" + TestUtils.GetPercentage(porcoddueExpensiveItemCount, numberOfIterations) + "\n";

            Debug.Log(readableLogString);

            #endregion ---RESULTS DATA---

            // Competence rises only after a processed level, so the Nth level above RECEPTIONIST
            // runs with STARTING_COMPETENCE plus N minus 1.
            competence++;
        }

        // Elapsed milliseconds for all levels, measured from the TickCount taken before the loop.
        Debug.Log("Total time in ms: " + (Environment.TickCount - startTime));
    }
}
