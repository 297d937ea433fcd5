/*
 * Turns each score event into a combo. Events closer together than the cooldown raise a
 * multiplier, the event's points are multiplied by it and added to the total, and a combo badge
 * fades out over the cooldown. Start shows the current total and subscribes to
 * GameState.ScoresChanged, and OnDestroy unsubscribes.
 */
using VallaTra.Sound;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class GUIComboCounter : MonoBehaviour
    {
        [SerializeField] private Text totalScores, comboTextStatic;
        [SerializeField] private float comboCooldown;
        [SerializeField] private Text comboText;
        [SerializeField] private GameObject comboHitGameobject;
        [SerializeField] private Image comboHitImage;
        private float lastTimeBotDied;
        private int comboCount;
        private bool newScoreAdding;
        public int ComboCount => comboCount;
        private Color totalScoresStartColor;

        void Start()
        {
            newScoreAdding = false;
            comboCount = 0;
            totalScoresStartColor = totalScores.color;
            ChangeScores();
            comboText.text = string.Empty;
            comboHitGameobject.SetActive(false);
            lastTimeBotDied = Time.time;
            GameState.instance.ScoresChanged += ChangeComboCounter;
        }

        private void ChangeScores()
        {
            totalScores.text = GameState.instance.Scores.ToString();
            // Flashes the total green for 0.4 s, then tweens it back over 0.2 s to the color
            // captured in Start.
            totalScores.DOColor(Color.green, 0.4f).OnComplete(() => totalScores.DOColor(totalScoresStartColor, 0.2f));
        }

        private void OnDestroy()
        {
            GameState.instance.ScoresChanged -= ChangeComboCounter;
        }

        void ChangeComboCounter(int scores)
        {
            newScoreAdding = true;
            float deltaTime = Time.time - lastTimeBotDied;
            lastTimeBotDied = Time.time;
            // Example with a 2 s cooldown and events worth 3 points one second apart: the combo
            // goes 1, 2, 3 and adds 3, 6 and 9 points; a gap longer than 2 s resets it to 1.
            if (deltaTime > comboCooldown)
            {
                comboCount = 1;
            }else
            {
                comboCount++;
            }
            GameState.instance.Scores += comboCount * scores;
            ChangeScores();
            comboHitGameobject.SetActive(true);
            comboText.text = comboCount.ToString();
            // Stopping the running fade first means only one fade animates the badge, and it
            // restarts at full opacity.
            StopAllCoroutines();
            StartCoroutine(FadeInComboInfo());
        }

        IEnumerator FadeInComboInfo()
        {
            newScoreAdding = false;
            comboHitImage.color = new Color(comboHitImage.color.r, comboHitImage.color.g, comboHitImage.color.b, 1);
            comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 1);
            comboTextStatic.color = new Color(comboTextStatic.color.r, comboTextStatic.color.g, comboTextStatic.color.b, 1);
            float timeForStep = 0.05f;
            WaitForSeconds wfs = new WaitForSeconds(timeForStep);
            // Alpha drops by 0.05 every 0.05 s, so it reaches 0 after about one second. With a 0.5
            // s cooldown the loop ends at about alpha 0.55, and then the badge is hidden.
            for (float k = 0; k < comboCooldown; k += timeForStep)
            {
                comboHitImage.color = new Color(comboHitImage.color.r, comboHitImage.color.g, comboHitImage.color.b, 1 - k);
                comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 1 - k);
                comboTextStatic.color = new Color(comboTextStatic.color.r, comboTextStatic.color.g, comboTextStatic.color.b, 1 - k);

                if (newScoreAdding)
                {
                    break;
                }
                yield return wfs;

            }
            comboHitGameobject.SetActive(false);
        }
    }
}
