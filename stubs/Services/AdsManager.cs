// Stands in for the ad network wrapper: a video is loaded only while the internet is reachable, and showing a rewarded
// video gives the reward at once; interstitials, skippable videos and the banner only print.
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
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void ShowSkipableVideo()
    {
        Show("skipable video");
    }

    public bool IsRewardedVideoLoaded()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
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
