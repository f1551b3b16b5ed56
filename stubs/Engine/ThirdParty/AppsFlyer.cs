// Stand-in for the AppsFlyer analytics SDK: each call is logged as one line; nothing is sent.
using System;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer.setAppsFlyerKey " + key);
    }

    public static void setIsDebug(bool isDebug)
    {
        Debug.Log("AppsFlyer.setIsDebug " + isDebug);
    }

    public static void createValidateInAppListener(string objectName, string onSuccess, string onFailure)
    {
        Debug.Log("AppsFlyer.createValidateInAppListener " + objectName + " " + onSuccess + " " + onFailure);
    }

    public static void loadConversionData(string objectName, string onData, string onError)
    {
        Debug.Log("AppsFlyer.loadConversionData " + objectName + " " + onData + " " + onError);
    }

    public static void trackAppLaunch()
    {
        Debug.Log("AppsFlyer.trackAppLaunch");
    }

    // The id is made from the machine and user names, so it stays the same from run to run.
    public static string getAppsFlyerId()
    {
        uint hash = 2166136261;
        foreach (char c in Environment.MachineName + "/" + Environment.UserName)
        {
            hash = (hash ^ c) * 16777619;
        }
        string id = "local-" + hash.ToString("x8");
        Debug.Log("AppsFlyer.getAppsFlyerId " + id);
        return id;
    }
}
