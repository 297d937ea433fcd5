/*
 * Ready turns true once Cooldown seconds of scaled time have passed since the last Reset; a timer
 * that was never reset starts ready.
 */
using UnityEngine;

namespace VallaTra.Utils
{
    public class Timer : MonoBehaviour
    {
        private float lastReset = float.NegativeInfinity;

        public float Cooldown { get; set; }

        public bool Ready
        {
            get { return Time.time - lastReset >= Cooldown; }
        }

        public void Reset()
        {
            lastReset = Time.time;
        }
    }
}
