/*
 * Persists a fixed set of savable data objects to one binary file under Unity's persistent data
 * path. It loads on Awake and writes on application quit. Save and Load each work on a fresh list
 * from GetISavableData: Save runs each object's Save and then serializes the list, and Load
 * deserializes the stored list and runs each entry's Load. A missing or unreadable file falls back
 * to LoadDefault on fresh objects, and ClearData wipes both the file and PlayerPrefs.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace VallaTra.Data
{
    public class SaveData : MonoBehaviour
    {
        /// <summary>
        /// Appended directly to Application.persistentDataPath, so the leading slash is what places
        /// the file inside that folder.
        /// </summary>
        const string savePath = "/fox.dat";

        private void Awake()
        {
            Load();
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        public void ClearData()
        {
            File.Delete(Application.persistentDataPath + savePath);

            PlayerPrefs.DeleteAll();
            
            // Defaults are only reloaded in play mode; outside play mode the call just deletes the
            // stored data.
            if (Application.isPlaying)
                LoadDefault();
        }

        public void Save()
        {
            List<ISavable> savableData = GetISavableData();

            foreach (ISavable data in savableData)
            {
                data.Save();
            }

            using (FileStream fs = File.Create(Application.persistentDataPath + savePath))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                Debug.Log($"<b>File saved at: </b>{Application.persistentDataPath + savePath}");

                // The whole list is serialized after each object's Save has run, so whatever those
                // calls stored in the objects' fields is what the file holds.
                formatter.Serialize(fs, savableData);
            }
        }

        public void Load()
        {
            if (File.Exists(Application.persistentDataPath + savePath))
            {
                Debug.Log($"<b>Load File:</b> {Application.persistentDataPath + savePath}");
                using (FileStream fs = File.Open(Application.persistentDataPath + savePath, FileMode.Open))
                {
                    BinaryFormatter formatter = new BinaryFormatter();

                    List<ISavable> savableData;
                    try
                    {
                        // Only a SerializationException falls back to defaults; in that case the
                        // entries' Load methods are not called.
                        savableData = (List<ISavable>)formatter.Deserialize(fs);
                    }
                    catch (SerializationException ex)
                    {
                        Debug.Log(ex.Message);
                        LoadDefault();
                        return;
                    }

                    foreach (ISavable data in savableData)
                    {
                        data.Load();
                    }
                }
            }
            else
            {
                LoadDefault();
            }
        }

        private void LoadDefault()
        {
            List<ISavable> savableData = GetISavableData();

            foreach (ISavable data in savableData)
            {
                data.LoadDefault();
            }
        }

        private static List<ISavable> GetISavableData()
        {
            // Each call builds a new instance of every type, always in this order, which is the
            // order Save, Load and LoadDefault visit them.
            return new List<ISavable>()
            {
                new UpgradeSaveData(),
                new CustomizationSaveData(),
                new Levels.LevelSaveData(),
                new MoneySaveData(),
                new Skills.SkillSaveData(),
            };
        }
    }
}
