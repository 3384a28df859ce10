/*
 * Simulates the encounter schedule and the choice of encounter for a player profile set in the
 * Inspector, and logs the results. Start walks daysToTest days through CheckEncounterProbability,
 * whose state in nextEncounterDay decides which days get an encounter. GenerateEncounter then
 * fills validConditionMap from the profile fields and loads every encounter once. For
 * numberOfIterations rounds it filters them with HasCompletedEncounter and IsValidEncounter,
 * prefers priority encounters, and picks one weighted by Frequency. LogResults prints the
 * conditions used and the pick counts, most frequent first.
 */
using UnityEngine;
using System.Collections.Generic;
using RandomUtility;
using System.Linq;

public class MassiveEncounterTest : MonoBehaviour
{
    /// <summary>
    /// Start does nothing unless this is ticked.
    /// </summary>
    public bool go;
    public int daysToTest = 1000;
    public int numberOfIterations = 1000;

    /// <summary>
    /// The profile fields below feed validConditionMap and the level checks, and they are read only
    /// once when GenerateEncounter starts.
    /// </summary>
    public int level = 1;
    public int cash = 10000;
    public int itemsOwned = 5;
    public PCReputation reputation = PCReputation.HONEST;
    /// <summary>
    /// A value of -1 means the condition key is left out of the map, so any HAS_FAKES condition
    /// fails and any HAS_NO_FAKES condition passes; 0 or more adds the key.
    /// </summary>
    public int fakesOwned = -1;
    public int empOwned = -1;
    public bool epicItemOwned = false;
    public bool legendaryItemOwned = false;
    public bool mythicItemOwned = false;
    public bool hasABrainwasher = false;

    /// <summary>
    /// Outcomes the profile counts as already reached, checked by the OUTCOME and NOT_OUTCOME
    /// conditions.
    /// </summary>
    [SerializeField]
    private List<EncounterOutcome> validEncounterOutcomeList = new List<EncounterOutcome>();
    [SerializeField]
    private Dictionary<EncounterConditionKey, string> validConditionMap = new Dictionary<EncounterConditionKey, string>();
    /// <summary>
    /// Encounter Ids treated as completed: these are never offered, and they satisfy ENCOUNTER
    /// conditions.
    /// </summary>
    [SerializeField]
    private List<int> completedEncounterIdList = new List<int>();

    /// <summary>
    /// The day on which the next encounter fires. -1 means none is scheduled yet, so the first
    /// eligible day draws one.
    /// </summary>
    private int nextEncounterDay = -1;

    void Start ()
    {
        if (!go)
            return;

        int startTime = System.Environment.TickCount;
        int encounterDays = 0;
        string encounterString = "Encounter on: ";

        // Days must be passed in increasing order, because each call reads and updates
        // nextEncounterDay.
        for (int i = 1; i <= daysToTest; i++)
        {
            if (CheckEncounterProbability(i))
            {
                encounterDays++;
                encounterString += i + ",";
            }
        }

        // Day 1 can never produce an encounter, so the percentage and the days-per-encounter
        // average divide by daysToTest minus 1.
        Debug.Log("Generated " + daysToTest + " days with " + encounterDays + " (" + TestUtils.GetPercentage(encounterDays, daysToTest - 1) +
            ") encounters and average " + ((float)daysToTest - 1) / encounterDays + " days per encounter. **IGNORING first " + 1 + " day(s) for data!**\n" +
            encounterString + "\n\n");

        GenerateEncounter();

        Debug.Log("Total time in ms: " + (System.Environment.TickCount - startTime));
    }

    /// <summary>
    /// Returns true only on the scheduled day. The first day after it, or the first eligible day,
    /// draws a new gap and returns false. Example: day 2 draws 7.3, ceiled to 8, which schedules
    /// day 10. Day 11 then draws again, so consecutive encounters are at least the gap plus one day
    /// apart.
    /// </summary>
    private bool CheckEncounterProbability(int currentDay)
    {
        if (currentDay <= 1)
            return false;

        if (nextEncounterDay == currentDay)
            return true;

        if (nextEncounterDay > currentDay)
            return false;

        // The gap is drawn by RandomFromDistribution with bounds 5 and 13 at 95% confidence, then
        // rounded up to whole days.
        int newDayInterval = Mathf.CeilToInt(RandomFromDistribution.RandomRangeNormalDistribution(5f, 13f, RandomFromDistribution.ConfidenceLevel_e._95));
        nextEncounterDay = currentDay + newDayInterval;

        return false;
    }

    /// <summary>
    /// Dictionary.Add throws on a key that is already present, so this must run once per component,
    /// as it does from the single GenerateEncounter call in Start.
    /// </summary>
    private void SetValidEncounterConditionAndOutcomeMap()
    {
        validConditionMap.Add(EncounterConditionKey.CASH, cash.ToString());
        validConditionMap.Add(EncounterConditionKey.ITEM, itemsOwned.ToString());
        validConditionMap.Add(EncounterConditionKey.REPUTATION, reputation.ToString());

        if (fakesOwned > -1)
            validConditionMap.Add(EncounterConditionKey.HAS_FAKES, fakesOwned.ToString());

        if (empOwned > -1)
            validConditionMap.Add(EncounterConditionKey.HAS_EMP, empOwned.ToString());

        // Exactly one key of each HAS and HAS_NO pair is added for epic, legendary and mythic
        // items, so one of the two matching conditions always passes.
        if (epicItemOwned)
            validConditionMap.Add(EncounterConditionKey.HAS_EPIC_ITEM, "TRUE");
        else
            validConditionMap.Add(EncounterConditionKey.HAS_NO_EPIC_ITEMS, "TRUE");

        if (legendaryItemOwned)
            validConditionMap.Add(EncounterConditionKey.HAS_LEGENDARY_ITEM, "TRUE");
        else
            validConditionMap.Add(EncounterConditionKey.HAS_NO_LEGENDARY_ITEMS, "TRUE");

        if (mythicItemOwned)
            validConditionMap.Add(EncounterConditionKey.HAS_MYTHIC_ITEM, "TRUE");
        else
            validConditionMap.Add(EncounterConditionKey.HAS_NO_MYTHIC_ITEMS, "TRUE");

        if (hasABrainwasher)
            validConditionMap.Add(EncounterConditionKey.HAS_A_BRAINWASHER, "TRUE");
    }

    private void SetCompletedEncounterList()
    {

    }

    /// <summary>
    /// Every round rebuilds the candidate lists from the same profile and completed list, so each
    /// round is an independent draw from the same distribution.
    /// </summary>
    private void GenerateEncounter()
    {
        SetValidEncounterConditionAndOutcomeMap();
        SetCompletedEncounterList();

        int i = 0;
        Dictionary<int, int> encounterOccurrencies = new Dictionary<int, int>();
        // Loaded once and reused by every round and by LogResults to look up descriptions.
        List<Encounter> allEncounterList = DatabaseManager.Instance.GetDataService().FindAllEncounter();

        while (i < numberOfIterations)
        {
            List<Encounter> genericEncounterList = new List<Encounter>();
            List<Encounter> priorityEncounterList = new List<Encounter>();

            foreach (Encounter encounter in allEncounterList)
            {
                if (HasCompletedEncounter(encounter.Id))
                    continue;

                // An encounter with no conditions is always valid.
                bool isValidEncounter = false;
                if (encounter.ConditionMap.Count == 0)
                    isValidEncounter = true;
                else
                    isValidEncounter = IsValidEncounter(encounter.ConditionMap);

                if (isValidEncounter)
                {
                    if (encounter.HasPriority)
                        priorityEncounterList.Add(encounter);
                    else
                        genericEncounterList.Add(encounter);
                }
            }

            // If any priority encounter is valid, only priority encounters are drawn, and valid
            // generic ones get no chance.
            if (priorityEncounterList.Count != 0)
                genericEncounterList = priorityEncounterList;

            // With no valid encounter the loop stops early, and the log still says
            // numberOfIterations encounters were generated.
            if (genericEncounterList.Count == 0)
            {
                Debug.Log("No valid encounter with current conditions");
                break;
            }

            List<float> encounterFrequencyList = new List<float>();
            foreach (Encounter encounter in genericEncounterList)
            {
                encounterFrequencyList.Add(encounter.Frequency);
            }

            // Returns an index into genericEncounterList weighted by Frequency: frequencies 1 and
            // 3 give the second encounter about three picks in four.
            int encounterPos = RandomFromDistribution.RandomChoiceFollowingDistribution(encounterFrequencyList);
            int encounterId = genericEncounterList.ElementAt(encounterPos).Id;

            if (encounterOccurrencies.ContainsKey(encounterId))
                encounterOccurrencies[encounterId] ++;
            else
                encounterOccurrencies[encounterId] = 1;

            i++;
        }

        LogResults(encounterOccurrencies, allEncounterList);
    }

    /// <summary>
    /// Every condition in the map must hold. The first one that fails returns false, and a key this
    /// switch does not handle throws.
    /// </summary>
    private bool IsValidEncounter(Dictionary<EncounterConditionKey, string> conditionMap)
    {
        foreach (EncounterConditionKey key in conditionMap.Keys)
        {
            string value = conditionMap[key];

            switch (key)
            {
                case EncounterConditionKey.OUTCOME:
                    {
                        // GetEncounterOutcome turns the stored text into an outcome before the
                        // list is searched.
                        if (!validEncounterOutcomeList.Contains(EncounterOutcomeMethods.GetEncounterOutcome(value)))
                            return false;
                    }
                    break;
                case EncounterConditionKey.NOT_OUTCOME:
                    {
                        if (validEncounterOutcomeList.Contains(EncounterOutcomeMethods.GetEncounterOutcome(value)))
                            return false;
                    }
                    break;
                case EncounterConditionKey.ENCOUNTER:
                    {
                        // int.Parse throws on text that is not a number, here and in the other
                        // numeric conditions below.
                        if (!completedEncounterIdList.Contains(int.Parse(value)))
                            return false;
                    }
                    break;
                case EncounterConditionKey.CASH:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.CASH))
                            return false;

                        // The condition value is a minimum: with cash 10000, a condition of 5000
                        // passes and one of 15000 fails.
                        if (int.Parse(validConditionMap[EncounterConditionKey.CASH]) < int.Parse(value))
                            return false;
                    }
                    break;
                case EncounterConditionKey.REPUTATION:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.REPUTATION))
                            return false;

                        // An exact string match against the reputation enum's ToString text, as
                        // stored by SetValidEncounterConditionAndOutcomeMap.
                        if (validConditionMap[EncounterConditionKey.REPUTATION] != value)
                            return false;
                    }
                    break;
                case EncounterConditionKey.REPUTATION_MIN:
                    {
                        // REPUTATION_MIN and REPUTATION_MAX compare the parsed reputation values
                        // by their order rather than their text, and both bounds are inclusive.
                        if (PCReputationMethods.GetPCReputationFromText(validConditionMap[EncounterConditionKey.REPUTATION]) < PCReputationMethods.GetPCReputationFromText(value))
                            return false;
                    }
                    break;
                case EncounterConditionKey.REPUTATION_MAX:
                    {
                        if (PCReputationMethods.GetPCReputationFromText(validConditionMap[EncounterConditionKey.REPUTATION]) > PCReputationMethods.GetPCReputationFromText(value))
                            return false;
                    }
                    break;
                case EncounterConditionKey.ITEM:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.ITEM))
                            return false;

                        if (int.Parse(validConditionMap[EncounterConditionKey.ITEM]) < int.Parse(value))
                            return false;
                    }
                    break;
                case EncounterConditionKey.HAS_FAKES:
                    {
                        // Only the presence of the key matters here, not the number of fakes
                        // stored.
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.HAS_FAKES))
                            return false;
                    }
                    break;
                case EncounterConditionKey.HAS_NO_FAKES:
                    {
                        if (validConditionMap.ContainsKey(EncounterConditionKey.HAS_FAKES))
                            return false;
                    }
                    break;
                case EncounterConditionKey.HAS_EMP:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.HAS_EMP))
                            return false;

                        // Unlike HAS_FAKES, this also requires at least the stated number of EMP,
                        // and logs a message when the count falls short.
                        if (int.Parse(validConditionMap[EncounterConditionKey.HAS_EMP]) < int.Parse(value))
                        {
                            Debug.Log("CONDIZIONE HAS_EMP NON SODDISFATTA - " + validConditionMap[EncounterConditionKey.HAS_EMP] + " < " + value);
                            return false;
                        }
                    }
                    break;
                case EncounterConditionKey.HAS_EPIC_ITEM:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.HAS_EPIC_ITEM))
                            return false;
                    }
                    break;
                case EncounterConditionKey.HAS_NO_EPIC_ITEMS:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.HAS_NO_EPIC_ITEMS))
                            return false;
                    }
                    break;
                case EncounterConditionKey.HAS_LEGENDARY_ITEM:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.HAS_LEGENDARY_ITEM))
                            return false;
                    }
                    break;
                case EncounterConditionKey.HAS_NO_LEGENDARY_ITEMS:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.HAS_NO_LEGENDARY_ITEMS))
                            return false;
                    }
                    break;
                case EncounterConditionKey.HAS_MYTHIC_ITEM:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.HAS_MYTHIC_ITEM))
                            return false;
                    }
                    break;
                case EncounterConditionKey.HAS_NO_MYTHIC_ITEMS:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.HAS_NO_MYTHIC_ITEMS))
                            return false;
                    }
                    break;
                case EncounterConditionKey.HAS_A_BRAINWASHER:
                    {
                        if (!validConditionMap.ContainsKey(EncounterConditionKey.HAS_A_BRAINWASHER))
                            return false;
                    }
                    break;
                case EncounterConditionKey.MIN_LEVEL:
                    {
                        // Level bounds are inclusive: a level of 1 passes MIN_LEVEL 1 and
                        // MAX_LEVEL 1.
                        if (level < int.Parse(value))
                            return false;
                    }
                    break;
                case EncounterConditionKey.MAX_LEVEL:
                    {
                        if (level > int.Parse(value))
                            return false;
                    }
                    break;
                // DAY_PASSED is accepted without any check in this simulation.
                case EncounterConditionKey.DAY_PASSED:
                    break;
                default:
                    throw new UnityException("IsValidEncounter: Unhandled EncounterConditionKey " + key.ToString());
            }
        }

        return true;
    }

    /// <summary>
    /// A null or empty list means no encounter has been completed.
    /// </summary>
    public bool HasCompletedEncounter(int encounterId)
    {
        if (completedEncounterIdList == null || completedEncounterIdList.Count == 0)
            return false;

        return completedEncounterIdList.Contains(encounterId);
    }

    /// <summary>
    /// Prints the profile keys and completed Ids before the counts, so each result block shows the
    /// inputs that produced it.
    /// </summary>
    private void LogResults(Dictionary<int, int> encounterOccurrencies, List<Encounter> allEncounterList)
    {
        // sorting
        IOrderedEnumerable<KeyValuePair<int, int>> encounterOccurrenciesSorted = from entry in encounterOccurrencies orderby entry.Value descending select entry;
        string results;
        results = "Generated " + numberOfIterations + " encounters!\n\n";

        results += "--- CONDITIONS SET ---\n";
        results += "ValidConditionMap: ";
        foreach (EncounterConditionKey key in validConditionMap.Keys)
        {
            results += key.ToString() + "=" + validConditionMap[key] + ",";
        }
        results += "\n";

        results += "CompletedEncounterIdList: ";
        foreach (int id in completedEncounterIdList)
        {
            results += id + ",";
        }
        results += "\n";

        results += "--- RESULTS ---\n";

        // stampa
        foreach (KeyValuePair<int, int> entry in encounterOccurrenciesSorted)
        {
            int encounterId = entry.Key;
            int occurrencies = entry.Value;

            // Every counted Id was taken from allEncounterList, so Find always locates its
            // encounter.
            Encounter encounter = allEncounterList.Find(x => x.Id == encounterId);
            string debugTag = encounter.Description;
            results += "Id " + encounterId + " (" + debugTag + ") occurred " + occurrencies + " times (" + TestUtils.GetPercentage(occurrencies, numberOfIterations) + ")\n";
        }
        Debug.Log(results);
    }
}
