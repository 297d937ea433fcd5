/*
 * Shows a message in a UI Text, fades it out, then hides objectToFade. Write fades in scaled game
 * time, while WriteRealtime waits and fades in unscaled time, so it still runs when Time.timeScale
 * is 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{

    public class GUITextFadeOut : MonoBehaviour
    {
        [SerializeField]
        private Text textUI;

        [SerializeField]
        private GameObject objectToFade;


        public void WriteRealtime(string text)
        {
            objectToFade.SetActive(true);
            textUI.text = text;
            // Stops any fade already running, so the new text starts again at full alpha instead
            // of two coroutines changing the same color.
            StopAllCoroutines();
            StartCoroutine(FadeInComboInfoRealtime());
        }

        public void Write(string text)
        {
            objectToFade.SetActive(true);
            textUI.text = text;
            StopAllCoroutines();
            StartCoroutine(FadeInComboInfo());
        }

        private IEnumerator FadeInComboInfoRealtime()
        {
            textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1f);

            float fadeStep = 0.01f;
            float timeStep = 0.5f;

            var wfs = new WaitForSecondsRealtime(timeStep);
            // Holds the text at full opacity for 4 unscaled seconds. After that, about 100 steps
            // of 0.01 alpha, one every 0.5 s, make the fade take roughly 50 s.
            yield return new WaitForSecondsRealtime(4);

            for (float step = 0; step < 1f; step += fadeStep)
            {
                textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1f - step);
                yield return wfs;
            }

            objectToFade.SetActive(false);
        }

        internal void Reset()
        {
            objectToFade.SetActive(false);
        }

        private IEnumerator FadeInComboInfo()
        {
            textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1f);

            float fadeStep = 0.01f;
            float timeStep = 0.04f;

            var wfs = new WaitForSeconds(timeStep);
            // About 100 steps of 0.04 scaled seconds take roughly 4 s at timeScale 1; at timeScale
            // 0, WaitForSeconds does not advance and the text stays visible.
            for (float step = 0; step < 1f; step += fadeStep)
            {
                textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1f - step);
                yield return wfs;
            }

            objectToFade.SetActive(false);
        }
    }
}
