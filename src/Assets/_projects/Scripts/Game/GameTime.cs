/*
 * Minutes-and-seconds value for display: seconds of 60 or more are carried into minutes, and the
 * result is formatted as m:ss.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public struct GameTime
    {
        private int minutes;
        private int seconds;
        /// <summary>
        /// The fraction is dropped, so 125.9 becomes 125 seconds.
        /// </summary>
        public GameTime(float sec) : this(0, (int)sec)
        {
        }
        public GameTime(int min, int sec)
        {
            if (sec > 59)
            {
                // 125 seconds gives deltaMin 2, which leaves 2 minutes and 5 seconds, printed as
                // "2:05".
                int deltaMin = sec / 60;
                min += deltaMin;
                sec -= deltaMin * 60;
            }

            minutes = min;
            seconds = sec;
        }
        public int Minutes { get { return minutes; } }

        public int Seconds { get { return seconds; } }

        public override string ToString()
        {
            string ss = seconds > 9 ? string.Empty : "0";
            return minutes.ToString() + ":" + ss + seconds.ToString();
        }
    }
}
