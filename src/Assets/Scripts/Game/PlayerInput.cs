/*
 * Each frame, reads movement axes and three buttons through CrossPlatformInputManager and writes
 * them into the IControlable on the same object. Axes are forced to zero when timeScale is at or
 * below 0.05, but buttons are passed through either way. GetButtonDown is true only on the frame
 * of the press, so Attack, Fly and Jump hold their value for one frame before the next Update
 * overwrites them.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace VallaTra.Game {
    public class PlayerInput : MonoBehaviour {
        private IControlable controlableUnit;

        private const string jumpStr = "Jump";
        private const string attackStr = "Fire1";
        private const string flyStr = "Flying";

        private float horizontal;
        private float vertical;
        /// <summary>
        /// These are public so the axis names can be changed per instance in the inspector.
        /// </summary>
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";

        private void Awake() {
            controlableUnit = GetComponent<IControlable>();
        }

        private void Update() {
            horizontal = CrossPlatformInputManager.GetAxis(horizontalAxis);
            vertical = CrossPlatformInputManager.GetAxis(verticalAxis);
            // The 0.05 threshold treats a paused or near-paused game as no movement input.
            if (Time.timeScale > 0.05f) {
                controlableUnit.Horizontal = horizontal;
                controlableUnit.Vertical = vertical;
            } else {
                controlableUnit.Horizontal = 0;
                controlableUnit.Vertical = 0;
            }
            GetButtonsInput();
        }

        private void GetButtonsInput() {
            controlableUnit.Attack = CrossPlatformInputManager.GetButtonDown(attackStr);
            controlableUnit.Fly = CrossPlatformInputManager.GetButtonDown(flyStr);
            controlableUnit.Jump = CrossPlatformInputManager.GetButtonDown(jumpStr);
        }
    }
}
