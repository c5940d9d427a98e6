// Stand-in for the game's SDK plug-ins (not their makers' code): service objects kept across scene loads; Firebase, local push, Facebook, cross-promotion, AppsFlyer and Tapstream log what they would do; Android permissions answer from a set of grants.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A service object as SingletonMono finds it: the one in the scene, else a new GameObject; the
/// first lives across scene loads and a later one destroys itself when it wakes.
/// </summary>
public class StandInService<T> : MonoBehaviour where T : StandInService<T>
{
    static T current;

    public static T Instance
    {
        get
        {
            if (current == null)
            {
                current = FindObjectOfType<T>();
                if (current == null)
                {
                    current = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return current;
        }
    }

    public static T instance { get { return Instance; } }

    protected virtual void Awake()
    {
        if (current == null)
        {
            current = (T)this;
        }
        if (current != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}

public class FirebaseManager : StandInService<FirebaseManager>
{
    public void Init()
    {
        Debug.Log("FirebaseManager: Firebase would start here");
    }
}

public class LocalPushManager : StandInService<LocalPushManager>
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
    public class InHouseCrossPromotion : StandInService<InHouseCrossPromotion>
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

/// <summary>The device's permissions: none granted until a test calls Grant; Engine.Reset revokes them.</summary>
public static class AndroidPermissionsManager
{
    static readonly HashSet<string> granted = new HashSet<string>();
    static GameObject device;

    static HashSet<string> Granted
    {
        get
        {
            if (device == null)
            {
                granted.Clear();
                device = new GameObject("AndroidPermissions");
                device.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(device);
            }
            return granted;
        }
    }

    public static bool IsPermissionGranted(string permission)
    {
        return Granted.Contains(permission);
    }

    /// <summary>Test hook: the user grants this permission.</summary>
    public static void Grant(string permission)
    {
        Granted.Add(permission);
    }
}
