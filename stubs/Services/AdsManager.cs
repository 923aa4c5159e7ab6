// Stands in for the ad network wrapper: a rewarded video is always loaded and showing it gives the reward at once;
// interstitials, skippable videos and the banner only print.
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    // The kind of the last ad shown, for tests.
    public string lastShown;

    public void ShowInterstitial()
    {
        Show("interstitial");
    }

    public bool IsSkipableVideoLoaded()
    {
        return true;
    }

    public void ShowSkipableVideo()
    {
        Show("skipable video");
    }

    public bool IsRewardedVideoLoaded()
    {
        return true;
    }

    public void ShowRewardVideo(Action callback)
    {
        Show("rewarded video");
        callback();
    }

    public void OffBaner()
    {
        Debug.Log("Ads: banner off");
    }

    private void Show(string kind)
    {
        lastShown = kind;
        Debug.Log("Ads: show " + kind);
    }
}
