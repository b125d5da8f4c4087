/*
 * Activates the Facebook SDK on start and on each resume, and offers static helpers that log game
 * events with a parameter dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FBAnalyticsManager : MonoBehaviour
{
    private void Awake()
    {
        // Initializes the SDK first if needed, activating only from Init's callback.
        if (!FB.IsInitialized)
            FB.Init(() => FB.ActivateApp());
        else
            FB.ActivateApp();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus is false when the app resumes, so activation is reported again at that
        // point.
        if(!pauseStatus)
        {
            if (!FB.IsInitialized)
                FB.Init(() => FB.ActivateApp());
            else
                FB.ActivateApp();
        }
    }

    public static void UpgradeShip(EnumManager.ShipType type)
    {
        var parameters = new Dictionary<string, object>();
        // The enum is sent as its int value.
        parameters["type"] = (int)type;
        FB.LogAppEvent("UpgradeShip", null, parameters);
    }

    public static void DeadTime(float time)
    {
        // Rounds down to tens of seconds, so 137.5 becomes 130; the minutes event then works from
        // that value, giving 2.
        time = ((int)(time / 10.0f))*10;
        var parameters = new Dictionary<string, object>();
        parameters["time"] = time;
        FB.LogAppEvent("DeadShipTime", null, parameters);

        time = (int)(time / 60.0f);
        parameters = new Dictionary<string, object>();
        parameters["time"] = time;
        FB.LogAppEvent("DeadShipTimeInMinutes", null, parameters);
    }

    public static void DeadLevel(int level)
    {
        var parameters = new Dictionary<string, object>();
        parameters["level"] = level;
        FB.LogAppEvent("DeadShipLevel", null, parameters);
    }

    public static void DeadType(EnumManager.ShipType type)
    {
        var parameters = new Dictionary<string, object>();
        parameters["type"] = (int)type;
        FB.LogAppEvent("DeadTypeShip", null, parameters);
    }

    public static void ShowInterstitial()
    {
        var parameters = new Dictionary<string, object>();
        FB.LogAppEvent("ShowInterstitial", null, parameters);
    }

}
