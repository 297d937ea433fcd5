/*
 * Pauses and resumes the game by setting Time.timeScale to 0 or 1, and reports the time since the
 * scene loaded as a GameTime.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class GameTimeController : MonoBehaviour
    {
        // Используется для въезда без меню. 
        private void Start()
        {
            Resume();
        }

        public GameTime GetLevelTime()
        {
            return new GameTime(Time.timeSinceLevelLoad);
        }

        public void Pause()
        {
            Debug.Log("call pause");
            Time.timeScale = 0f;
        }
        public void Resume()
        {
            Debug.Log("call resume");
            Time.timeScale = 1f;
        }
    }
}
