// Stand-in for Unity Analytics: no analytics service here, so an event is printed with its data.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Console.WriteLine("[analytics] " + customEventName);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> pair in eventData)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            Console.WriteLine("[analytics] " + customEventName + " " + string.Join(", ", pairs));
            return AnalyticsResult.Ok;
        }
    }
}
