/*
 * Holds key strings on a GameKey component and serves them through the GlobalKey singleton, which
 * also adds a GlobalData component when it starts.
 */
using UnityEngine;
using System.Security.Cryptography;

public class GameKey : MonoBehaviour {
    
    public string key = string.Empty;
	public string midiKey = "YOUR_MIDI_KEY";

	void Start () {}
	
	void Update () {}
}
public class GlobalKey : Evvezo.Utils.SingletonMono<GlobalKey>
{
    public GameKey gamekey;
    void Start()
    {
        gameObject.AddComponent<GlobalData>();
    }

    /// <summary>
    /// If no GameKey is assigned, the first call loads the "GameKey" prefab from Resources and
    /// caches its component for later calls; GetMidiKey shares that same cache.
    /// </summary>
    public string GetGlobalKey()
    {
        if(gamekey == null)
        {
            GameObject prefabObj = Resources.Load("GameKey") as GameObject; 
            if(prefabObj != null)
            {
                gamekey = prefabObj.GetComponent<GameKey>();
            }
        }
        return gamekey.key;
    }
	public string GetMidiKey()
	{
		if(gamekey == null)
		{
			GameObject prefabObj = Resources.Load("GameKey") as GameObject; 
			if(prefabObj != null)
			{
				gamekey = prefabObj.GetComponent<GameKey>();
			}
		}
		return gamekey.midiKey;
	}
}
