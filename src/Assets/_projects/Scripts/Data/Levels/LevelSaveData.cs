/*
 * Moves each level's completed count between the level assets and a serializable int array. Save
 * copies the counts by index, Load writes them back, and LoadDefault sets them all to zero.
 */
using System;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [Serializable]
    public class LevelSaveData : ISavable
    {
        private int[] completedLevels;

        /// <summary>
        /// Resolved through GameData.Instance on every access, so that instance must exist before
        /// any of these methods run.
        /// </summary>
        public LevelData Data => GameData.Instance.levelData;

        public void Load()
        {
            for (int i = 0; i < Data.Count; i++)
            {
                // Levels past the end of the saved array get 0: with 5 saved counts and 7 levels,
                // levels 5 and 6 load as 0.
                Data[i].completed = i < completedLevels.Length ? completedLevels[i] : 0;
            }
        }

        public void LoadDefault()
        {
            for (int i = 0; i < Data.Count; i++)
            {
                Data[i].completed = 0;
            }
        }

        public void Save()
        {
            completedLevels = new int[Data.Count];
            for (int i = 0; i < Data.Count; i++)
            {
                completedLevels[i] = Data[i].completed;
            }
        }
    }
}
