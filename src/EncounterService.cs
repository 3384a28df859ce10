/*
 * Decides which scripted encounter, if any, appears on a game day. It also tests the conditions
 * that gate encounters and their dialogue choices, and applies a chosen dialogue option's effects
 * to the shared game state. GenerateEncounter first offers a priority encounter, then asks
 * CheckEncounterProbability whether today is the stored next-encounter day, then filters each
 * stored encounter through IsValidEncounter and picks one using the Frequency weights. Conditions
 * are read from GameManager, ShopManager, PCManager and the reputation helpers, and effects write
 * back to the same singletons. Several effects are composites that call ResolveDialogueEffect
 * again with simpler keys. Every condition or effect value arrives as a string and is parsed
 * according to its key.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


    /// <summary>
    /// Keys of an encounter's condition map. CheckEncounterConditions tests each key against its
    /// string value, and every key in a map must pass. NONE has no case there, so it reaches the
    /// default branch and throws.
    /// </summary>
    public enum EncounterConditionKey
    {
        NONE,
        OUTCOME,
        NOT_OUTCOME,
        ENCOUNTER,
        DAY_PASSED,
        CASH,
        REPUTATION, // if reputation string is equal to level + s ("EMPTY", "LOW", "MIDDLE", "HIGH")
        REPUTATION_MIN, // if reputation level >= value
        REPUTATION_MAX,// if reputation level <= value
        /// <summary>
        /// Its value is a minimum item count; the inventory must hold at least that many items.
        /// </summary>
        ITEM,
        HAS_FAKES,
        HAS_NO_FAKES,
        /// <summary>
        /// Its value is read as a minimum total employee count, not as a yes/no flag.
        /// </summary>
        HAS_EMP,
        /// <summary>
        /// These rarity keys and HAS_A_BRAINWASHER ignore their value; only the presence or absence
        /// of a matching item or employee is checked.
        /// </summary>
        HAS_EPIC_ITEM, 
        HAS_NO_EPIC_ITEMS, 
        HAS_LEGENDARY_ITEM, 
        HAS_NO_LEGENDARY_ITEMS, 
        HAS_MYTHIC_ITEM,
        HAS_NO_MYTHIC_ITEMS,
        HAS_A_BRAINWASHER,
        /// <summary>
        /// MIN_LEVEL and MAX_LEVEL compare the level cast to int against the parsed value, and both
        /// bounds are inclusive.
        /// </summary>
        MIN_LEVEL,
        MAX_LEVEL
    }

    /// <summary>
    /// Keys of a single dialogue-choice condition, evaluated one at a time by
    /// IsDialogueChoiceConditionVerified. NONE always passes.
    /// </summary>
    public enum DialogueChoiceConditionKey
    {
        NONE,
        HAS_BRAINWASHER_POWER,
        HAS_CASH,
        HAS_FAKES,
        HAS_NO_FAKES,
        MIN_LEVEL,
        MAX_LEVEL,
        HAS_EPIC_ITEMS,
        HAS_NO_EPIC_ITEMS,
        HAS_LEGENDARY_ITEMS,
        HAS_NO_LEGENDARY_ITEMS,
        HAS_MYTHIC_ITEMS,
        HAS_NO_MYTHIC_ITEMS,
        HAS_CHARISMA,
        HAS_COMPETENCE,
        HAS_INSIGHT,
        HAS_LUCK,
        OUTCOME,
        NOT_OUTCOME,
        REPUTATION_MIN,
        REPUTATION_MAX,
        IS_PREMIUM,
        IS_NOT_PREMIUM,
        HAS_ITEM,
        HAS_NOT_ITEM
    }

    /// <summary>
    /// Keys of the effects that ResolveDialogueEffect applies when a dialogue choice is taken. How
    /// the string value is read depends on the key.
    /// </summary>
    public enum DialogueChoiceEffectKey
    {
        NONE,
        /// <summary>
        /// The value is passed to Utils.GetCashByLevel, so the actual amount scales with the
        /// current level.
        /// </summary>
        LOSE_LEVEL_CASH, // value = 1k, 3k, 5k, 10k
        GAIN_LEVEL_CASH,// value = 1k, 3k, 5k, 10k
        GAIN_CASH,// value = amount
        OUTCOME, // value = encounterOutcome
        MOD_QUEUE_2_WEEKS,// value = valueMax 
        LOSE_ITEM,// value = nb_of_items to lose
        LOSE_MOST_VALUABLE_ITEM,
        CONSUME_BRAINWASH,
        RESET_ENCOUNTER, // value = encounter to reset
        LOSE_ALL_ITEMS,
        LOSE_FAKES_FOR_CASH,
        CHANGE_REPUTATION,//value = reputation changes (+5, -5)
        RESOLVE_MAFIA1_KO, 
        RESOLVE_MAFIA_BOSS_DENIAL,
        RESOLVE_BOSS_IN_JAIL,
        REMOVE_OUTCOME,// value = encounterOutcome
        CREATE_MAFIA_FAKE,
        PAY_MAFIA_FOR_FAKE,
        THROW_FAKES_AWAY,
        RESOLVE_MAFIA_NO_MORE_PROTECTION,
        WIN_ITEM,// value = nb_of_items, 
        /// <summary>
        /// These two keys split a level-scaled 1000 or 3000 evenly over the number of items in the
        /// value, and the player pays each share.
        /// </summary>
        WIN_ITEM_FOR_1K_LC,// value =1, 
        WIN_ITEM_FOR_3K_LC,// value =1, 
        WIN_RARE_ITEM,// value = nb_of_items,
        LOSE_ALL_EMP,
        RESOLVE_MAFIA_BOSS3_PAID,
        RESOLVE_TURRETS_INSTALLED,
        LOSE_BRAINWASHERS,
        RESET_POLICE_PATROL, // value is id of required encounters for which choices have to be reset (maxLvTime with account, badLc, unauthorized, theft, inspection)
        RESOLVE_POLICE_PATROL_OK,
        RESOLVE_POLICE_PATROL_REMOVED
    }
/// <summary>
/// Stateless static service: every piece of state it reads or changes lives on the GameManager,
/// ShopManager, PCManager, NPCQueue and TradeManager singletons.
/// </summary>
public class EncounterService
{


    /// <summary>
    /// Up to and including this day, CheckEncounterProbability returns false. Priority encounters
    /// are found before that check, so they can still appear on these days.
    /// </summary>
    public const int DAYS_WITHOUT_ENCOUNTERS = 1;
    /// <summary>
    /// This and the next constant are the range handed to the normal-distribution draw that sets
    /// the gap until the next scheduled encounter day.
    /// </summary>
    public const int MIN_DAYS_TO_NEW_ENCOUNTER = 5;
    public const int MAX_DAYS_TO_NEW_ENCOUNTER = 13;
    /// <summary>
    /// GenerateEncounter also uses this value as the sentinel meaning no editor test encounter is
    /// selected.
    /// </summary>
    public const int RESET_NEXT_ENCOUNTER_DAY = -1;
    /// <summary>
    /// Encounter id that GenerateEncounter refuses to return when it is the only valid candidate.
    /// Among several candidates it can still be picked.
    /// </summary>
    private const int DA_BOSS_REVENGE_ID = 17;
    /// <summary>
    /// Id given to the queue-modifier DirectEvent created by MOD_QUEUE_2_WEEKS.
    /// </summary>
    private const int MOD_QUEUE_WEEK_EVENT_ID = -1;


    /// <summary>
    /// Returns true only on the scheduled NextEncounterDay. When that day is already behind the
    /// current day, it draws a new gap, stores the new day and returns false. As a result, the day
    /// a schedule is drawn never has an encounter itself. Example: on day 8 with NextEncounterDay
    /// 3, a draw of 6.2 rounds up to 7, so NextEncounterDay becomes 15. Days 9 to 14 return false
    /// and day 15 returns true. On day 16 the stored day is behind again, so a new one is drawn.
    /// </summary>
    public static bool CheckEncounterProbability(int currentDay)
    {
        // Editor-only override from the NPCQueue inspector that forces an encounter every day.
        if (Application.isEditor && NPCQueue.Instance != null && NPCQueue.Instance.EncountersEveryDay) return true;

        if (currentDay <= DAYS_WITHOUT_ENCOUNTERS) return false;

        // A future scheduled day means waiting. Only a day already passed falls through to
        // rescheduling below.
        if (GameManager.Instance.Game.NextEncounterDay == currentDay) return true;
        else if (GameManager.Instance.Game.NextEncounterDay > currentDay) return false;


        float daysToNextEncounterFloat = RandomFromDistribution.RandomRangeNormalDistribution(MIN_DAYS_TO_NEW_ENCOUNTER, MAX_DAYS_TO_NEW_ENCOUNTER, RandomFromDistribution.ConfidenceLevel_e._95);
        // Rounding up keeps any fractional draw at a full day or more; a draw of 5.1 becomes 6.
        int daysToNextEncounter = Mathf.CeilToInt(daysToNextEncounterFloat);
        
        GameManager.Instance.Game.NextEncounterDay = currentDay + daysToNextEncounter;    
        Debug.Log("Setting NextEncounterDay to " + GameManager.Instance.Game.NextEncounterDay);

        return false;
    }

    /// <summary>
    /// Returns today's encounter or null. The order is: editor test id, then a priority encounter,
    /// then the day schedule, then a weighted pick among the valid encounters. A priority hit
    /// returns before CheckEncounterProbability runs, so no rescheduling happens on that day.
    /// </summary>
    public static Encounter GenerateEncounter()
    {
        // In the editor, a test id other than the sentinel is returned directly, with no validity
        // or schedule checks.
        if (Application.isEditor && NPCQueue.Instance !=null && NPCQueue.Instance.EncounterIdToTest !=RESET_NEXT_ENCOUNTER_DAY) {
            return DatabaseManager.Instance.GetDataService().FindEncounter(NPCQueue.Instance.EncounterIdToTest);
        }

        Encounter priorityEncounter = FindHasPriorityEncounter();
        if (priorityEncounter != null) {
            Debug.Log("Returning priority encounter id " + priorityEncounter.Id);
            return priorityEncounter;
        }


        // Reaching here means no priority encounter is valid. This call may also move
        // NextEncounterDay forward as a side effect.
        if (!CheckEncounterProbability(GameManager.Instance.Game.Day)) {
            return null;
        }

        List<Encounter> validEncounters = new List<Encounter>();
        foreach (Encounter e in DatabaseManager.Instance.GetDataService().FindAllEncounter())
        {
            if (IsValidEncounter(e))
            {
                validEncounters.Add(e);
            }
        }

        // Zero or one candidate is reported to analytics separately from the general count, which
        // helps track when the encounter pool runs dry.
        if (validEncounters.Count == 0) {
            Debug.Log("No valid encounter with current conditions");
            AnalyticsService.NoAvailableEncounters(GameManager.Instance.Game.Day);
            return null;
        }
        else if (validEncounters.Count == 1) {
            int eId = validEncounters.ElementAt(0).Id;
            Debug.Log("Only one valid encounter with current conditions: " + eId);
            AnalyticsService.OnlyOneAvailableEncounter(GameManager.Instance.Game.Day, eId);
            // If the sole candidate is the boss-revenge encounter, null is returned instead, so
            // that encounter is never forced as the only option.
            if(eId == DA_BOSS_REVENGE_ID)
            {
                Debug.LogWarning("Only da boss revenge is a valid encounter, returning null");
                return null;
            }
        }
        else {
            AnalyticsService.AvailableEncounters(validEncounters.Count);
        }


        // The weights are built in the same order as validEncounters, because the returned index
        // is used directly into that list.
        List<float> weightList = new List<float>();
        foreach (Encounter e in validEncounters)
        {
            weightList.Add(e.Frequency);
        }
        int rng = RandomFromDistribution.RandomChoiceFollowingDistribution(weightList);

        return validEncounters.ElementAt(rng);        
    }

    /// <summary>
    /// Same filtering and weighted pick as GenerateEncounter, but limited to encounters flagged
    /// HasPriority. Returns null when none of them is valid.
    /// </summary>
    private static Encounter FindHasPriorityEncounter()
    {
        List <Encounter> validPriorityEncounters= new List<Encounter>();
        foreach (Encounter e in DatabaseManager.Instance.GetDataService().FindAllEncounter())
        {
            if (e.HasPriority && IsValidEncounter(e))
            {
                validPriorityEncounters.Add(e);
            }
        }
        if (validPriorityEncounters == null || validPriorityEncounters.Count == 0) {
            return null;
        }

        List<float> weightList = new List<float>();
        foreach (Encounter e in validPriorityEncounters)
        {
            weightList.Add(e.Frequency);
        }
        int rng = RandomFromDistribution.RandomChoiceFollowingDistribution(weightList);

        return validPriorityEncounters.ElementAt(rng);
    }

    /// <summary>
    /// An encounter the game has already completed is excluded. An empty condition map makes the
    /// encounter always valid.
    /// </summary>
    private static bool IsValidEncounter(Encounter encounter)
    {
        if (GameManager.Instance.Game.HasCompletedEncounter(encounter.Id))
        {
            return false;
        }
        else if (encounter.ConditionMap.Count == 0)
        {
            return true;
        }
        else
        {
            return CheckEncounterConditions(encounter.ConditionMap);   
        }
    }

    /// <summary>
    /// The map's conditions are ANDed together, and the first failing key returns false. Because
    /// the keys come from a dictionary, each key appears at most once, so a map cannot require two
    /// different outcomes. Numeric values go through int.Parse, which throws on non-numeric text.
    /// </summary>
    private static bool CheckEncounterConditions(Dictionary<EncounterConditionKey, string> conditionMap)
    { 

        foreach(EncounterConditionKey cKey in conditionMap.Keys)
        {
            string value = conditionMap[cKey];
            switch (cKey)
            {
                case EncounterConditionKey.OUTCOME:
                    // GetEncounterOutcome turns the value text into the outcome to look up in the
                    // game's recorded outcomes.
                    if (!GameManager.Instance.Game.HasEncounterOutcome(EncounterOutcomeMethods.GetEncounterOutcome(value))) 
                        return false;
                    break;
                case EncounterConditionKey.NOT_OUTCOME:
                    if (GameManager.Instance.Game.HasEncounterOutcome(EncounterOutcomeMethods.GetEncounterOutcome(value))) 
                        return false;
                    break;
                case EncounterConditionKey.ENCOUNTER:
                    if (!GameManager.Instance.Game.HasCompletedEncounter(int.Parse(value))) 
                        return false;
                    break;
                case EncounterConditionKey.DAY_PASSED:
                    // DAY_PASSED and CASH are inclusive minimums; a value of 10 passes on day 10.
                    if (GameManager.Instance.Game.Day < int.Parse(value)) 
                        return false;
                    break;
                case EncounterConditionKey.CASH:
                    if (GameManager.Instance.Game.Cash < int.Parse(value)) 
                        return false;
                    break;
                case EncounterConditionKey.REPUTATION:
                    // Exact string comparison against the enum name of the current reputation
                    // level, so the case of the value must match.
                    if (PCReputationMethods.GetReputationLevel(GameManager.Instance.Game.Reputation).ToString() != value) 
                        return false;
                    break;
                case EncounterConditionKey.REPUTATION_MIN:
                    // Compares reputation levels by their enum ordering. GetPCReputationFromText
                    // converts the value text to a level first.
                    if (PCReputationMethods.GetReputationLevel(GameManager.Instance.Game.Reputation) < PCReputationMethods.GetPCReputationFromText(value)) 
                        return false;
                    break;
                case EncounterConditionKey.REPUTATION_MAX:                  
                    if (PCReputationMethods.GetReputationLevel(GameManager.Instance.Game.Reputation) > PCReputationMethods.GetPCReputationFromText(value)) 
                        return false;
                    break;
                case EncounterConditionKey.ITEM:
                    if (ShopManager.Instance.GetNumberOfItemsInInventory() < int.Parse(value)) 
                        return false;
                    break;
                case EncounterConditionKey.HAS_FAKES:
                    if (!ShopManager.Instance.HasKnownFakesInInventory()) 
                        return false;
                    break;
                case EncounterConditionKey.HAS_NO_FAKES:
                    if (ShopManager.Instance.HasKnownFakesInInventory()) 
                        return false;
                    break;
                case EncounterConditionKey.HAS_EMP:
                    if (ShopManager.Instance.TotalEmployeeCount() < int.Parse(value)) 
                        return false;
                    break;
                case EncounterConditionKey.HAS_EPIC_ITEM:
                if (!ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.EPIC)) 
                    return false;
                break;
                case EncounterConditionKey.HAS_NO_EPIC_ITEMS:
                if (ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.EPIC)) 
                    return false;
                break;
                case EncounterConditionKey.HAS_LEGENDARY_ITEM:
                if (!ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.LEGENDARY)) 
                    return false;
                break;
                case EncounterConditionKey.HAS_NO_LEGENDARY_ITEMS:
                if (ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.LEGENDARY)) 
                    return false;
                break;
                case EncounterConditionKey.HAS_MYTHIC_ITEM:
                    if (!ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.MYTHIC)) 
                        return false;
                    break;
                case EncounterConditionKey.HAS_NO_MYTHIC_ITEMS:
                    if (ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.MYTHIC)) 
                        return false;
                    break;
                case EncounterConditionKey.HAS_A_BRAINWASHER:
                    if (!ShopManager.Instance.HasEmployee(EmployeeType.BRAINWASHER)) 
                        return false;
                    break;
                case EncounterConditionKey.MIN_LEVEL:
                if ((int)GameManager.Instance.Game.Level < int.Parse(value)) 
                    return false;
                break;
                case EncounterConditionKey.MAX_LEVEL:
                if ((int)GameManager.Instance.Game.Level > int.Parse(value)) 
                    return false;
                break;
                default:
                    // NONE and any key added without a case land here and throw, which aborts the
                    // whole validity scan.
                    throw new UnityException("IsValidEncounter: Unhandled EncounterConditionKey " + cKey);
            }
        }
        return true;
    }


    /// <summary>
    /// Evaluates one dialogue-choice condition against current state. Numeric thresholds use &gt;=
    /// except HAS_NOT_ITEM, which uses &lt;, so HAS_ITEM and HAS_NOT_ITEM with the same value are
    /// exact opposites. Example with value 3: three items make HAS_ITEM true and HAS_NOT_ITEM
    /// false.
    /// </summary>
    public static bool IsDialogueChoiceConditionVerified(DialogueChoiceConditionKey conditionKey, string value)
    {
        switch (conditionKey)
        {
            case DialogueChoiceConditionKey.NONE:
                return true;
            case DialogueChoiceConditionKey.HAS_BRAINWASHER_POWER:
                // Needs at least one brainwash charge; the value is ignored.
                return GameManager.Instance.Game.BrainwashAvailable > 0;
            case DialogueChoiceConditionKey.HAS_CASH:
                return GameManager.Instance.Game.Cash >= int.Parse(value);
            case DialogueChoiceConditionKey.HAS_FAKES:
                return ShopManager.Instance.HasKnownFakesInInventory();
            case DialogueChoiceConditionKey.HAS_NO_FAKES:
                return !ShopManager.Instance.HasKnownFakesInInventory();
            case DialogueChoiceConditionKey.MIN_LEVEL:
                return (int)GameManager.Instance.Game.Level >= int.Parse(value);          
            case DialogueChoiceConditionKey.MAX_LEVEL:
                return (int)GameManager.Instance.Game.Level <= int.Parse(value);
            case DialogueChoiceConditionKey.HAS_EPIC_ITEMS:
                return ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.EPIC);    
            case DialogueChoiceConditionKey.HAS_NO_EPIC_ITEMS:
                return !ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.EPIC);
            case DialogueChoiceConditionKey.HAS_LEGENDARY_ITEMS:
                return ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.LEGENDARY);
            case DialogueChoiceConditionKey.HAS_NO_LEGENDARY_ITEMS:
                return !ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.LEGENDARY);
            case DialogueChoiceConditionKey.HAS_MYTHIC_ITEMS:
                return ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.MYTHIC);
            case DialogueChoiceConditionKey.HAS_NO_MYTHIC_ITEMS:
                return !ShopManager.Instance.HasItemInInventoryWithRarity(Rarity.MYTHIC);
            case DialogueChoiceConditionKey.HAS_CHARISMA:
                // The skill checks compare PCManager's current skill value with an inclusive
                // minimum.
                return PCManager.Instance.GetCurrentSkill(PCSkill.CHARISMA) >= int.Parse(value);
            case DialogueChoiceConditionKey.HAS_COMPETENCE:
                return PCManager.Instance.GetCurrentSkill(PCSkill.COMPETENCE) >= int.Parse(value);
            case DialogueChoiceConditionKey.HAS_INSIGHT:
                return PCManager.Instance.GetCurrentSkill(PCSkill.INSIGHT) >= int.Parse(value);
            case DialogueChoiceConditionKey.HAS_LUCK:
                return PCManager.Instance.GetCurrentSkill(PCSkill.LUCK) >= int.Parse(value);
            case DialogueChoiceConditionKey.OUTCOME:
                return GameManager.Instance.Game.HasEncounterOutcome(EncounterOutcomeMethods.GetEncounterOutcome(value));        
            case DialogueChoiceConditionKey.NOT_OUTCOME:
                return !GameManager.Instance.Game.HasEncounterOutcome(EncounterOutcomeMethods.GetEncounterOutcome(value));
            case DialogueChoiceConditionKey.REPUTATION_MIN:
                return PCReputationMethods.GetReputationLevel(GameManager.Instance.Game.Reputation) >= PCReputationMethods.GetPCReputationFromText(value);
            case DialogueChoiceConditionKey.REPUTATION_MAX:                  
                return PCReputationMethods.GetReputationLevel(GameManager.Instance.Game.Reputation) <= PCReputationMethods.GetPCReputationFromText(value);
            case DialogueChoiceConditionKey.IS_PREMIUM:         
                return true;
            case DialogueChoiceConditionKey.IS_NOT_PREMIUM:
                return false;
            case DialogueChoiceConditionKey.HAS_ITEM:
                return ShopManager.Instance.GetNumberOfItemsInInventory() >= int.Parse(value);
            case DialogueChoiceConditionKey.HAS_NOT_ITEM:
                return ShopManager.Instance.GetNumberOfItemsInInventory() < int.Parse(value);
            default:
                throw new UnityException("DialogueChoiceConditionKey " + conditionKey + " not handled in DialogueChoiceConditionVerified");
        }

    }

    /// <summary>
    /// Applies one effect to game state. Composite keys call this method again with simpler keys,
    /// so each nested step is logged and dispatched through this same switch. NONE does nothing,
    /// and any unlisted key throws.
    /// </summary>
    public static void ResolveDialogueEffect(DialogueChoiceEffectKey effectKey, string effectValue)
    {
        Debug.Log("ResolveDialogueEffect - " + effectKey + " - " + effectValue);
        switch (effectKey)
        {
            case DialogueChoiceEffectKey.LOSE_LEVEL_CASH:
                ChangeCashByLevel(int.Parse(effectValue), false);
                break;
            case DialogueChoiceEffectKey.GAIN_LEVEL_CASH:
                ChangeCashByLevel(int.Parse(effectValue), true);
                break;
            case DialogueChoiceEffectKey.GAIN_CASH:
                GameManager.Instance.Game.Earn(int.Parse(effectValue));
                break;
            case DialogueChoiceEffectKey.OUTCOME:
                // The outcome is logged to analytics with the current day, cash and item count
                // before it is recorded in the game.
                AnalyticsService.Outcome(effectValue, GameManager.Instance.Game.Day, GameManager.Instance.Game.Cash, ShopManager.Instance.GetNumberOfItemsInInventory());
                GameManager.Instance.Game.AddEncounterOutcome(EncounterOutcomeMethods.GetEncounterOutcome(effectValue));
                break;
            case DialogueChoiceEffectKey.MOD_QUEUE_2_WEEKS:
                // Adds a 14-day queue modifier whose ValueMax comes from the effect value. It
                // always uses the fixed event id.
                DirectEvent queueEvent = new DirectEvent();
                queueEvent.Id = MOD_QUEUE_WEEK_EVENT_ID;
                queueEvent.Effect = EventEffect.QUEUE_MOD;
                queueEvent.ValueMax = int.Parse(effectValue);
                queueEvent.Life = 14;
                GameManager.Instance.Game.DirectEventList.Add(queueEvent);
                break;
            case DialogueChoiceEffectKey.LOSE_ITEM:
                ShopManager.Instance.RemoveRandomItem(int.Parse(effectValue));
                break;
            case DialogueChoiceEffectKey.LOSE_MOST_VALUABLE_ITEM:
                ShopManager.Instance.RemoveMostValuableItem();
                break;
            case DialogueChoiceEffectKey.CONSUME_BRAINWASH:
                GameManager.Instance.ConsumeBrainwash();
                break;
            case DialogueChoiceEffectKey.RESET_ENCOUNTER:
                GameManager.Instance.ResetEncounter(int.Parse(effectValue));
                break;
            case DialogueChoiceEffectKey.LOSE_ALL_ITEMS:
                ShopManager.Instance.RemoveAllItems();
                break;
            case DialogueChoiceEffectKey.LOSE_FAKES_FOR_CASH:
                ShopManager.Instance.SellAllFakesToPolice();
                break;
            case DialogueChoiceEffectKey.CHANGE_REPUTATION:
                GameManager.Instance.ChangeReputation(int.Parse(effectValue));
                break;
            case DialogueChoiceEffectKey.RESOLVE_MAFIA1_KO:
                ResolveMafia1KO();
                break;
            case DialogueChoiceEffectKey.RESOLVE_MAFIA_BOSS_DENIAL:
                ResolveMafiaBossDenial(effectValue);
                break;
            case DialogueChoiceEffectKey.RESOLVE_BOSS_IN_JAIL:
                ResolveBossInJail(effectValue);
                break;
            case DialogueChoiceEffectKey.REMOVE_OUTCOME:
                GameManager.Instance.Game.RemoveEncounterOutcome(EncounterOutcomeMethods.GetEncounterOutcome(effectValue));
                break;
            case DialogueChoiceEffectKey.CREATE_MAFIA_FAKE:
                CreateFakeForMafia();
                break;
            case DialogueChoiceEffectKey.PAY_MAFIA_FOR_FAKE:
                // Reads the customer at the front of the visible queue. The item and estimated
                // price set earlier by CREATE_MAFIA_FAKE for that same customer become the
                // purchase.
                NPCAssetInfo currentNPCInfo = NPCQueue.Instance.VisibleCustomerQueue.ElementAt(0).Info;
                ShopManager.Instance.BuyFakeFromMafia(currentNPCInfo.Npc.Item, currentNPCInfo.PcItemEstimatedPrice);
                break;
            case DialogueChoiceEffectKey.THROW_FAKES_AWAY:
                ShopManager.Instance.RemoveAllFakes();
                break;
            case DialogueChoiceEffectKey.RESOLVE_MAFIA_NO_MORE_PROTECTION:
                ResolveMafiaNoMoreProtection();
                break;
            case DialogueChoiceEffectKey.WIN_ITEM:
            case DialogueChoiceEffectKey.WIN_ITEM_FOR_1K_LC:
            case DialogueChoiceEffectKey.WIN_ITEM_FOR_3K_LC:            
                // WIN_ITEM gives items for free (price 0). The LC variants charge a share of a
                // level-scaled amount. Example: if GetCashByLevel returns 3000 and the value is 3,
                // each item costs 1000 and the player pays 1000 three times. With value 2 and a
                // scaled 1000, integer division gives 500 each.
                int buyingPrice = 0;
                switch(effectKey)
                {
                    case DialogueChoiceEffectKey.WIN_ITEM_FOR_1K_LC:   
                        // A value of 0 makes this division throw DivideByZeroException before any
                        // item is created.
                        buyingPrice = Utils.GetCashByLevel(1000, GameManager.Instance.Game.Level) / int.Parse(effectValue);
                        break;
                    case DialogueChoiceEffectKey.WIN_ITEM_FOR_3K_LC:                      
                        buyingPrice = Utils.GetCashByLevel(3000, GameManager.Instance.Game.Level) / int.Parse(effectValue);
                        break;
                    default: 
                        break;
                }
                // The value is parsed again on each pass through the loop. A value of 0 means no
                // items are added.
                for(int i=0; i < int.Parse(effectValue); i++) 
                {
                    // Items are generated at the current level with rarity capped at RARE.
                    Item newItem = ItemGeneratorService.generateNewItemOfMaxRarity(GameManager.Instance.Game.Level, Rarity.RARE);
                    // Payment happens before the item is added, and the same price is recorded on
                    // the item as its purchase price along with the player's estimate.
                    GameManager.Instance.Game.Pay(buyingPrice);
                    ShopManager.Instance.AddItem(newItem, buyingPrice, PCManager.Instance.EstimatePriceForItem(newItem));
                }
                break;
            case DialogueChoiceEffectKey.WIN_RARE_ITEM:
                for(int i=0; i < int.Parse(effectValue); i++) 
                {
                    // Free items whose rarity lies between RARE and EPIC, recorded with a purchase
                    // price of 0.
                    Item newItem = ItemGeneratorService.generateNewItemOfMinAndMaxRarity(GameManager.Instance.Game.Level, Rarity.RARE, Rarity.EPIC);
                    ShopManager.Instance.AddItem(newItem, 0, PCManager.Instance.EstimatePriceForItem(newItem));
                }
                break;
            case DialogueChoiceEffectKey.LOSE_ALL_EMP:
                ShopManager.Instance.LoseAllEmployees();
                break;
            case DialogueChoiceEffectKey.RESOLVE_MAFIA_BOSS3_PAID:
                ResolveMafiaBoss3Paid();
                break;
            case DialogueChoiceEffectKey.RESOLVE_TURRETS_INSTALLED:
                ResolveTurretsInstalled();
                break;
            case DialogueChoiceEffectKey.LOSE_BRAINWASHERS:
                ShopManager.Instance.LoseAllEmployeesOfType(EmployeeType.BRAINWASHER);
                break;
            case DialogueChoiceEffectKey.RESET_POLICE_PATROL:
                ResetPolicePatrol(effectValue);
                break;
            case DialogueChoiceEffectKey.RESOLVE_POLICE_PATROL_OK:
                ResolvePolicePatrolOk();
                break;
            case DialogueChoiceEffectKey.RESOLVE_POLICE_PATROL_REMOVED:
                ResolvePolicePatrolRemoved();
                break;
            case DialogueChoiceEffectKey.NONE:
                break;
            default:
                throw new UnityException("DialogueChoiceEffectKey "+ effectKey +" not handled in ResolveDialogueEffect");
        }
    }

    /// <summary>
    /// Scales the value by the current level through Utils.GetCashByLevel, then earns or pays that
    /// amount.
    /// </summary>
    private static void ChangeCashByLevel(int value, bool gain)
    {
        int cashValue = Utils.GetCashByLevel(value, GameManager.Instance.Game.Level);
        if (gain) GameManager.Instance.Game.Earn(cashValue);
        else GameManager.Instance.Game.Pay(cashValue);
    }
   
    /// <summary>
    /// Removes MAFIA1_OK, then records the first boss stage not yet reached, in the order BOSS1,
    /// BOSS2, BOSS3. Example: holding only MAFIA_BOSS1 adds MAFIA_BOSS2. When all three are held,
    /// only the removal happens.
    /// </summary>
    private static void ResolveMafia1KO()
    {
        ResolveDialogueEffect(DialogueChoiceEffectKey.REMOVE_OUTCOME, EncounterOutcome.MAFIA1_OK.ToString());  
        if (!GameManager.Instance.Game.HasEncounterOutcome(EncounterOutcome.MAFIA_BOSS1)) {
            ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.MAFIA_BOSS1.ToString());  
        }
        else if (!GameManager.Instance.Game.HasEncounterOutcome(EncounterOutcome.MAFIA_BOSS2)) {
            ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.MAFIA_BOSS2.ToString());  
        }
        else if (!GameManager.Instance.Game.HasEncounterOutcome(EncounterOutcome.MAFIA_BOSS3)) {
            ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.MAFIA_BOSS3.ToString());  
        }
    }

    /// <summary>
    /// The value is a reputation change applied first; then both MAFIA1_OK and FIGHT_DA_BOSS are
    /// recorded.
    /// </summary>
    private static void ResolveMafiaBossDenial(string value)
    {
        ResolveDialogueEffect(DialogueChoiceEffectKey.CHANGE_REPUTATION, value);      
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.MAFIA1_OK.ToString());       
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.FIGHT_DA_BOSS.ToString());    
    }

    /// <summary>
    /// Records the jail outcome together with its description outcome.
    /// </summary>
    private static void ResolveBossInJail(string value)
    {
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.BOSS_IN_JAIL.ToString());    
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.BOSS_IN_JAIL_DESCRIPTION.ToString());    
    }
    
    /// <summary>
    /// Records MAFIA1_OK together with BOSS3_PAID.
    /// </summary>
    private static void ResolveMafiaBoss3Paid()
    {
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.MAFIA1_OK.ToString());       
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.BOSS3_PAID.ToString());       
    }

    /// <summary>
    /// Generates a VERY_GOOD item of UNCOMMON to EPIC rarity and attaches it to the front customer
    /// of the visible queue. That customer's item is marked as a recognized fake, and the estimate
    /// is stored on both the NPC and TradeManager so the trade uses that price. The queue must not
    /// be empty, because ElementAt(0) throws otherwise. The first balloon found in the scene is
    /// then asked to show the scan.
    /// </summary>
    private static void CreateFakeForMafia()
    { 
        Item newItem = ItemGeneratorService.generateNewItemOfMinAndMaxRarity(GameManager.Instance.Game.Level, Rarity.UNCOMMON, Rarity.EPIC, Quality.VERY_GOOD, false);
        int perceivedPrice = PCManager.Instance.EstimatePriceForItem(newItem);

        NPCAsset currentNPC = NPCQueue.Instance.VisibleCustomerQueue.ElementAt(0);
        currentNPC.Info.Npc.Item = newItem;
        currentNPC.Info.PcItemFakeRecognized = true;
        currentNPC.Info.PcItemEstimatedPrice = perceivedPrice;
        TradeManager.Instance.EstimatedPrice = perceivedPrice;
        
        NPCBaloon balloon = Object.FindObjectOfType<NPCBaloon>();
        balloon.ShowScanItem(currentNPC);
    }

    /// <summary>
    /// Replaces MAFIA1_OK with NO_MORE_MAFIA_PROTECTION.
    /// </summary>
    private static void ResolveMafiaNoMoreProtection()
    {
        ResolveDialogueEffect(DialogueChoiceEffectKey.REMOVE_OUTCOME, EncounterOutcome.MAFIA1_OK.ToString());    
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.NO_MORE_MAFIA_PROTECTION.ToString());       
    }

    /// <summary>
    /// Records BOSS_IN_JAIL together with RANDAL_TURRETS_INSTALLED.
    /// </summary>
    private static void ResolveTurretsInstalled()
    {
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.BOSS_IN_JAIL.ToString());       
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.RANDAL_TURRETS_INSTALLED.ToString());       
    }

    /// <summary>
    /// The value is a '|'-separated list of encounter ids; for example, "12|15|20" resets
    /// encounters 12, 15 and 20 in that order. Each id goes through RESET_ENCOUNTER's int.Parse, so
    /// an empty segment, as left by a trailing '|', throws. Both police-patrol result outcomes are
    /// removed afterwards.
    /// </summary>
    private static void ResetPolicePatrol(string encounterIdList)
    {
        List<string> encounterIdOrganizedList = encounterIdList.Split('|').ToList();
        foreach(string encounterId in encounterIdOrganizedList) 
        {
            ResolveDialogueEffect(DialogueChoiceEffectKey.RESET_ENCOUNTER, encounterId);     
        }
        ResolveDialogueEffect(DialogueChoiceEffectKey.REMOVE_OUTCOME, EncounterOutcome.NO_MORE_POLICE_PATROL.ToString());           
        ResolveDialogueEffect(DialogueChoiceEffectKey.REMOVE_OUTCOME, EncounterOutcome.POLICE_PATROL_NOT_REMOVED.ToString());          
    }

    /// <summary>
    /// Records BOSS_IN_JAIL together with POLICE_PATROL_OK.
    /// </summary>
    private static void ResolvePolicePatrolOk()
    {
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.BOSS_IN_JAIL.ToString());       
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.POLICE_PATROL_OK.ToString());       
    }
    
    /// <summary>
    /// Removes BOSS_IN_JAIL, then records POLICE_PATROL_REMOVED.
    /// </summary>
    private static void ResolvePolicePatrolRemoved()
    {
        ResolveDialogueEffect(DialogueChoiceEffectKey.REMOVE_OUTCOME, EncounterOutcome.BOSS_IN_JAIL.ToString());       
        ResolveDialogueEffect(DialogueChoiceEffectKey.OUTCOME, EncounterOutcome.POLICE_PATROL_REMOVED.ToString());       
    }

}
