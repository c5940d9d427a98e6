using System.Text;
using Evvezo.Utils;
using UnityEngine;

/// <summary>
/// The game's strings in the current language (1-based, as OPTION_LANGUAGE).
/// </summary>
public class CyraraLocalization : SingletonMono<CyraraLocalization>
{
    public Sprite[] flagIcons;
    private ConfigString configString;
    private int languageIndex = 1;

    /// <summary>
    /// Loads the saved table, else the bundled one, so messages shown before the download exist.
    /// </summary>
    public void Init()
    {
        byte[] data = FileUtilities.LoadFile(GameConst.FILE_NAME_LOCAL_CONFIG_LOCALIZATION);
        if (data == null)
        {
            data = Resources.Load<TextAsset>("LocalConfigFirstTime/" + GameConst.FILE_NAME_LOCAL_CONFIG_LOCALIZATION).bytes;
        }
        configString = new ConfigString();
        configString.AppendConfigFromData(FileUtilities.DecodeData(Encoding.UTF8.GetString(data)));
        SetDefaultLanguage();
    }

    /// <summary>
    /// An empty string when the table has no such id.
    /// </summary>
    public string GetString(int id)
    {
        string text = configString == null ? null : configString.GetString(id, languageIndex);
        return text == null ? string.Empty : text;
    }

    public void SetConfigString(ConfigString config)
    {
        configString = config;
    }

    /// <summary>
    /// The saved language when the table has it, else the first one.
    /// </summary>
    public void SetDefaultLanguage()
    {
        languageIndex = 1;
        SetLanguage(PlayerPrefs.GetInt(GameConst.OPTION_LANGUAGE));
    }

    /// <summary>
    /// Ignored when the table has no such language.
    /// </summary>
    public void SetLanguage(int index)
    {
        if (configString != null && index >= 1 && index <= configString.languages.Count)
        {
            languageIndex = index;
        }
    }
}
