// Stand-in for the Firebase Unity SDK's analytics (Firebase.Analytics.FirebaseAnalytics and
// Parameter): nothing is sent; each event is printed with its parameters.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        /// <summary>Name of the standard "level up" event.</summary>
        public const string EventLevelUp = "level_up";
        /// <summary>Name of the standard "level" parameter.</summary>
        public const string ParameterLevel = "level";

        public static void LogEvent(string name)
        {
            Debug.Log("[Analytics] " + name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            List<string> texts = new List<string>();
            foreach (Parameter parameter in parameters)
            {
                texts.Add(parameter.ToString());
            }
            Debug.Log("[Analytics] " + name + " {" + string.Join(", ", texts) + "}");
        }
    }

    /// <summary>
    /// One named value of an event, text or a whole number.
    /// </summary>
    public class Parameter
    {
        private readonly string name;
        private readonly object value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString()
        {
            return name + "=" + (value ?? "null");
        }
    }
}
