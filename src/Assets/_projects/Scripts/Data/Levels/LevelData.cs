/*
 * A ScriptableObject asset holding the ordered list of levels, read by index, with Count as its
 * length; an index outside 0..Count-1 throws.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    /// <summary>
    /// Уровни видны игроку в меню.
    /// </summary>
    [CreateAssetMenu(fileName = "Level Data", menuName = "Data/Level Data", order = 4)]
    public class LevelData : ScriptableObject
    {
        public Level[] levels;       
        public Level this[int index]
        {
            get { return levels[index]; }
        }

        public int Count => levels.Length;

    }
}
