// Stand-in for the Google Analytics v3 plugin (a MonoBehaviour the scene holds): it writes the screen and
// event names to the log instead of sending hits.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Debug.Log("GoogleAnalytics screen: " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel)
    {
        Debug.Log("GoogleAnalytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GoogleAnalytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
