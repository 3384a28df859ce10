using System;
using UnityEngine;

public static class DialogueChoiceConditionKeyMethods
{
    /// <summary>
    /// Same contract as the encounter condition key parser: null or empty input throws
    /// UnityException; an unknown name is logged and the Enum.Parse exception is rethrown. A choice
    /// without a condition is written as NONE in the data.
    /// </summary>
    public static DialogueChoiceConditionKey GetDialogueChoiceConditionKey(string conditionString)
    {
        try
        {
            if (!string.IsNullOrEmpty(conditionString))
            {
                return (DialogueChoiceConditionKey)Enum.Parse(typeof(DialogueChoiceConditionKey), conditionString);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse DialogueChoiceConditionKey " + e.Message);
            throw;
        }

        throw new UnityException("Cannot parse DialogueChoiceConditionKey " + conditionString);
    }
}
