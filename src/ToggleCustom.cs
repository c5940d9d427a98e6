/*
 * Two-state button that swaps its sprite and its On/Off label, and reports user toggles through
 * onToggleChange.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Evvezo.Utils;

public class ToggleCustom : MonoBehaviour {

    public Text lbToggle;
    public Image btnSprite;
    public Sprite OnSprite;
    public Sprite OffSprite;
    public Action <bool> onToggleChange;
    /// <summary>
    /// Starts on, so the first OnChangeStatus switches to off unless SetToggleStatus ran first.
    /// </summary>
    private bool isOn = true;
	public void OnChangeStatus()
    {
        isOn = !isOn;
        if(isOn)
        {
           btnSprite.sprite = OnSprite;
           lbToggle.text = "On";
        }
        else
        {
            btnSprite.sprite = OffSprite;
            lbToggle.color = Color.white;
            lbToggle.text = "Off";
        }
        // Fires on every user toggle, so a handler must be assigned before the button is used.
        onToggleChange(isOn);

    }
    /// <summary>
    /// Sets the state and its visuals without invoking onToggleChange.
    /// </summary>
    public void SetToggleStatus(bool isOnStatus)
    {
        isOn = isOnStatus;
        if(isOnStatus == true)
        {
           btnSprite.sprite = OnSprite;
           lbToggle.text = "On";
        }
        else
        {
            lbToggle.text = "Off";
            lbToggle.color = Color.white;
            btnSprite.sprite = OffSprite;
        }
    }
}
