using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using VallaTra.Data;

namespace Tests
{
    /// <summary>Starts the game as the example does, each time with its own data folder, and keeps what it logs.</summary>
    static class Play
    {
        public static readonly List<string> Log = new List<string>();

        public static string NewDir()
        {
            // A new folder under the temp path for each call keeps saved data apart between tests.
            string dir = Path.Combine(Path.GetTempPath(), "fox-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Host Menu(string dir = null)
        {
            // Log is shared by all tests, so each start keeps only its own output; tests count
            // "Sound: ..." lines in it.
            Log.Clear();
            Debug.Output = Log.Add;
            // A fixed seed makes spawns and prizes repeat between runs.
            UnityEngine.Random.InitState(7);
            return new Host(dir ?? NewDir());
        }

        /// <summary>The game scene of a player who has been through the first launch and the tutorial.</summary>
        public static Host Game(string dir = null)
        {
            Host host = Menu(dir);
            // Both flags are cleared before Play, so neither the panel nor the tutorial appears.
            GameData.Instance.customiztionData.firstLaunch = false;
            GameData.Instance.customiztionData.showTutorial = false;
            host.Tap("Canvas/Main/PlayButton");
            host.Wait(0.2f);
            return host;
        }

        public static T Find<T>(string path) where T : Component => Host.Find(path).GetComponent<T>();
        /// <summary>
        /// A missing object counts as hidden.
        /// </summary>
        public static bool Shown(string path) => Host.Find(path) != null && Host.Find(path).activeInHierarchy;
        public static string Text(string path) => Find<UnityEngine.UI.Text>(path).text;
    }
}
