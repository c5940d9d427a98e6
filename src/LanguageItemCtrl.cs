/*
 * One entry in a language list. It shows a flag and a name, marks itself when it is the saved
 * language, and on click broadcasts its index so every entry updates its mark.
 */
using Evvezo.Utils;
using ObserverPattern;
using UnityEngine;
using UnityEngine.UI;
using System;
public class LanguageItemCtrl : MonoBehaviour,IObserver
{
    public GameObject pressIcon;
    public Image flagIcon;
    public Text languageName;
    private int languageIndex;
    public void SetUp(int _languageIndex, string _languageName)
    {
        // flagIcons is read at languageIndex - 1, so language indexes start at 1; with no saved
        // preference, the default of 0 matches no entry.
        flagIcon.sprite = SingletonMono<CyraraLocalization>.Instance.flagIcons[_languageIndex - 1];
        languageName.text = _languageName;
        languageIndex = _languageIndex;
        if(languageIndex == PlayerPrefs.GetInt(GameConst.OPTION_LANGUAGE, 0))
        {
            pressIcon.SetActive(true);
        }
        else
        {
            pressIcon.SetActive(false);
        }
    }
    public void OnClick()
    {
        SettingSceneCtrl.languageObsever.ObserverNotify(languageIndex);
        SingletonMono<CyraraLocalization>.Instance.SetLanguage(languageIndex);
        PlayerPrefs.SetInt(GameConst.OPTION_LANGUAGE, languageIndex);
    }
    public void ObserverUpdate(object message)
    {
        // The message must be a boxed int; a null message leaves the mark unchanged.
        if(message != null)
        {
            if(languageIndex == (int)message)
            {
                pressIcon.SetActive(true);
            }
            else
            {   
                pressIcon.SetActive(false);
            }
        }
    }
}
