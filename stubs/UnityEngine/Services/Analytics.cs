// Stand-in for Unity Analytics (analytics service): each custom event is printed and kept in Analytics.sent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    /// <summary>One custom event sent: its name and a copy of its data.</summary>
    public class SentEvent
    {
        public readonly string name;
        public readonly Dictionary<string, object> data;

        internal SentEvent(string name, Dictionary<string, object> data)
        {
            this.name = name;
            this.data = data;
        }
    }

    public static class Analytics
    {
        /// <summary>Every event sent so far, oldest first. The host and tests may read or clear it.</summary>
        public static readonly List<SentEvent> sent = new List<SentEvent>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> copy = eventData != null
                ? new Dictionary<string, object>(eventData)
                : new Dictionary<string, object>();
            sent.Add(new SentEvent(customEventName, copy));

            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> pair in copy)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            Console.WriteLine("[Analytics] " + customEventName + " {" + string.Join(", ", parts) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
