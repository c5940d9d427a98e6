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
    private Dictionary<string, Dictionary<object, T>> indexes = new Dictionary<string, Dictionary<object, T>>();
    private bool isAppending;

    public GConfigDataTable(string name)
    {
        tableName = name;
    }

    public int count
    {
        get { return records.Count; }
    }

    /// <summary>
    /// Adds the rows of text, then calls OnDataLoaded (at EndLoadAppend when inside
    /// BeginLoadAppend). False, adding nothing, when the text does not parse.
    /// </summary>
    public bool AppendConfigFromData(string text)
    {
        try
        {
            records.AddRange(new FileHelperEngine<T>().ReadString(text));
        }
        catch (FileHelpersException e)
        {
            Debug.LogError(tableName + ": " + e.Message);
            return false;
        }
        if (!isAppending)
        {
            OnDataLoaded();
        }
        return true;
    }

    public void BeginLoadAppend()
    {
        isAppending = true;
    }

    public void LoadFromAssetPath(string path)
    {
        AppendConfigFromData(Resources.Load<TextAsset>(path).text);
    }

    public void EndLoadAppend()
    {
        isAppending = false;
        OnDataLoaded();
    }

    protected virtual void OnDataLoaded()
    {
    }

    /// <summary>
    /// Indexes the rows by the value of their field fieldName.
    /// </summary>
    public void RebuildIndexField<K>(string fieldName)
    {
        FieldInfo field = typeof(T).GetField(fieldName);
        Dictionary<object, T> index = new Dictionary<object, T>();
        foreach (T record in records)
        {
            index[field.GetValue(record)] = record;
        }
        indexes[fieldName] = index;
    }

    /// <summary>
    /// The row whose field fieldName is key, or null.
    /// </summary>
    public T FindRecordByIndex<K>(string fieldName, K key)
    {
        Dictionary<object, T> index;
        T record = null;
        if (indexes.TryGetValue(fieldName, out index))
        {
            index.TryGetValue(key, out record);
        }
        return record;
    }
}
