/*
 * Samples free-gift reward events for every progression level and logs how often each effect
 * occurs, the values won and how those values spread across the price bands defined in
 * MassiveItemTest. For each PCLevel, Start draws numberOfIterations events from
 * ArticleGeneratorService.GenerateFreeGiftEvent. Cash events use their EffectValue, while item and
 * rare-item events draw a fresh item from DirectEventService and use its FinalPrice. Each value
 * goes into one of seven bands through the same ordered threshold chain. All counters are locals
 * reset for each level, and the whole run happens inside a single Start call timed with
 * Environment.TickCount.
 */
using System;
using UnityEngine;

public class MassiveFreeGiftTest : MonoBehaviour
{
    public bool go = false;
    /// <summary>
    /// Events drawn per progression level, so the run makes numberOfIterations times the number of
    /// PCLevel values draws in total.
    /// </summary>
    public int numberOfIterations = 1000;
    
    void Start()
    {
        if (!go)
        {
            return;
        }
        
        // Taken once before all levels, so the time logged at the end covers every level together,
        // including building the log strings.
        int initialTime = Environment.TickCount;

        // Enum.GetValues returns the levels sorted by their underlying values, so the per-level
        // logs appear in that order.
        foreach (PCLevel progressionLevel in Enum.GetValues(typeof(PCLevel)))
        {
            // Every counter below is declared inside the level loop, so no figure carries over
            // from one level into the next.
            int i = 0;
            int winCashEvent = 0;
            int totalCashWon = 0;
            int winItemEvent = 0;
            long totalItemCashWon = 0;
            int winRareItemEvent = 0;
            long totalRareItemCashWon = 0;
            int junkPrizeCount = 0;
            int veryCheapPrizeCount = 0;
            int cheapPrizeCount = 0;
            int priceyPrizeCount = 0;
            int expensivePrizeCount = 0;
            int veryExpensivePrizeCount = 0;
            int porcoddueExpensivePrizeCount = 0;
            
            while (i < numberOfIterations)
            {
                // Only progressionLevel changes between calls; the first and last arguments stay
                // fixed for the whole run.
                RewardEvent freeGift = ArticleGeneratorService.GenerateFreeGiftEvent(0, progressionLevel, true);
                i++;
                // Each event lands in exactly one effect counter and one price band, so the three
                // event counters sum to i and so do the seven band counters.
                switch (freeGift.Effect)
                {
                    case EventEffect.WIN_CASH:
                        winCashEvent++;
                        int wonCash = freeGift.EffectValue;
                        totalCashWon += wonCash;
                        // Bands are checked from cheapest up with inclusive upper bounds: with the
                        // current thresholds 1000 counts as junk, 1001 and 5000 as very cheap,
                        // 5001 as cheap, and anything above 10000000 falls through to
                        // porcoddueExpensivePrizeCount.
                        if (wonCash <= MassiveItemTest.JUNK_ITEM_THRESHOLD)
                        {
                            junkPrizeCount++;
                        } else if (wonCash <= MassiveItemTest.VERY_CHEAP_ITEM_THRESHOLD)
                        {
                            veryCheapPrizeCount++;
                        } else if (wonCash <= MassiveItemTest.CHEAP_ITEM_THRESHOLD)
                        {
                            cheapPrizeCount++;
                        } else if (wonCash <= MassiveItemTest.PRICEY_ITEM_THRESHOLD)
                        {
                            priceyPrizeCount++;
                        } else if (wonCash <= MassiveItemTest.EXPENSIVE_ITEM_THRESHOLD)
                        {
                            expensivePrizeCount++;
                        } else if (wonCash <= MassiveItemTest.VERY_EXPENSIVE_ITEM_THRESHOLD)
                        {
                            veryExpensivePrizeCount++;
                        }
                        else
                        {
                            porcoddueExpensivePrizeCount++;
                        }

                        break;
                    case EventEffect.WIN_ITEM:
                        winItemEvent++;
                        // The prize value is taken from a separately generated item at the same
                        // level, not from freeGift.EffectValue.
                        Item wonItem = DirectEventService.GenerateNewWinItem(progressionLevel);
                        // A null item throws and stops the whole run, including the remaining
                        // levels, so no log is written for this level.
                        if (wonItem == null)
                        {
                            throw new UnityException("Porcoddue test con un item null!");
                        }
                        int wonItemValue = wonItem.FinalPrice;
                        totalItemCashWon += wonItemValue;
                        // Same band chain as the cash branch; editing one branch without the
                        // others would make the band counts mix different rules.
                        if (wonItemValue <= MassiveItemTest.JUNK_ITEM_THRESHOLD)
                        {
                            junkPrizeCount++;
                        } else if (wonItemValue <= MassiveItemTest.VERY_CHEAP_ITEM_THRESHOLD)
                        {
                            veryCheapPrizeCount++;
                        } else if (wonItemValue <= MassiveItemTest.CHEAP_ITEM_THRESHOLD)
                        {
                            cheapPrizeCount++;
                        } else if (wonItemValue <= MassiveItemTest.PRICEY_ITEM_THRESHOLD)
                        {
                            priceyPrizeCount++;
                        } else if (wonItemValue <= MassiveItemTest.EXPENSIVE_ITEM_THRESHOLD)
                        {
                            expensivePrizeCount++;
                        } else if (wonItemValue <= MassiveItemTest.VERY_EXPENSIVE_ITEM_THRESHOLD)
                        {
                            veryExpensivePrizeCount++;
                        }
                        else
                        {
                            porcoddueExpensivePrizeCount++;
                        }
                        break;
                    case EventEffect.WIN_RARE_ITEM:
                        winRareItemEvent++;
                        // Rare-item prizes come from their own generator call and are summed into
                        // totalRareItemCashWon, separate from ordinary items.
                        Item wonRareItem = DirectEventService.GenerateNewWinRareItem(progressionLevel);
                        if (wonRareItem == null)
                        {
                            throw new UnityException("Porcoddue test con un rare item null!");
                        }
                        int wonRareItemValue = wonRareItem.FinalPrice;
                        totalRareItemCashWon += wonRareItemValue;
                        if (wonRareItemValue <= MassiveItemTest.JUNK_ITEM_THRESHOLD)
                        {
                            junkPrizeCount++;
                        } else if (wonRareItemValue <= MassiveItemTest.VERY_CHEAP_ITEM_THRESHOLD)
                        {
                            veryCheapPrizeCount++;
                        } else if (wonRareItemValue <= MassiveItemTest.CHEAP_ITEM_THRESHOLD)
                        {
                            cheapPrizeCount++;
                        } else if (wonRareItemValue <= MassiveItemTest.PRICEY_ITEM_THRESHOLD)
                        {
                            priceyPrizeCount++;
                        } else if (wonRareItemValue <= MassiveItemTest.EXPENSIVE_ITEM_THRESHOLD)
                        {
                            expensivePrizeCount++;
                        } else if (wonRareItemValue <= MassiveItemTest.VERY_EXPENSIVE_ITEM_THRESHOLD)
                        {
                            veryExpensivePrizeCount++;
                        }
                        else
                        {
                            porcoddueExpensivePrizeCount++;
                        }
                        break;
                    default:
                        // Any effect other than the three handled ones aborts the run, so a new
                        // EventEffect value needs its own case here before this test can finish.
                        throw new UnityException("Unknown FreeGift Effect " + freeGift.Effect);
                }
            }

            // After the loop i equals numberOfIterations whenever that is not negative, so
            // percentages passed i or numberOfIterations use the same total.
            string toLog = "Generated " + i + " free gift for progressionLevel " + progressionLevel + " (" + ((int)progressionLevel) + ")!\n\n";
            // The overall figure passes the sum of all three totals, together with i (the count of
            // every event drawn), to TestUtils.GetAverage and rounds the result with
            // Mathf.RoundToInt.
            toLog += "averagePrizeValueWon " + Mathf.RoundToInt(TestUtils.GetAverage(totalCashWon+totalItemCashWon+totalRareItemCashWon, i)) + "\n";
            toLog += "winCashEvent " + winCashEvent + " - ( " + TestUtils.GetPercentage(winCashEvent, i) + " )\n";
            // Per-effect averages are passed that effect's own event count rather than i, so they
            // describe one win of that kind.
            toLog += "averageCashWon " + Mathf.RoundToInt(TestUtils.GetAverage(totalCashWon, winCashEvent)) + "\n";
            toLog += "winItemEvent " + winItemEvent + " - ( " + TestUtils.GetPercentage(winItemEvent, i) + " )\n";
            toLog += "averageItemCashWon " + Mathf.RoundToInt(TestUtils.GetAverage(totalItemCashWon, winItemEvent)) + "\n";
            toLog += "percentageOfWinRareItemEvent " + winRareItemEvent + " - ( " + TestUtils.GetPercentage(winRareItemEvent, i) + " )\n";
            toLog += "averageRareItemCashWon " + Mathf.RoundToInt(TestUtils.GetAverage(totalRareItemCashWon, winRareItemEvent)) + "\n";

            toLog += "junkPrizeCount " + junkPrizeCount + " - ( " + TestUtils.GetPercentage(junkPrizeCount, i) + " )\n";
            toLog += "veryCheapPrizeCount " + veryCheapPrizeCount + " - ( " + TestUtils.GetPercentage(veryCheapPrizeCount, i) + " )\n";
            toLog += "cheapPrizeCount " + cheapPrizeCount + " - ( " + TestUtils.GetPercentage(cheapPrizeCount, i) + " )\n";
            toLog += "priceyPrizeCount " + priceyPrizeCount + " - ( " + TestUtils.GetPercentage(priceyPrizeCount, i) + " )\n";
            toLog += "expensivePrizeCount " + expensivePrizeCount + " - ( " + TestUtils.GetPercentage(expensivePrizeCount, i) + " )\n";
            toLog += "veryExpensivePrizeCount " + veryExpensivePrizeCount + " - ( " + TestUtils.GetPercentage(veryExpensivePrizeCount, i) + " )\n";
            toLog += "porcoddueExpensivePrizeCount " + porcoddueExpensivePrizeCount + " - ( " + TestUtils.GetPercentage(porcoddueExpensivePrizeCount, i) + " )\n\n";
            Debug.Log(toLog);
            // Repeats the same figures without labels, one value per line in a fixed order. A
            // line's position is the only way to tell the values apart, so adding or moving a
            // figure shifts every later line. Band percentages here are passed numberOfIterations,
            // which matches i after the loop.
            Debug.Log(
                TestUtils.GetAverageString(totalCashWon+totalItemCashWon+totalRareItemCashWon, i) + "\n" +
                TestUtils.GetPercentage(winCashEvent, i) + "\n" +
                TestUtils.GetAverageString(totalCashWon, winCashEvent) + "\n" +
                TestUtils.GetPercentage(winItemEvent, i) + "\n" +
                TestUtils.GetAverageString(totalItemCashWon, winItemEvent) + "\n" +
                TestUtils.GetPercentage(winRareItemEvent, i) + "\n" +
                TestUtils.GetAverageString(totalRareItemCashWon, winRareItemEvent) + "\n" +
                junkPrizeCount + "\n" + TestUtils.GetPercentage(junkPrizeCount, numberOfIterations) + "\n" +
                veryCheapPrizeCount + "\n" + TestUtils.GetPercentage(veryCheapPrizeCount, numberOfIterations) + "\n" +
                cheapPrizeCount + "\n" + TestUtils.GetPercentage(cheapPrizeCount, numberOfIterations) + "\n" +
                priceyPrizeCount + "\n" + TestUtils.GetPercentage(priceyPrizeCount, numberOfIterations) + "\n" +
                expensivePrizeCount + "\n" + TestUtils.GetPercentage(expensivePrizeCount, numberOfIterations) + "\n" +
                veryExpensivePrizeCount + "\n" + TestUtils.GetPercentage(veryExpensivePrizeCount, numberOfIterations) + "\n" +
                porcoddueExpensivePrizeCount + "\n" + TestUtils.GetPercentage(porcoddueExpensivePrizeCount, numberOfIterations) + "\n"
                );
        }
        
        // Elapsed time spans all levels and both log calls per level.
        Debug.Log("Total time in ms: " + (Environment.TickCount - initialTime));
    }
}
