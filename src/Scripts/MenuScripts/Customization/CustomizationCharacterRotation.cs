/*
 * Turns a preview object about its up axis while one of two hold buttons is pressed. Each button's
 * Pressed callback goes to RotateButtonStateChanged, which stops any running rotation coroutine
 * and, on a press, starts a new one in that button's direction; releasing either button stops it.
 * StartRotationCr holds the only running coroutine, so two directions never run at once.
 */
using VallaTra.Utils;
using System.Collections;
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    public class CustomizationCharacterRotation : MonoBehaviour
    {
        [SerializeField] private Transform rotationObj;
        [SerializeField] private float rotationSpeed;
        [SerializeField] private EventTriggerCallbacks rightButton;
        [SerializeField] private EventTriggerCallbacks leftButton;

        private bool rightDown;
        private bool leftDown;

        /// <summary>
        /// Handle to the running StartRotation coroutine, kept so the next press or release can
        /// stop it.
        /// </summary>
        private Coroutine StartRotationCr;

        private void Start()
        {
            rightButton.Pressed += RotateButtonStateChanged;
            leftButton.Pressed += RotateButtonStateChanged;
        }

        private void OnDestroy()
        {
            rightButton.Pressed -= RotateButtonStateChanged;
            leftButton.Pressed -= RotateButtonStateChanged;
        }

        private void RotateButtonStateChanged(EventTriggerCallbacks button, bool pressed)
        {
            if (button == rightButton && pressed)
            {
                if (StartRotationCr != null)
                    StopCoroutine(StartRotationCr);
                // The right button maps to Conterclockwise, a positive angle about Vector3.up, and
                // the left to Clockwise, a negative one.
                StartRotationCr = StartCoroutine(StartRotation(Rotate.Conterclockwise));
            }
            else if (button == rightButton && !pressed)
            {
                if (StartRotationCr != null)
                    StopCoroutine(StartRotationCr);
            }
            else if (button == leftButton && pressed)
            {
                if (StartRotationCr != null)
                    StopCoroutine(StartRotationCr);
                StartRotationCr = StartCoroutine(StartRotation(Rotate.Clockwise));
            }
            else if (button == leftButton && !pressed)
            {
                if (StartRotationCr != null)
                    StopCoroutine(StartRotationCr);
            }
        }

        private IEnumerator StartRotation(Rotate direction)
        {
            if (direction == Rotate.Conterclockwise)
            {
                while (true)
                {
                    // Runs once per frame until stopped; with rotationSpeed 90 and a time step of
                    // 0.02 the object turns 1.8 degrees each frame, whatever the real frame time.
                    rotationObj.Rotate(Vector3.up, Time.fixedUnscaledDeltaTime * rotationSpeed);
                    yield return null;
                }
            }
            else if (direction == Rotate.Clockwise)
            {
                while (true)
                {
                    rotationObj.Rotate(Vector3.up, -Time.fixedDeltaTime * rotationSpeed);
                    yield return null;
                }
            }
        }

        private enum Rotate
        {
            Clockwise, Conterclockwise
        }
    }
}
