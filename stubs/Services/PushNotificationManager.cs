// Stands in for the local notifications plug-in wrapper: the gacha reminder is only kept and printed.
using System;
using UnityEngine;

public class PushNotificationManager : MonoBehaviour
{
    // When the gacha reminder would show, null when none is scheduled.
    public DateTime? gachaTime;

    public void GachaShedule(TimeSpan span)
    {
        gachaTime = DateTime.Now + span;
        Debug.Log("Notifications: gacha reminder at " + gachaTime);
    }

    public void ClearGachaShedule()
    {
        gachaTime = null;
        Debug.Log("Notifications: gacha reminder cleared");
    }
}
