/*
 * Samples the direct-event services many times and logs how often events fire and which events get
 * picked. Start first simulates numberOfIterations days, calling the window and journal
 * probability checks once each per day, and logs the counts and the days they hit. It then runs
 * GenerateEvents for each of the four window/journal and positive/negative combinations. Each run
 * draws random events from the data service with a fixed condition list, counts them by Id, and
 * LogResults prints them from most to least frequent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MassiveDirectEventTest : MonoBehaviour
{
    /// <summary>
    /// Start does nothing unless this is ticked.
    /// </summary>
    public bool go;
    public int numberOfIterations = 1000;

    void Start ()
    {
        if (!go)
            return;

        int startTime = System.Environment.TickCount;

        int windowEvents = 0;
        int journalEvents = 0;

        string windowEventString = "Window events on: ";
        string journalEventString = "Journal events on: ";

        // Days are numbered from 1, and the window and journal checks are independent, so one day
        // can count for both.
        for (int i = 1; i <= numberOfIterations; i++)
        {
            if (DirectEventService.CheckDirectEventProbability(true))
            {
                windowEvents++;
                // The day list keeps a trailing comma after the last day.
                windowEventString += i + ",";
            }

            if (DirectEventService.CheckDirectEventProbability(false))
            {
                journalEvents++;
                journalEventString += i + ",";
            }
        }

        Debug.Log("Generated " + numberOfIterations + " days with " + windowEvents + " (" + TestUtils.GetPercentage(windowEvents, numberOfIterations) + ") windowEvent and " +
            journalEvents + " (" + TestUtils.GetPercentage(journalEvents, numberOfIterations) + ") journalEvent!\n" + windowEventString + "\n" + journalEventString + "\n\n");

        // Each call performs its own numberOfIterations draws, so the four distributions are
        // sampled independently.
        GenerateEvents(isWindowEvent: true, isPositive: true);
        GenerateEvents(isWindowEvent: true, isPositive: false);
        GenerateEvents(isWindowEvent: false, isPositive: true);
        GenerateEvents(isWindowEvent: false, isPositive: false);

        Debug.Log("Total time in ms: " + (System.Environment.TickCount - startTime));
    }

    /// <summary>
    /// A new list is built on every call, and GenerateEvents calls it once per draw, so callers
    /// cannot affect one another through it.
    /// </summary>
    private List<EventCondition> GetValidDirectEventConditions()
    {
        return new List<EventCondition>
            {
                EventCondition.NONE,
                EventCondition.RARE_ITEM,
                EventCondition.ITEM,
                EventCondition.INV_FREE,
                EventCondition.CASH,
                EventCondition.EMP,
                EventCondition.EMP_FREE,
                EventCondition.NOT_NOVICE,
                EventCondition.SKILL_AVAILABLE_1,
                EventCondition.ITEM_RESTORABLE,
                EventCondition.ITEM_RUINABLE,
                EventCondition.REP_NOT_AT_MIN,
                EventCondition.REP_NOT_AT_MAX
            };
    }

    /// <summary>
    /// Draws one random direct event per iteration for the given type and sign, and tallies how
    /// many times each Id was drawn.
    /// </summary>
    private void GenerateEvents(bool isWindowEvent, bool isPositive)
    {
        int i = 0;

        Dictionary<int, int> eventOccurrencies = new Dictionary<int, int>();

        while (i < numberOfIterations)
        {
            // Uses directEvent.Id straight away, so a null result from FindRandomDirectEvent would
            // stop this run with an exception.
            DirectEvent directEvent = DatabaseManager.Instance.GetDataService().FindRandomDirectEvent(GetValidDirectEventConditions(), isPositive, isWindowEvent);

            int directEventId = directEvent.Id;

            if (eventOccurrencies.ContainsKey(directEventId))
                eventOccurrencies[directEventId]++;
            else
                eventOccurrencies[directEventId] = 1;

            i++;
        }

        LogResults(eventOccurrencies, isWindowEvent, isPositive);
    }

    private void LogResults(Dictionary<int, int> eventOccurrencies, bool isWindowEvent, bool isPositive)
    {
        // Builds the label, for example "negative journal", that heads this block of the log.
        string eventType = (isPositive ? "positive" : "negative") + " " + (isWindowEvent ? "window" : "journal");

        // sorting
        IOrderedEnumerable<KeyValuePair<int, int>> eventOccurrenciesSorted = from entry in eventOccurrencies orderby entry.Value descending select entry;
        string results;
        results = "Generated " + numberOfIterations + " " + eventType + " events!\n\n";

        // stampa
        foreach (KeyValuePair<int, int> entry in eventOccurrenciesSorted)
        {
            // OrderBy is stable, so events with equal counts keep the order in which the
            // dictionary enumerates them.
            results += "Id " + entry.Key + " occurred " + entry.Value + " times (" + TestUtils.GetPercentage(entry.Value, numberOfIterations) + ")\n";
        }
        Debug.Log(results);
    }
}
