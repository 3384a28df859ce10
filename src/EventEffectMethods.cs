/*
 * Parses text into an EventEffect and returns the ERROR value instead of throwing when parsing
 * fails.
 */
using System;
using UnityEngine;

public static class EventEffectMethods {

	public static EventEffect getEventEffect(string effectString)
	{
        try
        {
            if (!string.IsNullOrEmpty(effectString))
            {
                return (EventEffect)Enum.Parse(typeof(EventEffect), effectString);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse EventEffect " + e.Message);
        }
        // This line also runs after a caught parse failure, so a bad string is logged twice, while
        // null or empty input is logged once.
        Debug.LogError("Cannot parse EventEffect " + effectString);
		return EventEffect.ERROR;
	}
		    		
}
