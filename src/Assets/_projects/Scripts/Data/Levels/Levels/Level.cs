/*
 * Abstract base for level goals. Listen stores the GameState and subscribes to its events,
 * Unlisten detaches from them, and GetLevelInfo describes the current progress; completed counts
 * wins of the level.
 */
using System;
using VallaTra.Utils;
using UnityEngine;
using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public abstract class Level : ScriptableObject
    {
        [Header("General")]
        public string sceneName;

        [Multiline]
        public string description;

        [Header("Statistics")]
        public int completed;

        public int reward;

        public int xpReward;

        [Header("Level prefabs")]
        public GameObject[] levelPrefabs;

        public abstract bool RefreshGameInfo { get; }
        public event Action InfoChanged;

        public abstract void Listen(GameState state);

        public abstract void Unlisten();
        public abstract string GetLevelInfo();

        /// <summary>
        /// A C# event can only be raised inside the class that declares it, so subclasses call this
        /// method to fire InfoChanged.
        /// </summary>
        public void LevelInfoChanged()
        {
            InfoChanged?.Invoke();
        }
    }
}
