using System.Collections.Generic;
using System.Reflection;
using FileHelpers;
using UnityEngine;

/// <summary>
/// Rows of T read from tab-separated text by FileHelpers, as T's attributes say (header row
/// skipped, empty and // lines ignored).
/// </summary>
public class GConfigDataTable<T> : IConfigDataTable where T : class
{
    protected List<T> records = new List<T>();
    private string tableName;
    private Dictionary<string, object> indexes = new Dictionary<string, object>();
    private bool isAppending;
    private int loadStart;

    public GConfigDataTable(string name)
    {
        tableName = name;
    }

    public int count
    {
        get { return records.Count; }
    }

    /// <summary>
    /// Adds the rows of text and calls OnDataLoaded for them (at EndLoadAppend when inside
    /// BeginLoadAppend). False, adding nothing, when the text does not parse.
    /// </summary>
    public bool AppendConfigFromData(string text)
    {
        T[] rows;
        try
        {
            rows = new FileHelperEngine<T>().ReadString(text);
        }
        catch (FileHelpersException e)
        {
            Debug.LogError(tableName + ": " + e.Message);
            return false;
        }
        if (!isAppending)
        {
            loadStart = records.Count;
        }
        records.AddRange(rows);
        if (!isAppending)
        {
            NotifyLoaded();
        }
        return true;
    }

    public void BeginLoadAppend()
    {
        isAppending = true;
        loadStart = records.Count;
    }

    public void LoadFromAssetPath(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogError(tableName + ": no asset " + path);
            return;
        }
        AppendConfigFromData(asset.text);
    }

    public void EndLoadAppend()
    {
        isAppending = false;
        NotifyLoaded();
    }

    /// <summary>
    /// While OnDataLoaded runs, records holds only the rows of this load, so each row reaches it
    /// once however many times the table is appended to.
    /// </summary>
    private void NotifyLoaded()
    {
        List<T> all = records;
        records = all.GetRange(loadStart, all.Count - loadStart);
        try
        {
            OnDataLoaded();
        }
        finally
        {
            records = all;
        }
    }

    protected virtual void OnDataLoaded()
    {
    }

    /// <summary>
    /// Indexes the rows in records by the value of their field fieldName; rows indexed before stay.
    /// </summary>
    public void RebuildIndexField<K>(string fieldName)
    {
        object index;
        if (!indexes.TryGetValue(fieldName, out index))
        {
            index = new Dictionary<K, T>();
            indexes[fieldName] = index;
        }
        FieldInfo field = typeof(T).GetField(fieldName);
        foreach (T record in records)
        {
            ((Dictionary<K, T>)index)[(K)field.GetValue(record)] = record;
        }
    }

    /// <summary>
    /// The row whose field fieldName is key, or null.
    /// </summary>
    public T FindRecordByIndex<K>(string fieldName, K key)
    {
        object index;
        T record = null;
        if (indexes.TryGetValue(fieldName, out index))
        {
            ((Dictionary<K, T>)index).TryGetValue(key, out record);
        }
        return record;
    }
}
