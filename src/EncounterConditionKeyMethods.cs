/*
 * Turns a text name into an EncounterConditionKey. Bad text is logged and then rethrown, and null
 * or empty text also throws.
 */
using System;
using UnityEngine;

public static class EncounterConditionKeyMethods
{
    /// <summary>
    /// Enum.Parse is case-sensitive. Null or empty input skips the parse and ends at the final
    /// UnityException, while a failed parse is logged and its exception rethrown.
    /// </summary>
    public static EncounterConditionKey GetEncounterConditionKey(string conditionString)
    {
        try
        {
            if (!string.IsNullOrEmpty(conditionString))
            {
                return (EncounterConditionKey)Enum.Parse(typeof(EncounterConditionKey), conditionString);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse EncounterConditionKey " + e.Message);
            throw e;
        }

        throw new UnityException("Cannot parse EncounterConditionKey " + conditionString);
    }
}
