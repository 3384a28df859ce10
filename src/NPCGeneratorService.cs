/*
 * Generates employees and shop NPCs with random traits and prices, and picks how many customers
 * queue up. generateNewNPC rolls the NPC's traits first, then takes or creates its item. It then
 * derives an estimated price from the item's FinalPrice, greed and competence, and a final price
 * from that estimate. Competence and greed stay within -3..3, and the three competence lookup
 * tables throw outside that range. The code reads shared state from the ShopManager,
 * DatabaseManager and GameManager singletons. The queue length comes from inventory rarity, luck
 * and an event modifier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NPCGeneratorService
{
    /// <summary>
    /// PC level bounds, inclusive, that pick which employee level (1, 2 or 3) gets weight 3 out of
    /// 5; levels above 9 make GenerateEmployeeLevel throw.
    /// </summary>
    private const int MAXIMUM_PCLEVEL_FOR_HIGH_PROBABILITY_FIRST_LEVEL_EMPLOYEES = 3;
    private const int MAXIMUM_PCLEVEL_FOR_HIGH_PROBABILITY_SECOND_LEVEL_EMPLOYEES = 6;
    private const int MAXIMUM_PCLEVEL_FOR_HIGH_PROBABILITY_THIRD_LEVEL_EMPLOYEES = 9;

    /// <summary>
    /// Extra fraction added to the final price multiplier when the NPC is a collector.
    /// </summary>
    private static float COLLECTOR_MODIFIER = 0.1f;
    /// <summary>
    /// Upper cap on the probability passed to probabilityCheck in generateNPCType, so a BUYER is
    /// rolled with at most this chance even when the whole inventory is sellable.
    /// </summary>
    private static float MAXIMUM_BUYER_PERCENTAGE = 0.9f;
    /// <summary>
    /// Each greed point shifts both estimated price bounds by this fraction of the item price, e.g.
    /// greed 2 shifts them by 0.2.
    /// </summary>
    private static float ESTIMATED_PRICE_GREED_MODIFIER = 0.1f;
    /// <summary>
    /// Inclusive range shared by competence and greed; the deviation and confidence tables cover
    /// exactly -3..3.
    /// </summary>
    private static int MAXIMUM_NPC_SKILL_VALUE = 3;
    private static int MINIMUM_NPC_SKILL_VALUE = -3;
    /// <summary>
    /// Multiplier offsets for final prices: sellers ask 10% below their estimate and buyers offer
    /// 10% above it, before the collector bonus.
    /// </summary>
    private static float SELL_PRICE_MODIFIER = -0.1f;
    private static float BUY_PRICE_MODIFIER = 0.1f;

    public static Employee generateNewEmployee(bool active, PCLevel pcLevel, EmployeeType? forceEmployeeType = null)
    {
        Employee employee = new Employee();
        // Employees always get a generality drawn with the fixed sex M.
        employee.Generality = generateGenerality(Sex.M);
        if (forceEmployeeType == null) { 
            employee.EmployeeType = GetRandomEmployeeType(active);
        } else
        {
            employee.EmployeeType = forceEmployeeType.Value;
        }
        employee.Level = GenerateEmployeeLevel(pcLevel);
        // Cost is read from GetFinalCost only after type and level have been assigned.
        employee.Cost = employee.GetFinalCost();

        return employee;
    }

    private static int GenerateEmployeeLevel(PCLevel pcLevel)
    {
        float[] levelWeightDistribution = null;
        // The weights are relative, so {3,1,1} gives index 0 a 3/5 chance.
        if ((int)pcLevel <= MAXIMUM_PCLEVEL_FOR_HIGH_PROBABILITY_FIRST_LEVEL_EMPLOYEES)
        {
            //probability for level 0: 0.6 (3/5)
            //probability for level 1: 0.2 (1/5)
            //probability for level 2: 0.2 (1/5)
            levelWeightDistribution = new float[] { 3f, 1f, 1f };
        } else if ((int)pcLevel <= MAXIMUM_PCLEVEL_FOR_HIGH_PROBABILITY_SECOND_LEVEL_EMPLOYEES)
        {
            //probability for level 0: 0.2 (1/5)
            //probability for level 1: 0.6 (3/5)
            //probability for level 2: 0.2 (1/5)
            levelWeightDistribution = new float[] { 1f, 3f, 1f };
        } else if ((int)pcLevel <= MAXIMUM_PCLEVEL_FOR_HIGH_PROBABILITY_THIRD_LEVEL_EMPLOYEES)
        {
            //probability for level 0: 0.2 (1/5)
            //probability for level 1: 0.2 (1/5)
            //probability for level 2: 0.6 (3/5)
            levelWeightDistribution = new float[] { 1f, 1f, 3f };
        }
        else
        {
            throw new UnityException("PcLevel " + (int) pcLevel + " not handled in GenerateEmployeeLevel!");
        }
        // The chosen index 0..2 is shifted by one, so employee levels run from 1 to 3.
        return RandomFromDistribution.RandomChoiceFollowingDistribution(levelWeightDistribution.ToList()) + 1;
    }

    private static EmployeeType GetRandomEmployeeType(bool active)
    {
        if (active)
        {
            // Active employees draw from one set of four types, passive employees from another set
            // of four.
            int activeEmployeeIndex = Utils.getRandomIndexForList(4);
            switch (activeEmployeeIndex)
            {
                case 0:
                    return EmployeeType.EXPERT;
                case 1:
                    return EmployeeType.RESTORER;
                case 2:
                    return EmployeeType.BRAINWASHER;
                case 3:
                    return EmployeeType.FORGER;
            }
        }

        int passiveEmployeeIndex = Utils.getRandomIndexForList(4);
        switch (passiveEmployeeIndex)
        {
            case 0:
                return EmployeeType.CLERK;
            case 1:
                return EmployeeType.LUCK;
            case 2:
                return EmployeeType.ANALYST;
            case 3:
                return EmployeeType.PROFILER;
            default:
                throw new UnityException("Errore GetRandomEmployeeType - randomizzazione andata male");
        }
    }

    public static NPC generateNewNPC(PCLevel level, NPCType? forcedType = null, Item forcedItem = null)
    {
        NPC npc = new NPC();
        npc.Generality = generateGenerality();
        if (forcedType == null) { 
            npc.Type = generateNPCType();
        } else {
            npc.Type = forcedType.Value;
        }
        // Traits are rolled before the item so CalculateEstimatedPrice below can use Greed and
        // Competence; greed leans higher as the PC level rises.
        npc.Greed = generateGreedScore(level);
        npc.Competence = generateNPCAbilityScore();
        npc.Impatient = generateImpatientTrait(level);
        npc.Collector = generateNPCTrait();

        bool isSeller = true;
        int itemFinalPrice = 0;
        if (forcedItem == null)
        {
            if (npc.Type == NPCType.SELLER)
            {
                //Generate seller item
                npc.Item = ItemGeneratorService.generateNewItem(level);
                itemFinalPrice = npc.Item.FinalPrice;
            }
            else
            {
                // A buyer wants an item the shop already owns, so its price is based on that
                // inventory item.
                isSeller = false;
                //Generate random BUYER item
                InventoryItem randomSellableItem = ShopManager.Instance.GetRandomSellableItem();
                // With nothing sellable in the inventory, the NPC becomes a SELLER with a newly
                // generated item, and isSeller is set back to true to match.
                if (randomSellableItem == null)
                {
                    //We reverse the NPC to SELLER a new item
                    npc.Type = NPCType.SELLER;
                    isSeller = true;
                    npc.Item = ItemGeneratorService.generateNewItem(level);
                    itemFinalPrice = npc.Item.FinalPrice;
                }
                else
                {
                    npc.Item = randomSellableItem.Item;
                    // InventoryId records which inventory entry the buyer wants.
                    npc.InventoryId = randomSellableItem.Id;
                    itemFinalPrice = npc.Item.FinalPrice;
                }
            }
        }
        else
        {
            // With a forced item, isSeller keeps its initial true value whatever npc.Type is.
            npc.Item = forcedItem;
            itemFinalPrice = npc.Item.FinalPrice;
        }
        npc.EstimatedPrice = CalculateEstimatedPrice(isSeller, itemFinalPrice, npc.Greed, npc.Competence);
        // The final price is built on the estimate just computed, so these two lines must stay in
        // this order.
        npc.FinalPrice = CalculateFinalPrice(isSeller, npc.EstimatedPrice, npc.Collector);

        return npc;
    }

    public static Generality generateGenerality(Sex? fixedSex = null)
    {
        return DatabaseManager.Instance.GetDataService().FindRandomGenerality(fixedSex);
    }

    private static int generateNPCAbilityScore()
    {
        // Unity's integer Random.Range excludes its upper bound, hence the +1; the result is
        // uniform over -3..3.
        return Random.Range(MINIMUM_NPC_SKILL_VALUE, MAXIMUM_NPC_SKILL_VALUE + 1);
    }

    private static int generateGreedScore(PCLevel pcLevel)
    {
        // Fifteen weights peaking at 7 in the middle; seven consecutive weights are sliced out as
        // the weights for greed -3..3.
        int[] distribution = { 1, 1, 2, 3, 4, 5, 6, 7, 6, 5, 4, 3, 2, 1, 1 };
        // The slice start is 9 minus the PC level. Level 1 starts at index 8, giving
        // {6,5,4,3,2,1,1}, so greed -3 is likeliest. Level 5 starts at 4, giving {4,5,6,7,6,5,4},
        // centred on 0. Level 9 starts at 0, giving {1,1,2,3,4,5,6}. PC levels outside 1..9 index
        // past the array.
        int distributionModifier = 8 - ((int)pcLevel - 1);

        List<float> distributionWeights = new List<float>();
        for (int i = MINIMUM_NPC_SKILL_VALUE; i <= MAXIMUM_NPC_SKILL_VALUE; i++)
        {
            int distributionIndex = i + 3;
            int weight = distribution[distributionModifier + distributionIndex];
            distributionWeights.Add(weight);
        }

        int greedIndex = RandomFromDistribution.RandomChoiceFollowingDistribution(distributionWeights);

        // The chosen index 0..6 maps back to a greed score of -3..3.
        return MINIMUM_NPC_SKILL_VALUE + greedIndex;
    }

    private static bool generateNPCTrait()
    {
        return Utils.coinToss();
    }

    private static bool generateImpatientTrait(PCLevel progressionLevel)
    {
        float baseProbability = 0.15f;
        float levelModifier = 0.07f;
        // The chance grows by 0.07 per PC level above 1: 0.15 at level 1, 0.43 at level 5, 0.71 at
        // level 9.
        return Utils.probabilityCheck(baseProbability + ((int)progressionLevel - 1) * levelModifier);
    }

    private static NPCType generateNPCType()
    {
        float sellablePercentage = ShopManager.Instance.GetPercentageOfInventorySellableItems();

        if (sellablePercentage != 0)
        {
            // Random.Range(-4, 5) yields -4..4, so the jitter is -0.2..+0.2 in steps of 0.05; it
            // is skipped when nothing is sellable, so that probability stays 0.
            float randomModifier = 0.05f * Random.Range(-4, 5);
            sellablePercentage += randomModifier;
        }

        if (Utils.probabilityCheck(Mathf.Min(sellablePercentage, MAXIMUM_BUYER_PERCENTAGE)))
        {
            return NPCType.BUYER;
        }
        return NPCType.SELLER;
    }

    public static int CalculateEstimatedPrice(bool isSeller, int itemFinalPrice, int greed, int competence)
    {
        // Greed raises a seller's price range and lowers a buyer's, hence the sign flip below.
        float greedModifier = greed * ESTIMATED_PRICE_GREED_MODIFIER;
        if (!isSeller)
        {
            greedModifier = (-1f) * greedModifier;
        }

        // Example: a seller with an item price of 1000, greed 2 and competence 0 gets bounds
        // 1000*(0.85+0.2)=1050 and 1000*(1.15+0.2)=1350. A buyer with the same values gets 650 and
        // 950.
        int estimatedPriceMin = Mathf.RoundToInt(itemFinalPrice * (GetNPCEstimatedPriceMinDeviation(competence) + greedModifier));
        int estimatedPriceMax = Mathf.RoundToInt(itemFinalPrice * (GetNPCEstimatedPriceMaxDeviation(competence) + greedModifier));

        // Higher competence maps to a higher-named confidence level, alongside the tighter bounds
        // above.
        RandomFromDistribution.ConfidenceLevel_e confidenceLevel = GetConfidenceLevelFromCompetence(competence);

        int estimatedPrice = Mathf.RoundToInt(RandomFromDistribution.RandomRangeNormalDistribution(estimatedPriceMin, estimatedPriceMax, confidenceLevel));

        // The ITEM_PRICE_MOD event value is a percentage, e.g. 10 adds 10% to the estimate; the
        // step is skipped when there is no GameManager instance.
        if (GameManager.Instance != null && GameManager.Instance.GetDirectEventModifier(EventEffect.ITEM_PRICE_MOD) != 0)
        {
            estimatedPrice += Mathf.RoundToInt(estimatedPrice * GameManager.Instance.GetDirectEventModifier(EventEffect.ITEM_PRICE_MOD) / 100f);
        }

        return Utils.GetPriceRoundedByIncrement(estimatedPrice);
    }

    public static int CalculateFinalPrice(bool isSeller, int estimatedPrice, bool collector)
    {
        float sellMultiplierModifier = SELL_PRICE_MODIFIER;
        if (!isSeller)
        {
            sellMultiplierModifier = BUY_PRICE_MODIFIER;
        }

        float collectorModifier = 0f;
        if(collector)
        {
            collectorModifier = COLLECTOR_MODIFIER;
        }

        // Multiplier examples: a non-collector seller gets 0.9, a collector seller 1.0, and a
        // collector buyer 1.2; an estimate of 1000 from a non-collector buyer becomes 1100 before
        // increment rounding.
        return Utils.GetPriceRoundedByIncrement(Mathf.RoundToInt(estimatedPrice * (1 + collectorModifier + sellMultiplierModifier)));
    }

    private static float GetNPCEstimatedPriceMinDeviation(int competence)
    {
        // Higher competence narrows the range around the item price: ±25% at -3 down to ±2% at 3.
        if (competence == -3)
        {
            return 0.75f;
        }
        if (competence == -2)
        {
            return 0.78f;
        }
        if (competence == -1)
        {
            return 0.81f;
        }
        if (competence == 0)
        {
            return 0.85f;
        }
        if (competence == 1)
        {
            return 0.89f;
        }
        if (competence == 2)
        {
            return 0.93f;
        }
        if (competence == 3)
        {
            return 0.98f;
        }
        throw new System.NotSupportedException("Unknown min deviation for NPC competence " + competence + ".");
    }

    private static float GetNPCEstimatedPriceMaxDeviation(int competence)
    {
        if (competence == -3)
        {
            return 1.25f;
        }
        if (competence == -2)
        {
            return 1.22f;
        }
        if (competence == -1)
        {
            return 1.19f;
        }
        if (competence == 0)
        {
            return 1.15f;
        }
        if (competence == 1)
        {
            return 1.11f;
        }
        if (competence == 2)
        {
            return 1.07f;
        }
        if (competence == 3)
        {
            return 1.02f;
        }

        throw new System.NotSupportedException("Unknown max deviation for NPC competence " + competence + ".");
    }

    /// <summary>
    /// Any competence outside -3..3 falls through to the exception.
    /// </summary>
    private static RandomFromDistribution.ConfidenceLevel_e GetConfidenceLevelFromCompetence(int competence)
    {
        if (competence == -3)
        {
            return RandomFromDistribution.ConfidenceLevel_e._80;
        }
        if (competence == -2)
        {
            return RandomFromDistribution.ConfidenceLevel_e._90;
        }
        if (competence == -1)
        {
            return RandomFromDistribution.ConfidenceLevel_e._95;
        }
        if (competence == 0)
        {
            return RandomFromDistribution.ConfidenceLevel_e._98;
        }
        if (competence == 1)
        {
            return RandomFromDistribution.ConfidenceLevel_e._99;
        }
        if (competence == 2)
        {
            return RandomFromDistribution.ConfidenceLevel_e._998;
        }
        if (competence == 3)
        {
            return RandomFromDistribution.ConfidenceLevel_e._999;
        }

        throw new System.NotSupportedException("Unknown confidence level for competence " + competence + ".");
    }

    private const float BASE_QUEUE_PERCENTAGE = 0.6f;
    /// <summary>
    /// Cap on the total queue bonus from inventory rarity, enforced in GetCustomerBonusByRarity.
    /// </summary>
    private const float MAXIMUM_QUEUE_BONUS_PER_ITEM_RARITY = 0.4f;

    public static int GenerateCustomersQueueLength(int maxQueueSize, List<InventoryItem> inventoryList, float luckModifier, float directEventQueueModifier)
    {
        float queuePercentage = BASE_QUEUE_PERCENTAGE;
        queuePercentage += GetCustomerBonusByRarity(inventoryList);

        queuePercentage += luckModifier;

        int minQueueSize = 1;

        // Example: max 10 with a total of 0.6+0.2+0.0 gives ceil(8.0)=8.
        int queueCap = Mathf.CeilToInt(maxQueueSize * queuePercentage);

        // Unlike ITEM_PRICE_MOD, this modifier is used as a fraction: 0.25 turns a cap of 8 into
        // 10.
        queueCap += Mathf.RoundToInt(queueCap * directEventQueueModifier);

        // Excess above the maximum is moved onto the minimum instead of being lost: a cap of 13
        // with max 10 gives a cap of 10 and a minimum of 4. The minimum is never allowed above the
        // cap.
        if (queueCap > maxQueueSize)
        {
            int overflow = queueCap - maxQueueSize;
            queueCap = maxQueueSize;
            minQueueSize += overflow;
            if (minQueueSize > queueCap)
            {
                minQueueSize = queueCap;
            }
        }

        // The integer Random.Range upper bound is exclusive, so +1 makes queueCap reachable.
        return Random.Range(minQueueSize, queueCap + 1);
    }

    private static float GetCustomerBonusByRarity(List<InventoryItem> inventoryList)
    {
        float customerQueueBonuses = 0f;

        // COMMON and UNCOMMON add nothing, and each higher rarity adds 0.05 more; an empty list
        // gives 0.
        foreach (InventoryItem inventoryItem in inventoryList)
        {
            switch (inventoryItem.Item.FinalRarity)
            {
                case Rarity.COMMON:
                case Rarity.UNCOMMON:
                    break;
                case Rarity.RARE:
                    customerQueueBonuses += 0.05f;
                    break;
                case Rarity.EPIC:
                    customerQueueBonuses += 0.1f;
                    break;
                case Rarity.LEGENDARY:
                    customerQueueBonuses += 0.15f;
                    break;
                case Rarity.MYTHIC:
                    customerQueueBonuses += 0.2f;
                    break;
                default:
                    throw new UnityException("Customer bonus unknown for rarity " + inventoryItem.Item.FinalRarity);
            }

            // The loop returns early once the cap is reached, e.g. after two MYTHIC items.
            if (customerQueueBonuses >= MAXIMUM_QUEUE_BONUS_PER_ITEM_RARITY)
            {
                return MAXIMUM_QUEUE_BONUS_PER_ITEM_RARITY;
            }
        }
        return customerQueueBonuses;
    }
}
