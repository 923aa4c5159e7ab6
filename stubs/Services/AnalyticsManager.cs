// Stands in for the analytics service wrapper: each event only prints.
using Scripts.Utilities;
using UnityEngine;

public class AnalyticsManager : Singleton<AnalyticsManager>
{
    public void Init()
    {
        Send("init");
    }

    public void SetTargetCompleteAllAttempts()
    {
        Send("target complete all attempts");
    }

    public void RewardEvent(string achivment)
    {
        Send("reward " + achivment);
    }

    public void LeadersButtonEvent()
    {
        Send("leaders button");
    }

    public void ShareButtonEvent()
    {
        Send("share button");
    }

    public void BeesEvent()
    {
        Send("bees");
    }

    public void BuyKnifeEvent(string knife)
    {
        Send("buy knife " + knife);
    }

    public void SelectKnifeEvent(string knife)
    {
        Send("select knife " + knife);
    }

    public void NoAdsEvent()
    {
        Send("no ads");
    }

    private void Send(string name)
    {
        Debug.Log("Analytics: " + name);
    }
}
