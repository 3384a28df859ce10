/*
 * Parses text into an EventCondition and falls back to NONE instead of throwing.
 */
using System;
using UnityEngine;

public static class EventConditionMethods
{
    /// <summary>
    /// Null, empty and unparseable input all return NONE, so callers cannot tell a bad string from
    /// an explicit NONE.
    /// </summary>
    public static EventCondition getEventCondition(string conditionString)
    {
        try
        {
            if (!string.IsNullOrEmpty(conditionString))
            {
                return (EventCondition)Enum.Parse(typeof(EventCondition), conditionString);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse EventEffect " + e.Message);
            return EventCondition.NONE;
        }
        return EventCondition.NONE;
    }

}
