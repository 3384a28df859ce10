/*
 * Builds randomised collectible items and fixed catalogue items. A generated item gets its quality
 * first, then a base item drawn at a rolled rarity, then optional context and personality
 * features, then a dating year narrowed by those features, and only then its final rarity,
 * authenticity and price, since each later step reads what the earlier ones set. The dating slot
 * and the feature count are each picked by walking a cumulative probability table shifted per
 * progression level. AddSpecialFeature later attaches one feature to an existing item and
 * recomputes its derived values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemGeneratorService {
    /// <summary>
    /// Fixed base item, personality and price for the premium starting item; the two ids are
    /// database keys resolved through generateFixedItem.
    /// </summary>
    private const int PREMIUM_REWARD_ITEM_ID = 426;
    private const int PREMIUM_REWARD_PERSONALITY_ID = 81;
    private const int PREMIUM_REWARD_PRICE = 2000;

    /// <summary>
    /// Number of bands a dating range is split into; the slot tables below only define slots 1 to
    /// 4, so a change here needs matching switch cases or they throw.
    /// </summary>
    public const int NUMBER_OF_YEAR_SLOTS = 4;

    /// <summary>
    /// Starting inventory is three uncommon then two common items, five in total.
    /// </summary>
    private const int NUMBER_OF_STARTING_UNCOMMON_ITEMS = 3;
    private const int NUMBER_OF_STARTING_COMMON_ITEMS = 2;

    /// <summary>
    /// Each item is a starting item at NOVICE level with equal min and max rarity, so it gets no
    /// special features, no authenticity roll and a dating in the upper half of its range.
    /// </summary>
    public static List<Item> generateStartingItems() {
        List<Item> startingItems = new List<Item>();

        for (int i = 0; i < NUMBER_OF_STARTING_UNCOMMON_ITEMS; i++) {
            startingItems.Add(generateItem(true, PCLevel.NOVICE, Rarity.UNCOMMON, Rarity.UNCOMMON));
        }

        for (int i = 0; i < NUMBER_OF_STARTING_COMMON_ITEMS; i++) {
            startingItems.Add(generateItem(true, PCLevel.NOVICE, Rarity.COMMON, Rarity.COMMON));
        }

        return startingItems;
    }

    /// <summary>
    /// Very good quality, no context (id 0 skips it), the fixed personality, dated to the current
    /// year, authentic, and a price forced to the constant instead of computed.
    /// </summary>
    public static Item generatePremiumRewardStartingItem() {
        return generateFixedItem(PREMIUM_REWARD_ITEM_ID, Quality.VERY_GOOD, 0, PREMIUM_REWARD_PERSONALITY_ID, DateTime.Now.Year, true, PREMIUM_REWARD_PRICE);
    }

    /// <summary>
    /// These public wrappers all generate non-starting items; quality and authenticity are forced
    /// when given and rolled otherwise, and a null rarity bound leaves that side open.
    /// </summary>
    public static Item generateNewItem(PCLevel progressionLevel) {
        return generateItem(false, progressionLevel);
    }

    public static Item generateNewItemOfMinRarity(PCLevel progressionLevel, Rarity minRarity, Quality? quality = null, bool? authentic = null) {
        return generateItem(false, progressionLevel, minRarity, null, quality, authentic);
    }

    public static Item generateNewItemOfMaxRarity(PCLevel progressionLevel, Rarity maxRarity, Quality? quality = null, bool? authentic = null) {
        return generateItem(false, progressionLevel, null, maxRarity, quality, authentic);
    }

    public static Item generateNewItemOfMinAndMaxRarity(PCLevel progressionLevel, Rarity minRarity, Rarity maxRarity, Quality? quality = null, bool? authentic = null) {
        return generateItem(false, progressionLevel, minRarity, maxRarity, quality, authentic);
    }

    /// <summary>
    /// The order of steps matters: AssignYears narrows the range by context and personality, so
    /// features must exist first, and rarity, authenticity and price are derived from the finished
    /// item.
    /// </summary>
    private static Item generateItem(bool isStartingItem, PCLevel progressionLevel, Rarity? minimumRarity = null, Rarity? maximumRarity = null, Quality? quality = null, bool? authentic = null) {
        Item newItem = new Item();

        // A supplied quality wins; otherwise it is rolled for the progression level.
        newItem.Quality = quality != null ? (Quality)quality : QualityGeneratorService.GenerateItemQuality(progressionLevel);

        newItem.BaseItem = generateBaseItem(progressionLevel, minimumRarity, maximumRarity);

        AssignSpecialFeature(newItem, isStartingItem, progressionLevel);

        AssignYears(newItem, isStartingItem, progressionLevel);

        newItem.AssignFinalRarity();

        //check final rarity with maximum rarity. If it is higher, drop the special features, assign years again and recompute the rarity
        if (newItem.FinalRarity > maximumRarity) {
            // With maximumRarity null the lifted comparison is false, so this branch runs only
            // under a given maximum. The base item is kept; clearing both features restores its
            // own year range, so dating is rolled again before rarity is recomputed.
            newItem.Context = null;
            newItem.Personality = null;

            AssignYears(newItem, isStartingItem, progressionLevel);

            newItem.AssignFinalRarity();
        }

        // Starting items skip this and keep whatever Authentic a new Item holds; the chance
        // depends on the final rarity, so it comes after rarity is settled.
        if (!isStartingItem) {
            newItem.Authentic = (authentic != null) ? (bool)authentic : GenerateItemAuthenticity(newItem.FinalRarity);
        }

        // Price is assigned last, once every other attribute has been set.
        newItem.AssignFinalPrice();

        return newItem;
    }

    /// <summary>
    /// Zero means not given for contextId, personalityId, dating and finalPrice: no feature, the
    /// current year and a computed price respectively; a null quality becomes GOOD.
    /// </summary>
    public static Item generateFixedItem(int id, Quality? quality = null, int contextId = 0, int personalityId = 0, int dating = 0, bool authentic = true, int finalPrice = 0) {
        Item newItem = new Item();

        newItem.Quality = (quality != null) ? (Quality)quality : Quality.GOOD;

        newItem.BaseItem = getFixedBaseItem(id);

        if (contextId != 0) {
            ItemContext context = getFixedContext(contextId);

            // A failed lookup is logged by getFixedContext and simply leaves the item without that
            // feature; the personality below works the same way.
            if (context != null) {
                newItem.Context = context;
            }
        }

        if (personalityId != 0) {
            ItemPersonality personality = getFixedPersonality(personalityId);

            if (personality != null) {
                newItem.Personality = personality;
            }
        }

        if (dating != 0) {
            newItem.Dating = dating;
        } else {
            newItem.Dating = DateTime.Now.Year;
        }

        // Rarity is computed from the chosen parts before authenticity and price; a nonzero
        // finalPrice then replaces the computed price entirely.
        newItem.AssignFinalRarity();

        newItem.Authentic = authentic;

        if (finalPrice != 0) {
            newItem.FinalPrice = finalPrice;
        } else {
            newItem.AssignFinalPrice();
        }

        return newItem;
    }

    /// <summary>
    /// Rolls a rarity within the optional bounds, then asks the data service for a random base item
    /// of it, passing the four holiday flags from remote config; when RemoteConfigManager.Instance
    /// is unavailable each flag is passed as false.
    /// </summary>
    private static BaseItem generateBaseItem(PCLevel progressionLevel, Rarity? minimumRarity = null, Rarity? maximumRarity = null) {
        Rarity extractedRarity = RarityGeneratorService.generateItemRarity(progressionLevel, minimumRarity, maximumRarity);

        BaseItem extractedDBItem = DatabaseManager.Instance.GetDataService().FindRandomBaseItemOfRarity(extractedRarity, RemoteConfigManager.Instance ? RemoteConfigManager.Instance.IsHolidayXmas : false, RemoteConfigManager.Instance ? RemoteConfigManager.Instance.IsHolidayEaster : false, RemoteConfigManager.Instance ? RemoteConfigManager.Instance.IsHolidaySummer : false, RemoteConfigManager.Instance ? RemoteConfigManager.Instance.IsHolidayHalloween : false);

        // A null result is only logged and is still returned to the caller.
        if (extractedDBItem == null) {
            Debug.LogError("Generated baseItem is null, rarity: " + RarityMethods.getDescription(extractedRarity));
        }

        return extractedDBItem;
    }

    private static BaseItem getFixedBaseItem(int id) {
        BaseItem extractedDBItem = DatabaseManager.Instance.GetDataService().FindBaseItem(id);

        if (extractedDBItem == null) {
            Debug.LogError("Selected baseItem is null, id: " + id);
        }

        return extractedDBItem;
    }

    /// <summary>
    /// Context is searched by rarity and a year window; personality below takes only a lower year
    /// bound.
    /// </summary>
    private static ItemContext generateContext(int yearMin, int yearMax, Rarity rarity) {
        ItemContext extractedContext = DatabaseManager.Instance.GetDataService().FindRandomContextOfRarity(rarity, yearMin, yearMax);

        if (extractedContext == null) {
            Debug.LogError("Generated context is null, rarity: " + RarityMethods.getDescription(rarity) + ", yearMin: " + yearMin + ", yearMax: " + yearMax);
        }

        return extractedContext;
    }

    private static ItemContext getFixedContext(int id) {
        ItemContext extractedContext = DatabaseManager.Instance.GetDataService().FindItemContext(id);

        if (extractedContext == null) {
            Debug.LogError("Selected context is null, id: " + id);
        }

        return extractedContext;
    }

    private static ItemPersonality generatePersonality(int yearMin, Rarity rarity) {
        ItemPersonality extractedPersonality = DatabaseManager.Instance.GetDataService().FindRandomPersonalityOfRarity(rarity, yearMin);

        if (extractedPersonality == null) {
            Debug.LogError("Generated personality is null, rarity: " + RarityMethods.getDescription(rarity) + ", yearMin: " + yearMin);
        }

        return extractedPersonality;
    }

    private static ItemPersonality getFixedPersonality(int id) {
        ItemPersonality extractedPersonality = DatabaseManager.Instance.GetDataService().FindItemPersonality(id);

        if (extractedPersonality == null) {
            Debug.LogError("Selected personality is null, id: " + id);
        }

        return extractedPersonality;
    }

    /// <summary>
    /// Intersects the base item's years with the context's range and caps the maximum by the
    /// personality's YearMax, whose minimum is not used here. For example base 1900–1990, context
    /// 1920–2000 and personality max 1950 give 1920–1950.
    /// </summary>
    private static void AssignYears(Item newItem, bool isStartingItem, PCLevel progressionLevel) {
        int tempYearMin = newItem.BaseItem.YearMin;
        if (newItem.HasContext && newItem.Context.YearMin > tempYearMin) {
            tempYearMin = newItem.Context.YearMin;
        }

        int tempYearMax = newItem.BaseItem.YearMax;
        if (newItem.HasContext && newItem.Context.YearMax < tempYearMax) {
            tempYearMax = newItem.Context.YearMax;
        }

        if (newItem.HasPersonality && newItem.Personality.YearMax < tempYearMax) {
            tempYearMax = newItem.Personality.YearMax;
        }

        // An empty intersection cannot be dated, so generation fails with an exception rather than
        // picking an out-of-range year.
        if (tempYearMin > tempYearMax) {
            Debug.LogError("Invalid date range - YearMin: " + tempYearMin + ", YearMax: " + tempYearMax);
            throw new UnityException("Dating extraction: invalid year range");
        }

        int minimumDatingForFormula = tempYearMin;
        // Starting items are dated only in the upper half: for 1920–1950 the lower bound becomes
        // (1950 + 1920) / 2 = 1935 by integer division, so FloorToInt changes nothing.
        if (isStartingItem) {
            minimumDatingForFormula = Mathf.FloorToInt((tempYearMax + tempYearMin) / 2);
        }

        newItem.Dating = GetRandomYear(minimumDatingForFormula, tempYearMax, progressionLevel);

    }

    /// <summary>
    /// Extracts a year slot on the basis of the progression level probability table
    /// </summary>
    private static int GetRandomYearSlot(PCLevel progressionLevel) {
        // One uniform draw is compared against running sums of the slot probabilities, and the
        // first slot whose sum passes Utils.probabilityCheck is returned; a slot with zero range
        // adds nothing to the sum.
        float randomValue = UnityEngine.Random.value;

        float yearSlotUsedProb = 0f;
        for (int yearSlot = 1; yearSlot <= NUMBER_OF_YEAR_SLOTS; yearSlot++) {
            float probabilityRange = GetYearSlotProbabilityRange(yearSlot, progressionLevel);

            yearSlotUsedProb += probabilityRange;

            if (Utils.probabilityCheck(randomValue, yearSlotUsedProb)) {
                return yearSlot;
            }
        }

        // Reached only if no running sum accepts the draw.
        throw new UnityException("The random value " + randomValue + " has no yearSlot equivalent");
    }

    /// <summary>
    /// Per level the slot modifiers add up to zero (0.03 + 0.045 + 0.035 − 0.11), so the table
    /// keeps summing to 1 while weight moves from slot 4 to earlier slots. With
    /// (int)progressionLevel equal to 3 the ranges are 0.06, 0.09, 0.17 and 0.68.
    /// </summary>
    private static float GetYearSlotProbabilityRange(int yearSlot, PCLevel progressionLevel) {
        return GetYearSlotBaseProbabilityRange(yearSlot) + GetYearSlotProgressionModifier(yearSlot, progressionLevel);
    }

    /// <summary>
    /// At level value 1 the modifier is zero, so only slots 3 and 4 can be drawn, at 0.1 and 0.9.
    /// </summary>
    private static float GetYearSlotBaseProbabilityRange(int yearSlot) {
        switch (yearSlot) {
            case 1: {
                    return 0f;
                }
            case 2: {
                    return 0f;
                }
            case 3: {
                    return 0.1f;
                }
            case 4: {
                    return 0.9f;
                }
            default: {
                    throw new UnityException("YearSlot " + yearSlot + " has no base probability range");
                }
        }
    }

    private static float GetYearSlotProgressionModifier(int yearSlot, PCLevel progressionLevel) {
        float modifierPerLevel = 0f;

        switch (yearSlot) {
            case 1: {
                    modifierPerLevel = 0.03f;
                    break;
                }
            case 2: {
                    modifierPerLevel = 0.045f;
                    break;
                }

            case 3: {
                    modifierPerLevel = 0.035f;
                    break;
                }

            case 4: {
                    modifierPerLevel = -0.11f;
                    break;
                }
            default: {
                    throw new UnityException("YearSlot " + yearSlot + " has no progression modifier");
                }
        }

        // The shift grows linearly with the level's integer value minus one.
        return modifierPerLevel * ((int)progressionLevel - 1);
    }

    /// <summary>
    /// Picks a slot, then a uniform year inside that slot's share of yearMin..yearMax, both bounds
    /// inclusive.
    /// </summary>
    private static int GetRandomYear(int yearMin, int yearMax, PCLevel progressionLevel) {
        float percentage = UnityEngine.Random.value;

        int yearSlot = GetRandomYearSlot(progressionLevel);

        // Ranges under four years cannot be split, so the slot becomes an offset from yearMin and
        // is clamped: for 1950–1951, slot 4 gives 1953, clamped to 1951.
        if ((yearMax - yearMin + 1) < NUMBER_OF_YEAR_SLOTS) {
            int year = yearMin + (yearSlot - 1);

            if (year > yearMax) {
                year = yearMax;
            }

            return year;
        }

        // Width is the inclusive span over four; for 1900–1999 it is 25, so slot 2 runs from
        // floor(1925) to floor(1949) and slot 4 from 1975 to 1999. For 1900–1905 the width is 1.5
        // and the slots are 1900, 1901–1902, 1903 and 1904–1905.
        float slotWidth = ((yearMax - yearMin + 1) * 1.0f) / (NUMBER_OF_YEAR_SLOTS * 1.0f);
        int tempYearMin = Mathf.FloorToInt(yearMin + slotWidth * (yearSlot - 1));

        //Last slot is taken until yearMax - not a fixed formula like the others
        int tempYearMax = 0;
        if (yearSlot == NUMBER_OF_YEAR_SLOTS) {
            tempYearMax = yearMax;
        } else {
            tempYearMax = Mathf.FloorToInt((yearMin + slotWidth * yearSlot) - 1);
        }

        // Guards keep the slot bounds from passing yearMax after flooring, logging and pulling the
        // bound back into range.
        if (tempYearMin > yearMax) {
            Debug.Log("tempYearMin is more than yearMax, year algorithm is going to approximate...");
            tempYearMin = yearMin;
        }

        if (tempYearMax > yearMax) {
            Debug.Log("tempYearMax " + tempYearMax + " is more than yearMax " + yearMax + ", slot " + yearSlot + " and width " + slotWidth + " : algorithm is going to approximate...");
            tempYearMax = yearMax;
        }

        // Unity's integer Random.Range excludes its maximum, hence the + 1 to make tempYearMax
        // reachable.
        return UnityEngine.Random.Range(tempYearMin, tempYearMax + 1);
    }

    /// <summary>
    /// Same cumulative walk as the year slots, over 0, 1 or 2 features.
    /// </summary>
    private static int GetRandomNumberOfSpecialFeature(PCLevel progressionLevel) {
        float randomValue = UnityEngine.Random.value;

        float specialFeatureNumberUsedProb = 0f;
        for (int specialFeatureNumber = 0; specialFeatureNumber <= 2; specialFeatureNumber++) {
            float probabilityRange = GetNumberOfSpecialFeatureProbabilityRange(specialFeatureNumber, progressionLevel);

            specialFeatureNumberUsedProb += probabilityRange;

            if (Utils.probabilityCheck(randomValue, specialFeatureNumberUsedProb)) {
                return specialFeatureNumber;
            }
        }

        throw new UnityException("The random value " + randomValue + " has no specialFeatureNumber equivalent");
    }

    /// <summary>
    /// These modifiers also cancel out (−0.07 + 0.05 + 0.02), so the three ranges keep summing to
    /// 1; with (int)progressionLevel equal to 3 they are 0.82, 0.14 and 0.04, and at value 1 two
    /// features cannot be drawn.
    /// </summary>
    private static float GetNumberOfSpecialFeatureProbabilityRange(int numberOfSpecialFeature, PCLevel progressionLevel) {
        return GetNumberOfSpecialFeatureBaseProbabilityRange(numberOfSpecialFeature) + GetNumberOfSpecialFeatureProgressionModifier(numberOfSpecialFeature, progressionLevel);
    }

    private static float GetNumberOfSpecialFeatureBaseProbabilityRange(int numberOfSpecialFeature) {
        switch (numberOfSpecialFeature) {
            case 0: {
                    return 0.96f;
                }
            case 1: {
                    return 0.04f;
                }
            case 2: {
                    return 0f;
                }
            default: {
                    throw new UnityException("NumberOfSpecialFeature " + numberOfSpecialFeature + " has no base probability range");
                }
        }
    }

    private static float GetNumberOfSpecialFeatureProgressionModifier(int numberOfSpecialFeature, PCLevel progressionLevel) {
        float modifierPerLevel = 0f;

        switch (numberOfSpecialFeature) {
            case 0: {
                    modifierPerLevel = -0.07f;
                    break;
                }
            case 1: {
                    modifierPerLevel = 0.05f;
                    break;
                }

            case 2: {
                    modifierPerLevel = 0.02f;
                    break;
                }

            default: {
                    throw new UnityException("NumberOfSpecialFeature " + numberOfSpecialFeature + " has no progression modifier");
                }
        }

        return modifierPerLevel * ((int)progressionLevel - 1);
    }

    /// <summary>
    /// Diagnostic only: logs the three feature-count ranges for a level without drawing anything.
    /// </summary>
    public static void LogSpecialFeatureRanges(PCLevel progressionLevel) {
        float zeroProbability = GetNumberOfSpecialFeatureProbabilityRange(0, progressionLevel);
        float oneProbability = GetNumberOfSpecialFeatureProbabilityRange(1, progressionLevel);
        float twoProbability = GetNumberOfSpecialFeatureProbabilityRange(2, progressionLevel);

        Debug.Log("Probability to have special feature for level " + progressionLevel + ":\nzeroProbability = " + zeroProbability + "\noneProbability = " + oneProbability + "\ntwoProbability = " + twoProbability);
    }

    /// <summary>
    /// Starting items never get features. One feature is context or personality by coin toss, two
    /// means both, and each feature gets its own rolled rarity.
    /// </summary>
    private static void AssignSpecialFeature(Item newItem, bool isStartingItem, PCLevel progressionLevel) {
        if (isStartingItem) {
            return;
        }

        int specialFeatureNumber = GetRandomNumberOfSpecialFeature(progressionLevel);

        bool isSpecialFeatureContext = false;
        bool isSpecialFeaturePersonality = false;

        if (specialFeatureNumber == 0) {
            return;
        }

        if (specialFeatureNumber == 1) {
            if (Utils.coinToss()) {
                isSpecialFeatureContext = true;
            } else {
                isSpecialFeaturePersonality = true;
            }
        } else if (specialFeatureNumber == 2) {
            isSpecialFeatureContext = true;
            isSpecialFeaturePersonality = true;
        } else {
            throw new UnityException("Generated NumberOfSpecialFeature " + specialFeatureNumber + " is wrong");
        }

        if (isSpecialFeatureContext) {
            Rarity contextRarity = RarityGeneratorService.generateSpecialFeatureRarity(progressionLevel);

            // The context search is bounded by the base item's years and the personality search by
            // the later of the base and context minimum years, because AssignYears afterwards
            // intersects all three ranges; a failed lookup leaves that feature unset.
            ItemContext extractedContext = generateContext(newItem.BaseItem.YearMin, newItem.BaseItem.YearMax, contextRarity);

            if (extractedContext != null) {
                newItem.Context = extractedContext;
            }
        }

        if (isSpecialFeaturePersonality) {
            ItemPersonality extractedPersonality = null;
            Rarity personalityRarity = RarityGeneratorService.generateSpecialFeatureRarity(progressionLevel);

            if (newItem.HasContext) {
                extractedPersonality = generatePersonality(Mathf.Max(newItem.BaseItem.YearMin, newItem.Context.YearMin), personalityRarity);
            } else {
                extractedPersonality = generatePersonality(newItem.BaseItem.YearMin, personalityRarity);
            }

            if (extractedPersonality != null) {
                newItem.Personality = extractedPersonality;
            }
        }
    }

    /// <summary>
    /// Add special features (context or personality) in item generated by item factor (OfSalesEmployee/OfAuctionEmployee)
    /// based on the employee level
    /// </summary>
    public static void AddSpecialFeature(Item item, int employeeLevel) {
        // Requires a non-null item with no context and no personality; anything else is logged and
        // left untouched.
        if (item == null || item.HasContext || item.HasPersonality) {
            Debug.LogError("Skipping addSpecialFeature because item is null or already has a feature!");
            return;
        }

        // Exactly one feature is added, chosen by coin toss, unlike AssignSpecialFeature which can
        // add both.
        bool isItemContext = false;
        if (Utils.coinToss()) {
            isItemContext = true;
        }

        // One weight per rarity index 0 to 2: level 1 favours index 0 (4, 3, 1), level 2 index 1
        // (2, 4, 2) and level 3 index 2 (1, 3, 4); other levels throw.
        List<float> probabilitiesToExtractRarity = new List<float>();
        if (employeeLevel == 1) {
            probabilitiesToExtractRarity.Add(4f);
            probabilitiesToExtractRarity.Add(3f);
            probabilitiesToExtractRarity.Add(1f);
        } else if (employeeLevel == 2) {
            probabilitiesToExtractRarity.Add(2f);
            probabilitiesToExtractRarity.Add(4f);
            probabilitiesToExtractRarity.Add(2f);
        } else if (employeeLevel == 3) {
            probabilitiesToExtractRarity.Add(1f);
            probabilitiesToExtractRarity.Add(3f);
            probabilitiesToExtractRarity.Add(4f);
        } else {
            throw new UnityException("AddSpecialFeature - Unknown employeeLevel " + employeeLevel);
        }

        // The chosen index is shifted by two before the cast, so indices 0, 1 and 2 become Rarity
        // values 2, 3 and 4.
        Rarity specialFeatureRarity = (Rarity)(RandomFromDistribution.RandomChoiceFollowingDistribution(probabilitiesToExtractRarity) + 2);

        if (isItemContext) {
            // Both searches use the item's existing Dating, so the year already assigned stays
            // within the new feature's bounds and is not rolled again.
            ItemContext extractedContext = generateContext(item.Dating, item.Dating, specialFeatureRarity);

            if (extractedContext != null) {
                item.Context = extractedContext;
            }
        } else {
            ItemPersonality extractedPersonality = generatePersonality(item.Dating, specialFeatureRarity);

            if (extractedPersonality != null) {
                item.Personality = extractedPersonality;
            }
        }

        // The new feature changes what rarity and price derive from, so both are recomputed in
        // that order and the description is reset.
        item.AssignFinalRarity();

        item.AssignFinalPrice();

        item.ResetDescription();
    }

    /// <summary>
    /// The counterfeit event modifier is a percentage turned into a fraction and subtracted from
    /// the rarity's authentic chance: a modifier of 20 lowers it by 0.2. Without a GameManager no
    /// modifier applies.
    /// </summary>
    private static bool GenerateItemAuthenticity(Rarity rarity) {
        float counterfeitEventModifier = 0f;
        if (GameManager.Instance != null) {
            counterfeitEventModifier = GameManager.Instance.GetDirectEventModifier(EventEffect.FALSE_MOD) / 100f;
        }

        return Utils.probabilityCheck(rarity.getAuthenticProbabilityRange() - counterfeitEventModifier);
    }
}
