// Stand-in for the game's SDK plug-ins (not their makers' code): service objects kept across scene loads; Firebase, local push, Facebook, cross-promotion, AppsFlyer and Tapstream log what they would do; Android permissions answer from the device, which grants none.
using MoreMountains.Tools;
using UnityEngine;

// The service objects are found or made, and kept across scene loads, as SingletonMono does it; the
// MoreMountains stand-in's PersistentSingleton does exactly that (stubs cannot see src's SingletonMono).

public class FirebaseManager : PersistentSingleton<FirebaseManager>
{
    public void Init()
    {
        Debug.Log("FirebaseManager: Firebase would start here");
    }
}

public class LocalPushManager : PersistentSingleton<LocalPushManager>
{
    public void Initial()
    {
        Debug.Log("LocalPushManager: local notifications would be scheduled here");
    }
}

public class FacebookManager
{
    public static readonly FacebookManager Instance = new FacebookManager();

    public void Init()
    {
        Debug.Log("FacebookManager: Facebook SDK would start here");
    }
}

namespace Evvezo.CrossPromotion
{
    public class InHouseCrossPromotion : PersistentSingleton<InHouseCrossPromotion>
    {
        public void ShowCrossAds()
        {
            Debug.Log("InHouseCrossPromotion: cross-promotion ad would show here");
        }
    }
}

public static class AppsFlyer
{
    public static void init(string devKey)
    {
        Debug.Log("AppsFlyer: init");
    }

    public static void loadConversionData(string callbackObject)
    {
        Debug.Log("AppsFlyer: conversion data would go to " + callbackObject);
    }

    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer: key set");
    }

    public static void setAppID(string appId)
    {
        Debug.Log("AppsFlyer: app id " + appId);
    }
}

public static class Tapstream
{
    public class Config { }

    public static void Create(string accountName, string developerSecret, Config config)
    {
        Debug.Log("Tapstream: would start for account " + accountName);
    }
}

public static class AndroidPermissionsManager
{
    /// <summary>Nothing grants a permission on this device: the game never asks it for one (its own layer only keeps the player's answer).</summary>
    public static bool IsPermissionGranted(string permission)
    {
        return false;
    }
}
