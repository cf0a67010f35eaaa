// Stand-in for the Google Analytics plug-in (analytics service): each event or exception hit is printed and kept in GoogleAnalyticsV4.hits.
using System;
using System.Collections.Generic;

/// <summary>One hit sent: an event (category, action, label, value) or an exception (text, fatal flag).</summary>
public class AnalyticsHit
{
    public readonly bool isException;
    public readonly string category;
    public readonly string action;
    public readonly string label;
    public readonly long value;
    public readonly string exceptionDescription;
    public readonly bool isFatal;

    internal AnalyticsHit(string category, string action, string label, long value)
    {
        this.category = category;
        this.action = action;
        this.label = label;
        this.value = value;
    }

    internal AnalyticsHit(string exceptionDescription, bool isFatal)
    {
        this.isException = true;
        this.exceptionDescription = exceptionDescription;
        this.isFatal = isFatal;
    }
}

public class GoogleAnalyticsV4 : UnityEngine.MonoBehaviour
{
    /// <summary>Every hit sent so far, oldest first. The host and tests may read or clear it.</summary>
    public static readonly List<AnalyticsHit> hits = new List<AnalyticsHit>();

    public void LogEvent(EventHitBuilder builder)
    {
        AnalyticsHit hit = new AnalyticsHit(builder.category, builder.action, builder.label, builder.value);
        hits.Add(hit);
        Console.WriteLine("[GoogleAnalytics] event " + hit.category + " / " + hit.action + " / " + hit.label + " = " + hit.value);
    }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        hits.Add(new AnalyticsHit(exceptionDescription, isFatal));
        string firstLine = exceptionDescription == null ? "" : exceptionDescription.Split('\n')[0];
        Console.WriteLine("[GoogleAnalytics] exception" + (isFatal ? " (fatal): " : ": ") + firstLine);
    }
}

public class EventHitBuilder
{
    internal string category;
    internal string action;
    internal string label;
    internal long value;

    public EventHitBuilder()
    {
    }

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        category = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        action = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        label = eventLabel;
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        value = eventValue;
        return this;
    }
}
