// Stand-in for the game's analytics service (not its maker's code): prints each event with its parameters.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

public enum ANALYTIC_MODULE { ALL }

public class AnalycticService : PersistentSingleton<AnalycticService>
{
    public bool IsAppFlyerInit;

    public void LogEvent(string name, Dictionary<string, object> parameters = null, ANALYTIC_MODULE module = ANALYTIC_MODULE.ALL)
    {
        string text = "Analytics event (" + module + "): " + name;
        if (parameters != null)
        {
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                text += " " + pair.Key + "=" + pair.Value;
            }
        }
        Debug.Log(text);
    }
}
