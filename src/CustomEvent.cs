/*
 * Sends a Google Analytics event built from the inspector-set category and action, either on click
 * or, when sendEventOnEnable is set, each time the component is enabled.
 */
using UnityEngine;

public class CustomEvent : MonoBehaviour
{
    public string m_Category;
    public string m_Action;

    public bool sendEventOnEnable;
    
    void OnEnable()
    {
        if (sendEventOnEnable) SendEvent(m_Category, m_Action);
    }

    public void OnClick()
    {
        SendEvent(m_Category, m_Action);
    }

    public void SendEvent(string category, string action)
    {
        GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
            .SetEventCategory(category)
            .SetEventAction(action));
    }
}
