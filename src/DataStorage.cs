/*
 * Keeps int, float and string values in three in-memory dictionaries and persists them together as
 * one JSON file in Unity's temporary cache folder. The static constructor loads the file and
 * creates a persistent saver object. Setters and deletes lock a shared object, and Save writes the
 * whole snapshot on a new background thread under the same lock, so a write never interleaves with
 * a locked change. Values reach the file only when Save or the saver writes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

public static class DataStorage
{
    private const string KEY = "data.ds";

    private static readonly object lockObject = new object();
    private static readonly string tempPath;
    private static readonly Data data = new Data();

    private static int targetFrame;

    /// <summary>
    /// This creates a GameObject, so the first use of DataStorage has to happen on Unity's main
    /// thread.
    /// </summary>
    static DataStorage()
    {
        tempPath = Application.temporaryCachePath;
        string filePath = Path.Combine(tempPath, KEY);
        
        if (File.Exists(filePath))
        {
            using (var sr = File.OpenText(filePath))
            {
                // A save file cut short (empty or broken JSON) is dropped, so the storage still works.
                try
                {
                    // A JSON "null" deserializes to null, so the ?? keeps the empty default
                    // object.
                    data = JsonConvert.DeserializeObject<Data>(sr.ReadToEnd()) ?? data;
                }
                catch (JsonException)
                {
                }
            }
        }

        var gameObject = new GameObject("DataStorageSaver");
        var dataStorageSaver = gameObject.AddComponent<DataStorageSaver>();
        // Keeps the saver alive across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(dataStorageSaver.gameObject);
    }

    /// <summary>
    /// One key can exist separately in each of the three dictionaries. This returns true if any of
    /// them holds it.
    /// </summary>
    public static bool HasKey(string key)
    {
        return data.dictionaryInt.ContainsKey(key) || data.dictionaryFloat.ContainsKey(key) ||
               data.dictionaryString.ContainsKey(key);
    }

    public static void SetInt(string key, int val)
    {
        lock (lockObject)
        {
            if (data.dictionaryInt.ContainsKey(key))
            {
                data.dictionaryInt[key] = val;
            }
            else
            {
                data.dictionaryInt.Add(key, val);
            }
        }
    }

    public static void SetFloat(string key, float val)
    {
        lock (lockObject)
        {
            if (data.dictionaryFloat.ContainsKey(key))
            {
                data.dictionaryFloat[key] = val;
            }
            else
            {
                data.dictionaryFloat.Add(key, val);
            }
        }
    }

    public static void SetString(string key, string val)
    {
        lock (lockObject)
        {
            if (data.dictionaryString.ContainsKey(key))
            {
                data.dictionaryString[key] = val;
            }
            else
            {
                data.dictionaryString.Add(key, val);
            }
        }
    }

    /// <summary>
    /// Returns the given default when the key is missing from the int dictionary, even if the same
    /// key is stored as another type.
    /// </summary>
    public static int GetInt(string key, int val = 0)
    {
        int result = val;
        return data.dictionaryInt.TryGetValue(key, out result) ? result : val;
    }

    public static float GetFloat(string key, float val = 0f)
    {
        float result = val;
        return data.dictionaryFloat.TryGetValue(key, out result) ? result : val;
    }

    public static string GetString(string key, string val = "")
    {
        string result = val;
        return data.dictionaryString.TryGetValue(key, out result) ? result : val;
    }

    /// <summary>
    /// Each call starts its own thread. The lock runs the writes one at a time, and each one writes
    /// the full current state.
    /// </summary>
    public static void Save()
    {
        Thread t = new Thread(ForceSave);
        t.Start();
    }

    public static void DeleteKey(string key)
    {
        lock (lockObject)
        {
            // The non-short-circuit | makes all three Remove calls run, so the key is removed from
            // every type.
            var isRemoved = data.dictionaryInt.Remove(key) | data.dictionaryFloat.Remove(key) | data.dictionaryString.Remove(key);
        }
    }

    public static void DeleteAll()
    {
        lock (lockObject)
        {
            data.dictionaryInt.Clear();
            data.dictionaryFloat.Clear();
            data.dictionaryString.Clear();
            
            // The file is deleted right away, without needing Save.
            File.Delete(Path.Combine(tempPath, KEY));
        }
    }
    
    private static void ForceSave()
    {
        lock (lockObject)
        {
            string json = JsonConvert.SerializeObject(data);
            // Overwrites the whole file with the serialized snapshot.
            File.WriteAllText(Path.Combine(tempPath, KEY), json);
        }
    }

    [Serializable]
    private class Data
    {
        [JsonProperty]
        public Dictionary<string, int> dictionaryInt = new Dictionary<string, int>();

        [JsonProperty]
        public Dictionary<string, float> dictionaryFloat = new Dictionary<string, float>();

        [JsonProperty]
        public Dictionary<string, string> dictionaryString = new Dictionary<string, string>();
    }

    private class DataStorageSaver : MonoBehaviour
    {
        /// <summary>
        /// Starts a background save on the frame whose number equals targetFrame.
        /// </summary>
        void Update()
        {
            if (targetFrame != Time.frameCount)
            {
                return;
            }
                
            Thread t = new Thread(ForceSave);
            t.Start();
        }
    }
}
