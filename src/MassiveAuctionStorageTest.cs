/*
 * Simulates storage auctions in bulk at scene start, when go is set, and prints pricing statistics
 * for each player level above BEGINNER. Each iteration builds one auction lot through the game's
 * generators. It replays bidding from the starting bid until a bid exceeds the NPCs' maximum bid,
 * and takes that bid as the price paid. The price is then aggregated by the rarity of each item in
 * the lot, by price band, and by its ratio to the lot's summed item final prices. After
 * numberOfIterations auctions for a level, a labelled report and a label-free value list are
 * logged, then the total elapsed milliseconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MassiveAuctionStorageTest : MonoBehaviour
{
    public bool go;
    /// <summary>
    /// Number of auctions simulated per level; it is also the divisor for several percentages in
    /// the report.
    /// </summary>
    public int numberOfIterations = 1000;
    /// <summary>
    /// Inclusive bounds, in percent of the lot's final price, that split auctions into three
    /// buckets below: at or under the low value, at or over the high value, or in between.
    /// </summary>
    public int PERCENTAGE_PRICE_PER_ITEM_LOW_THRESHOLD = 90;
    public int PERCENTAGE_PRICE_PER_ITEM_HIGH_THRESHOLD = 110;
    /// <summary>
    /// When false, the simulated winner bids one step past the first bid above the max bid, so the
    /// price and the bid count each rise by one step.
    /// </summary>
    public bool CONSIDER_MAX_BID = true;
    /// <summary>
    /// Auctions with this many bids or fewer, counting the starting bid, are counted as low-bid
    /// auctions.
    /// </summary>
    public int LOW_NUMBER_OF_BID_THRESHOLD = 3;

    void Start()
    {
        if (!go) return;

        int startTime = Environment.TickCount;

        foreach (PCLevel level in Enum.GetValues(typeof(PCLevel)))
        {
            // Levels up to and including BEGINNER are skipped entirely.
            if (level <= PCLevel.BEGINNER)
            {
                continue;
            }

            #region Auction cycle variables initialization
            // Number of auctions generated so far for this level. After the loop it equals
            // numberOfIterations when that is positive, and it is the divisor for the averages and
            // most percentages.
            int i = 0;
            int numberOfBids = 0;
            // Extremes start at int.MaxValue or 0 so that the first auction replaces them. The
            // matching strings describe the first auction to reach each extreme, since ties use
            // strict comparisons and do not replace it.
            int lowestNumberOfBids = int.MaxValue;
            string lowestNumberOfBidsString = "";
            int highestNumberOfBids = 0;
            string highestNumberOfBidsString = "";
            int lowNumberOfBidsOccurrencies = 0;

            // Price sums use long so that adding one int price per auction, or per item, over many
            // iterations has room to grow.
            int commonItemCount = 0;      long commonPriceAggregate = 0L;
            int uncommonItemCount = 0;    long uncommonPriceAggregate = 0L;
            int rareItemCount = 0;        long rarePriceAggregate = 0L;
            int epicItemCount = 0;        long epicPriceAggregate = 0L;
            int legendaryItemCount = 0;   long legendaryPriceAggregate = 0L;
            int mythicItemCount = 0;      long mythicPriceAggregate = 0L;
            // Price-band counters, each incremented once per auction according to the price paid
            // for the whole lot.
            int junkItemCount = 0;        
            int veryCheapItemCount = 0;    
            int cheapItemCount = 0;       
            int priceyItemCount = 0;     
            int expensiveItemCount = 0;   
            int veryExpensiveItemCount = 0;
            int porcoddueExpensiveItemCount = 0;

            long pricePaidAggregate = 0L;
            long finalPriceAggregate = 0L;
            int lowestPricePaid = int.MaxValue;
            int highestPricePaid = 0;

            int minimumPercentagePerItem = int.MaxValue;
            string minimumPercentagePerItemString = "";
            int maximumPercentagePerItem = 0;
            string maximumPercentagePerItemString = "";
            int percentagePricePerItemBelowLowThresholdOccurrencies = 0;
            int percentagePricePerItemBetweenThresholdsOccurrencies = 0;
            int percentagePricePerItemAboveHighThresholdOccurrencies = 0;
            long pricePaidAggregateBelowPercentageThresholdPerItem = 0L;
            long finalPriceAggregateBelowPercentageThresholdPerItem = 0L;
            int percentagePricePerItemBelowThresholdOccurrencies = 0;
            #endregion

            while (i < numberOfIterations)
            {
                i++;

                // One lot: a list of NPCs, each carrying an item, sized for the storage auction
                // type and generated for this level.
                List<NPC> itemsToBeAuctioned = AuctionBuyStorageMainPageManager.GenerateAuctionStorageNpcWithItems(ArticleGeneratorService.GenerateItemsNumberByAuctionType(AuctionType.TO_BUY_STORAGE), level);
                int finalPriceCandidate = 0;
                int maxBidCandidate = 0;
                foreach (NPC npc in itemsToBeAuctioned)
                {
                    // finalPriceCandidate sums the items' final prices and drives the starting bid
                    // and the percentage below; maxBidCandidate sums the NPCs' own final prices
                    // and drives the max bid.
                    finalPriceCandidate += npc.Item.FinalPrice;
                    maxBidCandidate += npc.FinalPrice;
                }
                int maxBid = AuctionPageManager.GetNpcMaxBid(maxBidCandidate);

                int startingBid = AuctionPageManager.GetStartingBid(finalPriceCandidate);
                // The starting bid counts as the first bid, and each step adds one bid while the
                // current bid is still within maxBid, so the loop stops at the first bid above it.
                // Suppose startingBid is 100, maxBid is 250 and GetNextBid adds 50: the bids go
                // 150, 200, 250, 300, giving 5 bids and a price of 300. If startingBid already
                // exceeds maxBid, the count stays 1 and the price is the starting bid.
                int numberOfBidsForSingleAuction = 1;
                int currentBid = startingBid;
                while (currentBid <= maxBid)
                {
                    numberOfBidsForSingleAuction++;
                    currentBid = AuctionPageManager.GetNextBid(currentBid);
                }

                if (!CONSIDER_MAX_BID)
                {
                    numberOfBidsForSingleAuction++;
                    currentBid = AuctionPageManager.GetNextBid(currentBid);
                }

                // The price paid is the last bid reached, which by the loop above is above maxBid.
                int pricePaid = currentBid;

                numberOfBids += numberOfBidsForSingleAuction;

                if (numberOfBidsForSingleAuction < lowestNumberOfBids)
                {
                    lowestNumberOfBids = numberOfBidsForSingleAuction;
                    lowestNumberOfBidsString = "lowestNumberOfBids " + numberOfBidsForSingleAuction + " - startingBid " + startingBid +
                    " - maxBid " + maxBid + " - pricePaid " + pricePaid + " - finalPrice " + finalPriceCandidate + "\n";
                }
                if (numberOfBidsForSingleAuction > highestNumberOfBids)
                {
                    highestNumberOfBids = numberOfBidsForSingleAuction;
                    highestNumberOfBidsString = "highestNumberOfBids " + numberOfBidsForSingleAuction + " - startingBid " + startingBid +
                    " - maxBid " + maxBid + " - pricePaid " + pricePaid + " - finalPrice " + finalPriceCandidate + "\n";
                }

                // Uses <=, so an auction with exactly LOW_NUMBER_OF_BID_THRESHOLD bids counts as
                // low.
                if (numberOfBidsForSingleAuction <= LOW_NUMBER_OF_BID_THRESHOLD)
                {
                    lowNumberOfBidsOccurrencies++;
                }

                // Every item in the lot adds the whole lot's price to its rarity sum, not a share
                // of it. A rarity's average price is therefore the mean lot price, weighted by how
                // many items of that rarity each lot holds. A rarity outside these six throws and
                // ends Start for all remaining levels.
                foreach (NPC npc in itemsToBeAuctioned)
                {
                    switch (npc.Item.FinalRarity)
                    {
                        case Rarity.COMMON: commonItemCount++; commonPriceAggregate += pricePaid; break;
                        case Rarity.UNCOMMON: uncommonItemCount++; uncommonPriceAggregate += pricePaid; break;
                        case Rarity.RARE: rareItemCount++; rarePriceAggregate += pricePaid; break;
                        case Rarity.EPIC: epicItemCount++; epicPriceAggregate += pricePaid; break;
                        case Rarity.LEGENDARY: legendaryItemCount++; legendaryPriceAggregate += pricePaid; break;
                        case Rarity.MYTHIC: mythicItemCount++; mythicPriceAggregate += pricePaid; break;
                        default: throw new UnityException("Don't know what to do with rarity " + npc.Item.FinalRarity);
                    }
                }

                #region Price percentage per item calculations
                pricePaidAggregate += pricePaid;
                finalPriceAggregate += finalPriceCandidate;

                // Bands are tested in the order written, and the first threshold the price does
                // not exceed wins; a price above all of them lands in the last counter.
                if (pricePaid <= MassiveItemTest.JUNK_ITEM_THRESHOLD)
                {
                    junkItemCount++;
                }
                else if (pricePaid <= MassiveItemTest.VERY_CHEAP_ITEM_THRESHOLD)
                {
                    veryCheapItemCount++;
                }
                else if (pricePaid <= MassiveItemTest.CHEAP_ITEM_THRESHOLD)
                {
                    cheapItemCount++;
                }
                else if (pricePaid <= MassiveItemTest.PRICEY_ITEM_THRESHOLD)
                {
                    priceyItemCount++;
                }
                else if (pricePaid <= MassiveItemTest.EXPENSIVE_ITEM_THRESHOLD)
                {
                    expensiveItemCount++;
                }
                else if (pricePaid <= MassiveItemTest.VERY_EXPENSIVE_ITEM_THRESHOLD)
                {
                    veryExpensiveItemCount++;
                }
                else
                {
                    porcoddueExpensiveItemCount++;
                }

                if (pricePaid < lowestPricePaid)
                {
                    lowestPricePaid = pricePaid;
                }
                if (pricePaid > highestPricePaid)
                {
                    highestPricePaid = pricePaid;
                }

                // Price paid as a percent of the lot's summed item final prices, rounded up. For
                // example, pricePaid 300 over finalPrice 280 gives 107.14, so 108, which falls
                // between the default thresholds of 90 and 110.
                int percentagePricePerItem = Mathf.CeilToInt(pricePaid * 100f / finalPriceCandidate);
                if (percentagePricePerItem < minimumPercentagePerItem)
                {
                    minimumPercentagePerItem = percentagePricePerItem;
                    minimumPercentagePerItemString = "minimumPercentagePerItem " + percentagePricePerItem + " - numberOfBids " + numberOfBidsForSingleAuction + " - startingBid " + startingBid +
                     " - maxBid " + maxBid + " - pricePaid " + pricePaid + " - finalPrice " + finalPriceCandidate + "\n";
                }
                if (percentagePricePerItem > maximumPercentagePerItem)
                {
                    maximumPercentagePerItem = percentagePricePerItem;
                    maximumPercentagePerItemString = "maximumPercentagePerItem " + percentagePricePerItem + " - numberOfBids " + numberOfBidsForSingleAuction + " - startingBid " + startingBid +
                                  " - maxBid " + maxBid + " - pricePaid " + pricePaid + " - finalPrice " + finalPriceCandidate + "\n";
                }

                // Only auctions in the low bucket add to the below-threshold sums, which feed the
                // averagePercentagePricePerItemBelowThreshold line of the report.
                if (percentagePricePerItem <= PERCENTAGE_PRICE_PER_ITEM_LOW_THRESHOLD)
                {
                    percentagePricePerItemBelowLowThresholdOccurrencies++;
                    pricePaidAggregateBelowPercentageThresholdPerItem += pricePaid;
                    finalPriceAggregateBelowPercentageThresholdPerItem += finalPriceCandidate;
                    percentagePricePerItemBelowThresholdOccurrencies++;
                }
                else if (percentagePricePerItem >= PERCENTAGE_PRICE_PER_ITEM_HIGH_THRESHOLD)
                {
                    percentagePricePerItemAboveHighThresholdOccurrencies++;
                }
                else
                {
                    percentagePricePerItemBetweenThresholdsOccurrencies++;
                }
                #endregion
            }

            // Labelled report for this level; i here is the number of auctions simulated.
            string logString = "Generated " + i + " storage auctions for progressionLevel " + level + " (" + Convert.ToInt32(level) + "), low threshold " + PERCENTAGE_PRICE_PER_ITEM_LOW_THRESHOLD +
            ", high threshold " + PERCENTAGE_PRICE_PER_ITEM_HIGH_THRESHOLD + " and considerMaxBid " + CONSIDER_MAX_BID + "!\n\n";

            logString += "averageNumberOfBids " + Mathf.RoundToInt(TestUtils.GetAverage(numberOfBids, i)) + "\n";

            logString += lowestNumberOfBidsString;
            logString += highestNumberOfBidsString;

            logString += "lowNumberOfBidsOccurrencies " + lowNumberOfBidsOccurrencies + " - ( " + TestUtils.GetPercentage(lowNumberOfBidsOccurrencies, i) + " )\n\n";

            logString += "minimumPricePaid " + lowestPricePaid + "\n";
            logString += "maximumPricePaid " + highestPricePaid + "\n";
            logString += "averagePricePaid " + Mathf.RoundToInt(TestUtils.GetAverage(pricePaidAggregate, i)) + "\n";

            logString += minimumPercentagePerItemString;
            logString += maximumPercentagePerItemString;
            // A ratio of summed prices to summed final prices, so expensive lots weigh more than
            // they would in a mean of the per-auction percentages.
            logString += "averagePercentagePricePerItem " + TestUtils.GetPercentage(pricePaidAggregate, finalPriceAggregate) + "\n";
            logString += "averagePercentagePricePerItemBelowThreshold " + TestUtils.GetPercentage(pricePaidAggregateBelowPercentageThresholdPerItem, finalPriceAggregateBelowPercentageThresholdPerItem) + "\n";

            logString += "percentagePricePerItemBelowLowThresholdOccurrencies " + percentagePricePerItemBelowLowThresholdOccurrencies + " ( " + TestUtils.GetPercentage(percentagePricePerItemBelowLowThresholdOccurrencies, i) + " )\n";
            logString += "percentagePricePerItemBetweenThresholdsOccurrencies " + percentagePricePerItemBetweenThresholdsOccurrencies + " ( " + TestUtils.GetPercentage(percentagePricePerItemBetweenThresholdsOccurrencies, i) + " )\n";
            logString += "percentagePricePerItemAboveHighThresholdOccurrencies " + percentagePricePerItemAboveHighThresholdOccurrencies + " ( " + TestUtils.GetPercentage(percentagePricePerItemAboveHighThresholdOccurrencies, i) + " )\n\n";

            // Rarity counts are set against the number of auctions, not the number of items, and a
            // lot can hold several items.
            logString += "commonItemCount " + commonItemCount + " - ( " + TestUtils.GetPercentage(commonItemCount, i) + " ) - averageCommonPrice " + TestUtils.GetAverageString(commonPriceAggregate, commonItemCount) + "\n";
            logString += "uncommonItemCount " + uncommonItemCount + " - ( " + TestUtils.GetPercentage(uncommonItemCount, i) + " ) - averageUncommonPrice " + TestUtils.GetAverageString(uncommonPriceAggregate, uncommonItemCount) + "\n";
            logString += "rareItemCount " + rareItemCount + " - ( " + TestUtils.GetPercentage(rareItemCount, i) + " ) - averageRarePrice " + TestUtils.GetAverageString(rarePriceAggregate, rareItemCount) + "\n";
            // This line divides by numberOfIterations where its neighbours use i; the two are
            // equal after the loop whenever numberOfIterations is not negative.
            logString += "epicItemCount " + epicItemCount + " - ( " + TestUtils.GetPercentage(epicItemCount, numberOfIterations) + " ) - averageEpicPrice " + TestUtils.GetAverageString(epicPriceAggregate, epicItemCount) + "\n";
            logString += "legendaryItemCount " + legendaryItemCount + " - ( " + TestUtils.GetPercentage(legendaryItemCount, i) + " ) - averageLegendaryPrice " + TestUtils.GetAverageString(legendaryPriceAggregate, legendaryItemCount) + "\n";
            logString += "mythicItemCount " + mythicItemCount + " - ( " + TestUtils.GetPercentage(mythicItemCount, i) + " ) - averageMythicPrice " + TestUtils.GetAverageString(mythicPriceAggregate, mythicItemCount) + "\n\n";

            logString += "junkItemCount " + junkItemCount + " - ( " + TestUtils.GetPercentage(junkItemCount, i) + " )\n";
            logString += "veryCheapItemCount " + veryCheapItemCount + " - ( " + TestUtils.GetPercentage(veryCheapItemCount, i) + " )\n";
            logString += "cheapItemCount " + cheapItemCount + " - ( " + TestUtils.GetPercentage(cheapItemCount, i) + " )\n";
            logString += "priceyItemCount " + priceyItemCount + " - ( " + TestUtils.GetPercentage(priceyItemCount, i) + " )\n";
            logString += "expensiveItemCount " + expensiveItemCount + " - ( " + TestUtils.GetPercentage(expensiveItemCount, i) + " )\n";
            logString += "veryExpensiveItemCount " + veryExpensiveItemCount + " - ( " + TestUtils.GetPercentage(veryExpensiveItemCount, i) + " )\n";
            logString += "porcoddueExpensiveItemCount " + porcoddueExpensiveItemCount + " - ( " + TestUtils.GetPercentage(porcoddueExpensiveItemCount, i) + " )\n\n";

            Debug.Log(logString);

            // The same statistics without labels or the example-auction strings, one value per
            // line, so anything reading it depends on line order. The rarity and band percentages
            // here divide by numberOfIterations.
            Debug.Log(Mathf.RoundToInt(TestUtils.GetAverage(numberOfBids, i)) + "\n" +
            TestUtils.GetPercentage(lowNumberOfBidsOccurrencies, i) + "\n" +

            lowestPricePaid + "\n" +
            highestPricePaid + "\n" +
            Mathf.RoundToInt(TestUtils.GetAverage(pricePaidAggregate, i)) + "\n" +

            TestUtils.GetPercentage(pricePaidAggregate, finalPriceAggregate) + "\n" +
             TestUtils.GetPercentage(pricePaidAggregateBelowPercentageThresholdPerItem, finalPriceAggregateBelowPercentageThresholdPerItem) + "\n" +

            TestUtils.GetPercentage(percentagePricePerItemBelowLowThresholdOccurrencies, i) + "\n" +
            TestUtils.GetPercentage(percentagePricePerItemBetweenThresholdsOccurrencies, i) + "\n" +
            TestUtils.GetPercentage(percentagePricePerItemAboveHighThresholdOccurrencies, i) + "\n" +

            commonItemCount + "\n" + TestUtils.GetPercentage(commonItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(commonPriceAggregate, commonItemCount) + "\n" +
            uncommonItemCount + "\n" + TestUtils.GetPercentage(uncommonItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(uncommonPriceAggregate, uncommonItemCount) + "\n" +
            rareItemCount + "\n" + TestUtils.GetPercentage(rareItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(rarePriceAggregate, rareItemCount) + "\n" +
            epicItemCount + "\n" + TestUtils.GetPercentage(epicItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(epicPriceAggregate, epicItemCount) + "\n" +
            legendaryItemCount + "\n" + TestUtils.GetPercentage(legendaryItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(legendaryPriceAggregate, legendaryItemCount) + "\n" +
            mythicItemCount + "\n" + TestUtils.GetPercentage(mythicItemCount, numberOfIterations) + "\n" + TestUtils.GetAverageString(mythicPriceAggregate, mythicItemCount) + "\n" +

            junkItemCount + "\n" + TestUtils.GetPercentage(junkItemCount, numberOfIterations) + "\n" +
            veryCheapItemCount + "\n" + TestUtils.GetPercentage(veryCheapItemCount, numberOfIterations) + "\n" +
            cheapItemCount + "\n" + TestUtils.GetPercentage(cheapItemCount, numberOfIterations) + "\n" +
            priceyItemCount + "\n" + TestUtils.GetPercentage(priceyItemCount, numberOfIterations) + "\n" +
            expensiveItemCount + "\n" + TestUtils.GetPercentage(expensiveItemCount, numberOfIterations) + "\n" +
            veryExpensiveItemCount + "\n" + TestUtils.GetPercentage(veryExpensiveItemCount, numberOfIterations) + "\n" +
            porcoddueExpensiveItemCount + "\n" + TestUtils.GetPercentage(porcoddueExpensiveItemCount, numberOfIterations) + "\n");
        }

        // The elapsed time covers all levels together.
        Debug.Log("Total time in ms: " + (Environment.TickCount - startTime));
    }
}
