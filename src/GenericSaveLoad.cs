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
            T obj = new T();
            byte[] data = FileUtilities.LoadFile(name);
            if (data == null)
            {
                return obj;
            }
            fsData json = fsJsonParser.Parse(FileUtilities.DecodeData(Encoding.UTF8.GetString(data)));
            if (FileUtilities.JSONSerializer.TryDeserialize(json, ref obj).Failed)
            {
                Debug.LogWarning("Cannot read " + name);
            }
            return obj;
        }

        public static void SaveObjectToFile<T>(T obj, string name)
        {
            fsData json;
            FileUtilities.JSONSerializer.TrySerialize(obj, out json);
            SaveTextToFile(fsJsonPrinter.CompressedJson(json), name);
        }

        public static void SaveTextToFile(string text, string name)
        {
            FileUtilities.SaveFile(Encoding.UTF8.GetBytes(text), name);
        }
    }
}
