/*
 * Pooled world-space text popup. Show places and colors the popup and starts a coroutine that
 * keeps it facing the game camera, holds it for freezeTime, then moves it upward while it fades
 * over time. When done, it hands itself back to PopupController for release to the pool.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class Popup : MonoBehaviour
    {
        public float speed;
        private GameObject popup;
        public TextMesh textMesh;

        private Transform mainCameraTransform;

        private PopupController controller;

        private void OnEnable()
        {
            if (textMesh == null)
            {
                textMesh = gameObject.GetComponentInChildren<TextMesh>();
            }
        }
        public void Show(PopupController controller, Vector3 position, string text, Color color, float time = 2f, float freezeTime = 0f)
        {
            this.controller = controller;
            // Activated before StartCoroutine, because Unity cannot start a coroutine on an
            // inactive object.
            gameObject.SetActive(true);
            transform.position = position;
            textMesh.color = color;
            textMesh.text = text;

            StartCoroutine(FadeOutSmoothly(time, freezeTime, color));
        }

        private IEnumerator FadeOutSmoothly(float time, float freezeTime, Color color)
        {
            float currentTime = 0f;
            var currentColor = color;
            while (currentTime < time + freezeTime)
            {
                transform.LookAt(controller.gameCamera.transform);
                // Uses scaled deltaTime, so the popup stops moving and fading while timeScale is
                // 0.
                currentTime += Time.deltaTime;
                if (currentTime > freezeTime)
                {
                    transform.Translate(Vector3.up * Time.deltaTime * speed);
                    // Alpha is based on total elapsed time, freeze included: with time 2 and
                    // freezeTime 0, alpha is 0.5 at 1 s; with freezeTime 1, alpha is already 0.5
                    // when the popup starts moving.
                    currentColor.a = 1f - Mathf.Clamp01(currentTime / time);
                    textMesh.color = currentColor;
                }
                yield return null;
            }
            controller.Release(gameObject);
        }
    }
}
