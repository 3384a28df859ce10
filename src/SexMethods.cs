using System;
using UnityEngine;

public static class SexMethods
{
    /// <summary>
    /// Parses the exact enum name ("M", "F", "Male" or "Female"); null, empty or unknown text is
    /// logged and throws.
    /// </summary>
    public static Sex getSex(string sexString)
    {
        try
        {
            if (!string.IsNullOrEmpty(sexString))
            {
                return (Sex)Enum.Parse(typeof(Sex), sexString.Trim());
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse Sex " + e.Message);
        }

        throw new UnityException("Cannot parse Sex " + sexString);
    }
}
