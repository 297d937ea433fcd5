// Stand-in for Unity Standard Assets' CrossPlatformInputManager: virtual axes and buttons set by the host.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, int> buttonDownFrames = new Dictionary<string, int>();

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static bool GetButtonDown(string name)
        {
            int frame;
            return buttonDownFrames.TryGetValue(name, out frame) && frame == Time.frameCount;
        }

        // A new run of the application starts with no axis tilted and no button down.
        public static void Reset()
        {
            axes.Clear();
            buttonDownFrames.Clear();
        }

        // Called between frames: the button is down during the next frame (frameCount grows at its start).
        public static void SetButtonDown(string name)
        {
            buttonDownFrames[name] = Time.frameCount + 1;
        }
    }
}
