using System;
using UnityEngine;

public static class DialogueChoiceEffectKeyMethods
{
    /// <summary>
    /// Same contract as the encounter condition key parser: null or empty input throws
    /// UnityException; an unknown name is logged and the Enum.Parse exception is rethrown. A choice
    /// without an effect is written as NONE in the data.
    /// </summary>
    public static DialogueChoiceEffectKey GetDialogueChoiceEffectKey(string effectString)
    {
        try
        {
            if (!string.IsNullOrEmpty(effectString))
            {
                return (DialogueChoiceEffectKey)Enum.Parse(typeof(DialogueChoiceEffectKey), effectString);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse DialogueChoiceEffectKey " + e.Message);
            throw;
        }

        throw new UnityException("Cannot parse DialogueChoiceEffectKey " + effectString);
    }
}
