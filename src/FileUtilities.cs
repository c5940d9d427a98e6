using System.IO;
using FullSerializer;
using UnityEngine;

/// <summary>
/// Files under the writable path (Application.persistentDataPath).
/// </summary>
public static class FileUtilities
{
    public static fsSerializer JSONSerializer = new fsSerializer();

    public static string GetWritablePath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    public static bool IsFileExist(string name)
    {
        return File.Exists(GetWritablePath(name));
    }

    /// <summary>
    /// The bytes of the file, or null when there is none. isFullPath takes name as the whole path.
    /// </summary>
    public static byte[] LoadFile(string name, bool isFullPath = false)
    {
        string path = isFullPath ? name : GetWritablePath(name);
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllBytes(path);
    }

    public static void SaveFile(byte[] data, string name)
    {
        string path = GetWritablePath(name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    /// <summary>
    /// Saved data is not encrypted (GameConst.IsEncypt is false), so the text comes back as it is.
    /// </summary>
    public static string DecodeData(string data)
    {
        return data;
    }
}
