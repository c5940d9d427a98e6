using System;
using System.Text;
using FullSerializer;
using UnityEngine;

namespace Evvezo.Utils
{
    /// <summary>
    /// Objects saved as JSON files under the writable path.
    /// </summary>
    public static class GenericSaveLoad
    {
        /// <summary>
        /// A new T when the file is missing or does not parse.
        /// </summary>
        public static T LoadObjectFromFile<T>(string name) where T : new()
        {
            byte[] data = FileUtilities.LoadFile(name);
            T obj = new T();
            if (data == null)
            {
                return obj;
            }
            try
            {
                fsData json = fsJsonParser.Parse(FileUtilities.DecodeData(Encoding.UTF8.GetString(data)));
                if (!FileUtilities.JSONSerializer.TryDeserialize(json, ref obj).Failed && obj != null)
                {
                    return obj;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Cannot read " + name + ": " + e.Message);
            }
            return new T();
        }

        public static void SaveObjectToFile<T>(T obj, string name)
        {
            fsData json;
            if (FileUtilities.JSONSerializer.TrySerialize(obj, out json).Failed)
            {
                Debug.LogError("Cannot write " + name);
                return;
            }
            SaveTextToFile(fsJsonPrinter.CompressedJson(json), name);
        }

        public static void SaveTextToFile(string text, string name)
        {
            FileUtilities.SaveFile(Encoding.UTF8.GetBytes(text), name);
        }
    }
}
