/*
 * Drives the settings screen. Enabling it builds the language items once from the ConfigManager
 * string table and registers them with the shared languageObsever. It also restores the sound and
 * music toggles from PlayerPrefs (on when never saved) and takes over Escape. Disabling it hands
 * Escape back and unregisters the items. Each toggle change is saved at once and applied to
 * SoundPalette.
 */
using System.Collections.Generic;
using Evvezo.Utils;
using ObserverPattern;
using UnityEngine;

/// <summary>
/// Settings: one LanguageItemCtrl per language of the localization table, and the sound and
/// music toggles (saved as 1 or 0, applied to SoundPalette).
/// </summary>
public class SettingSceneCtrl : MonoBehaviour
{
    /// <summary>
    /// Static, so every settings screen shares it; the items are in it only while this screen is
    /// enabled.
    /// </summary>
    public static Subject languageObsever = new Subject();

    public GameObject languageItemPrefab;
    public Transform languageContent;
    public ToggleCustom soundToggle;
    public ToggleCustom musicToggle;

    List<LanguageItemCtrl> languageItems = new List<LanguageItemCtrl>();
    EscapeHandler.OnEscapeHandling previousEscape;

    /// <summary>
    /// Language items are named "language_" + their 1-based index. Escape goes back while shown.
    /// </summary>
    void OnEnable()
    {
        // Built only on the first enable; later enables reuse the same items, so a language count
        // that changes afterwards is not picked up.
        if (languageItems.Count == 0)
        {
            List<string> languages = Singleton<ConfigManager>.Instance.configString.languages;
            for (int i = 0; i < languages.Count; i++)
            {
                LanguageItemCtrl item = Instantiate(languageItemPrefab, languageContent).GetComponent<LanguageItemCtrl>();
                item.SetUp(i + 1, languages[i]);
                item.name = "language_" + (i + 1);
                languageItems.Add(item);
            }
        }
        foreach (LanguageItemCtrl item in languageItems)
        {
            // Paired with the removal in OnDisable; without it an item would be added again on
            // each enable and notified once per copy.
            languageObsever.AddObserver(item);
        }
        soundToggle.SetToggleStatus(PlayerPrefs.GetInt(GameConst.OPTION_SOUND, 1) == 1);
        musicToggle.SetToggleStatus(PlayerPrefs.GetInt(GameConst.OPTION_MUSIC, 1) == 1);
        soundToggle.onToggleChange = OnSoundToggle;
        musicToggle.onToggleChange = OnMusicToggle;
        previousEscape = EscapeHandler.instance.EscapeHandling;
        EscapeHandler.instance.EscapeHandling = OnBackClicked;
    }

    void OnDisable()
    {
        EscapeHandler.instance.EscapeHandling = previousEscape;
        foreach (LanguageItemCtrl item in languageItems)
        {
            languageObsever.RemoveObserver(item);
        }
    }

    void OnSoundToggle(bool isOn)
    {
        PlayerPrefs.SetInt(GameConst.OPTION_SOUND, isOn ? 1 : 0);
        SoundPalette.Instance.SetVolumeSoundEffect(isOn ? 1 : 0);
    }

    void OnMusicToggle(bool isOn)
    {
        PlayerPrefs.SetInt(GameConst.OPTION_MUSIC, isOn ? 1 : 0);
        SoundPalette palette = SoundPalette.Instance;
        palette.volumeMultiplier = isOn ? 1 : 0;
        // Music plays at 0.6 times the multiplier: 0.6 when on, 0 when off.
        palette.bgmSource.volume = palette.volumeMultiplier * 0.6f;
    }

    public void OnBackClicked()
    {
        SingletonMono<MainGameManager>.Instance.OpeneScene(SceneNameConst.SELECT_SONG_SCENE);
    }
}
