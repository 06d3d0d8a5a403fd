// Stand-in for the Google Analytics plug-in: prints each event it is asked to log.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake() => instance = this;

    public void LogEvent(EventHitBuilder builder) =>
        Console.WriteLine("analytics: " + builder.m_Category + " / " + builder.m_Action);
}

public class EventHitBuilder
{
    internal string m_Category, m_Action;
    public EventHitBuilder SetEventCategory(string category) { m_Category = category; return this; }
    public EventHitBuilder SetEventAction(string action) { m_Action = action; return this; }
}
