/*
 * Measures customer queue lengths. When go is set, Start builds an inventory with the configured
 * number of items of each rarity. It then samples NPCGeneratorService's queue length
 * numberOfIterations times with the luck and direct-event modifiers. Finally it logs the rounded
 * average, every sample and the elapsed milliseconds. All of this runs inside one Start call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MassiveNPCQueueTest : MonoBehaviour
{
    /// <summary>
    /// Unless ticked, Start returns at once and the component does nothing.
    /// </summary>
    public bool go = false;

    public int numberOfIterations = 1000;
    public int maxQueueSize = 4;
    public int numberOfRareItemsInInventory = 1;
    public int numberOfEpicItemsInInventory = 0;
    public int numberOfLegendaryItemsInInventory = 0;
    public int numberOfMythicItemsInInventory = 0;
    public int luckPoints = 0;
    public float directEventQueueModifier = 1f;

    void Start()
    {
        if (!go)
        {
            return;
        }
        // TickCount is in milliseconds, so subtracting it later gives the run time.
        int time = System.Environment.TickCount;
        int numberOfDaysGenerated = 0;
        long totalSumOfCustomersOccurrencies = 0;

        // Each item gets only FinalRarity set; every other field keeps its default.
        List<InventoryItem> inventoryItemList = new List<InventoryItem>();
        for (int i = 0; i < numberOfRareItemsInInventory; i++)
        {
            InventoryItem item = new InventoryItem();
            item.Item = new Item();
            item.Item.FinalRarity = Rarity.RARE;
            inventoryItemList.Add(item);
        }
        for (int i = 0; i < numberOfEpicItemsInInventory; i++)
        {
            InventoryItem item = new InventoryItem();
            item.Item = new Item();
            item.Item.FinalRarity = Rarity.EPIC;
            inventoryItemList.Add(item);
        }
        for (int i = 0; i < numberOfLegendaryItemsInInventory; i++)
        {
            InventoryItem item = new InventoryItem();
            item.Item = new Item();
            item.Item.FinalRarity = Rarity.LEGENDARY;
            inventoryItemList.Add(item);
        }
        for (int i = 0; i < numberOfMythicItemsInInventory; i++)
        {
            InventoryItem item = new InventoryItem();
            item.Item = new Item();
            item.Item.FinalRarity = Rarity.MYTHIC;
            inventoryItemList.Add(item);
        }

        // Multiplier = CUSTOMER_BONUS_LUCK_MODIFIER × luckPoints, so 0 luck points give 0.
        float luckModifierMultiplier = GetCustomerBonusByLuck();
        Debug.Log("Luck modifier = " + luckModifierMultiplier);

        // Grows by one value and a trailing comma per sample, e.g. "Queue lenght: 3,2,4,".
        string queueDetailList = "Queue lenght: ";
        for (int i = 1; i <= numberOfIterations; i++)
        {
            int numberOfCustomersOccurrency = NPCGeneratorService.GenerateCustomersQueueLength(maxQueueSize, inventoryItemList, luckModifierMultiplier, directEventQueueModifier);
            totalSumOfCustomersOccurrencies += numberOfCustomersOccurrency;
            numberOfDaysGenerated++;
            queueDetailList += numberOfCustomersOccurrency + ",";
        }
        // The average is rounded to a whole number, e.g. 2600 customers over 1000 days gives 2.6,
        // shown as 3.
        Debug.Log("Generated " + numberOfIterations + " days with average " + TestUtils.GetAverageString(totalSumOfCustomersOccurrencies, numberOfDaysGenerated) + " customers per day!\n" + queueDetailList + "\n\n");
        Debug.Log("Total time in ms: " + (System.Environment.TickCount - time));
    }

    private float GetCustomerBonusByLuck()
    {
        return PCManager.CUSTOMER_BONUS_LUCK_MODIFIER * luckPoints;
    }
}
