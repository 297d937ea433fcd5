/*
 * XP version of Popup: the text uses xpColor, and a sprite icon, tinted white, fades along with
 * it. Otherwise it places itself, faces the game camera, waits freezeTime, rises and fades, then
 * releases itself through PopupController.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class PopupXp : MonoBehaviour
    {
        public float speed;
        private GameObject popup;
        public TextMesh textMesh;
        public SpriteRenderer spriteRenderer;

        private Transform mainCameraTransform;

        private PopupController controller;

        public Color xpColor;

        private void OnEnable()
        {
            if (textMesh == null)
            {
                textMesh = gameObject.GetComponentInChildren<TextMesh>();
            }
        }

        public void ShowXp(PopupController controller, Vector3 position, string text, float time = 2f, float freezeTime = 0f)
        {
            this.controller = controller;
            // Activated first, since Unity cannot start a coroutine on an inactive object.
            gameObject.SetActive(true);
            transform.position = position;
            textMesh.text = text;

            StartCoroutine(FadeOutSmoothlyXp(time, freezeTime, xpColor));
        }

        private IEnumerator FadeOutSmoothlyXp(float time, float freezeTime, Color xpColor)
        {
            float currentTime = 0f;

            var currentColor = xpColor;
            // White leaves the sprite's own colors untouched, so only its alpha changes.
            var whiteColor = Color.white;
            while (currentTime < time + freezeTime)
            {
                transform.LookAt(controller.gameCamera.transform);
                currentTime += Time.deltaTime;
                if (currentTime > freezeTime)
                {
                    transform.Translate(Vector3.up * Time.deltaTime * speed);
                    // One alpha value drives both the text and the sprite, so they fade out
                    // together. With time 2, alpha is 0.25 at 1.5 s elapsed, and the elapsed time
                    // includes any freeze.
                    var alpha = 1f - Mathf.Clamp01(currentTime / time);
                    currentColor.a = alpha;
                    whiteColor.a = alpha;

                    textMesh.color = currentColor;
                    spriteRenderer.color = whiteColor;
                }
                yield return null;
            }
            controller.Release(gameObject);
        }
    }
}
