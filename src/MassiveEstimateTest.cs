/*
 * Repeatedly estimates the price of one hand-built item and logs how often each estimated price
 * came up. Start builds the item and times the run. EstimateItem tallies each value returned by
 * PCManager.EstimatePriceForItemByExpert into a map from price to count. LogResults prints that
 * map sorted by count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MassiveEstimateTest : MonoBehaviour
{
    public bool go = false;
    public int numberOfIterations = 1000;
    public int finalPrice = 1500;

    void Start()
    {
        // Nothing runs unless go is ticked, so the component does nothing while it sits unticked
        // in a scene.
        if (!go)
        {
            return;
        }
        
        int initialTime = Environment.TickCount;
   
        Item item = new Item();
        item.BaseItem = new BaseItem();
        item.Authentic = true;
        item.FinalPrice = finalPrice;
        EstimateItem(item);
        
        Debug.Log("Total time in ms: " + (Environment.TickCount - initialTime));
    }

    private void EstimateItem(Item item)
    {        
        int it = 0;
        // Keys are estimated prices and values are how many calls returned them, so the counts sum
        // to numberOfIterations whenever it is positive.
        Dictionary<int, int> estimatesOccurrencies = new Dictionary<int, int>();
        for (;it < numberOfIterations; it++ )
        {
            int estimatedPrice = PCManager.EstimatePriceForItemByExpert(item);
            if (estimatesOccurrencies.ContainsKey(estimatedPrice))
            {
                estimatesOccurrencies[estimatedPrice] = estimatesOccurrencies[estimatedPrice] + 1;
            }
            else
            {
                estimatesOccurrencies[estimatedPrice] = 1;
            }
        }
        
        LogResults(item, estimatesOccurrencies);
    }

    private void LogResults(Item item, Dictionary<int, int> estimatesOccurrencies)
    {
        // Entries with equal counts keep the dictionary's enumeration order, which Dictionary does
        // not define.
        var sortedDict = from entry in estimatesOccurrencies orderby entry.Value descending select entry;
        string toLog = "Generated " + numberOfIterations + " estimates for item price " + item.FinalPrice + "!\n\n";
        foreach (var entry in sortedDict)
        {
            toLog += "Estimate " + entry.Key + " occurred " + entry.Value + " times (" + TestUtils.GetPercentage(entry.Value, numberOfIterations) + ")\n"; 
        }
        
        Debug.Log(toLog);
    }
}
