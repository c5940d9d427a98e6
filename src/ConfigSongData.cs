using System.Collections.Generic;
using UnityEngine;
public class ConfigSongData : GConfigDataTable<ConfigSongItem>
{
    private Dictionary<int,ConfigSongItem> songData = new Dictionary<int, ConfigSongItem>();
    #region Constructors

    public ConfigSongData() : base("ConfigSongData")
    {
    }

    #endregion

    /// <summary>
    /// Dictionary.Add throws on a repeated id, so song ids in the table must be unique.
    /// </summary>
    protected override void OnDataLoaded()
    {
        int count = records.Count;
        for (int i = 0; i < count; i++)
        {
            ConfigSongItem configValue = records[i];
            songData.Add(configValue.id,configValue);
        }
    }
    public Dictionary<int, ConfigSongItem> GetSongData()
    {
        return songData;
    }
    /// <summary>
    /// Ids below zero or at least the entry count are logged and answered with the song keyed 0. Any
    /// other id indexes the dictionary directly and throws if it is absent.
    /// </summary>
    public ConfigSongItem GetSongDataById(int id)
    {
        if(id >= songData.Count || id < 0)
        {
            Debug.LogError("CAN NOT FIND ID["+id+"] IN SONG DIC");
            return songData[0];
        }
        return songData[id];
    }
}
