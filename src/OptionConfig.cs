/*
 * Player options with defaults of full volume, vibration off and language index 0.
 */
using UnityEngine;

public class OptionConfig
{
    public float volumeValue;
    public bool vibrateOn;
    public int languageIndex;
    public OptionConfig()
    {
        volumeValue = 1f;
        vibrateOn = false;
        languageIndex = 0;
    }
}
