/*
 * Runs an hourly free coin prize. A loop compares the saved last-claim time with the clock once a
 * second, fills the icons with the elapsed fraction, shows the remaining time and enables the
 * claim button once an hour has passed. Claiming stores the current time, shows the prize panel
 * and adds a random amount of money.
 */
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Utils;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.FreePrize
{
    public class FreePrizeManager : MonoBehaviour
    {
        [Space]
        public Image imageBackground;
        public Image freePrizeIcon;
        public Text timeRewardText;
        public GameObject rewardObject;
        public Button getRewardButton;
        public Text prizeText;
        public Button closePrizeMenuButton;
        const int REWARD_TIME_SECONDS = 3600;

        public int minPrize = 20, maxPrize = 60;

        DateTime LastReward
        {
            // With no saved value the default is one hour ago, so on a first launch the prize is
            // ready at once.
            get { return DateTime.Parse(PlayerPrefs.GetString("freePrize", DateTime.Now.Subtract(TimeSpan.FromHours(1)).ToString())); }
            set { PlayerPrefs.SetString("freePrize", value.ToString()); }
        }
        private void Start()
        {
            getRewardButton.onClick.AddListener(() =>
            {
                ShowPrize();
            });
            closePrizeMenuButton.onClick.AddListener(() =>
            {
                rewardObject.SetActive(false);
            });
            StartCoroutine(StartTimer());
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }

        IEnumerator StartTimer()
        {
            WaitForSeconds wfs = new WaitForSeconds(1);
            while (true)
            {
                double secondsPassed = (DateTime.Now - LastReward).TotalSeconds;

                // A saved time in the future resets the claim time to now; the button stays
                // disabled on that tick because the elapsed value is negative.
                if (secondsPassed < 0)
                {
                    LastReward = DateTime.Now;
                }else
                {
                    if(secondsPassed > REWARD_TIME_SECONDS)
                    {
                        secondsPassed = REWARD_TIME_SECONDS;
                    }
                    // Example: 1800 s elapsed leaves 1800 s on the timer and fills the icons to
                    // 0.5. Elapsed time is capped at 3600, so the fill never exceeds 1.
                    GameTime gameTime = new GameTime(REWARD_TIME_SECONDS - (float)secondsPassed);

                    string time;
                    // When nothing remains, the time text is cleared instead of showing zeros.
                    if(gameTime.Minutes == 0 && gameTime.Seconds == 0)
                    {
                        time = string.Empty;
                    }
                    else
                    {
                        time = gameTime.ToString();
                    }
                    SetGUI((float)secondsPassed / REWARD_TIME_SECONDS, time);
                }

                getRewardButton.interactable = secondsPassed >= REWARD_TIME_SECONDS;

                yield return wfs;
            }
        }

        void SetGUI(float part, string textTime)
        {
            imageBackground.fillAmount = part;
            freePrizeIcon.fillAmount = part;
            timeRewardText.text = textTime;
        }

        void ShowPrize()
        {
            rewardObject.SetActive(true);
            LastReward = DateTime.Now;
            // Unity's integer Random.Range excludes the maximum, so the defaults give 20 to 59
            // coins.
            int prize = UnityEngine.Random.Range(minPrize, maxPrize);
            GameData.Instance.moneyData.Money += prize;
            prizeText.text = prize.ToString();
        }
    }
}
