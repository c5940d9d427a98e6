using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button's saved click: calls target's method (with arg as its first parameter when set, the
/// others at their defaults). Kept as fields so that Instantiate points a clone's call at the clone
/// of target.
/// </summary>
public class ClickCall : MonoBehaviour
{
    public Component target;
    public string method;
    public object arg;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Call);
    }

    void Call()
    {
        var info = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        var args = Array.ConvertAll(info.GetParameters(), p => p.DefaultValue);
        if (arg != null)
        {
            args[0] = arg;
        }
        info.Invoke(target, args);
    }
}
