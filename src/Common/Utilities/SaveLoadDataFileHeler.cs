using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

namespace Common.Utilities
{
    /// <summary>
    /// Reads and writes a save record with DataContractSerializer, which honours [Serializable],
    /// [OptionalField] and [OnDeserializing]. Paths such as "/TF.dat" are relative to
    /// Application.persistentDataPath.
    /// </summary>
    public static class SaveLoadDataFileHeler
    {
        /// <summary>
        /// Returns null when nothing has been saved at the path yet.
        /// </summary>
        public static T LoadPlayerResourceFromFile<T>(string path) where T : class
        {
            string fullPath = Application.persistentDataPath + path;
            if (!File.Exists(fullPath))
            {
                return null;
            }

            using (FileStream stream = File.OpenRead(fullPath))
            {
                return (T) new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }

        public static void SaveDataToFile<T>(T data, string path)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            using (FileStream stream = File.Create(Application.persistentDataPath + path))
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, data);
            }
        }
    }
}
