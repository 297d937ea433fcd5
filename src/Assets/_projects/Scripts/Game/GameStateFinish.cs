/*
 * Runs the win screen. Win pauses time, works out the money reward with the economy upgrade bonus,
 * pays the money and XP, counts the level completion, saves, animates the stars and the resume
 * button, and schedules an interstitial ad. The double-reward button calls Reward, which pays the
 * same amounts once more. The resume button restores time and hands control back to
 * QuestController.FinishQuest.
 */
using System.Collections;
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Menu;
using VallaTra.Menu.Upgrades;
using VallaTra.Sound;
using VallaTra.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class GameStateFinish : MonoBehaviour
    {
        [SerializeField]
        private GameObject winMenu;
        [SerializeField]
        private GameTimeController time;
        [SerializeField]
        private Text moneyText;
        [SerializeField]
        private Text xpText;
        [Header("Buttons")]
        [SerializeField]
        private Button resumeButton;
        [SerializeField]
        private RewardVideoButton doubleRewardButton;
        [Header("Animations")]
        [SerializeField]
        private RectTransform resumeButtonRectTr;
        [SerializeField]
        private Image star1;
        [SerializeField]
        private Image star2;
        [SerializeField]
        private Image star3;

        private int currentReward;
        private int currentXpReward;
        private UpgradeData.UpgradeInfo upgradEconomy;

        private void Start()
        {
            // Cached once in Start, so Win depends on Start having already run; the upgrade is
            // looked up by this name key.
            upgradEconomy = GameData.Instance.upgradeData.GetUpgradeByName("economyUpgrName");
        }

        internal void Win(QuestController questController, Level currentQuest)
        {
            // Pausing sets Time.timeScale to 0, which is why the animations use SetUpdate(true)
            // and the ad delay waits in realtime.
            time.Pause();
            winMenu.SetActive(true);
            var economyLevel = upgradEconomy.CurrentUpgradeLevel;
            // Each economy level adds 5% of the base reward, rounded down: a reward of 100 at
            // level 3 gives 100 + floor(15) = 115, and a reward of 30 at level 1 gives 30 +
            // floor(1.5) = 31.
            currentReward = currentQuest.reward + Mathf.FloorToInt(currentQuest.reward * economyLevel * 0.05f);
            moneyText.text = currentReward.ToString();
            currentXpReward = currentQuest.xpReward;
            xpText.text = currentXpReward.ToString();
            doubleRewardButton.SetReward(Reward);
            doubleRewardButton.gameObject.SetActive(true);
            // Money, XP and the completed count are all changed before saveData.Save is called
            // below.
            GameData.Instance.moneyData.Money += currentReward;
            GameData.Instance.skillData.GetPlayerStats().AddXp(currentQuest.xpReward);
            currentQuest.completed++;
            StartWinAnimation();
            SoundController.Instance.Play("win");
            GameData.Instance.saveData.Save();
            // Cleared first so that repeated Win calls on this object do not pile up FinishQuest
            // listeners.
            resumeButton.onClick.RemoveAllListeners();
            resumeButton.onClick.AddListener(() =>
            {
                time.Resume();
                winMenu.SetActive(false);
                questController.FinishQuest();
            });
            StartCoroutine(ShowAd());
        }

        private IEnumerator ShowAd()
        {
            // Uses an unscaled wait because scaled time is frozen by the pause.
            yield return new WaitForSecondsRealtime(3f);
            HeyzapAd.Instance.ShowInterstitial();
        }

        private void OnDestroy()
        {
            // Stops a pending ShowAd, so no ad is requested after this object is destroyed.
            StopAllCoroutines();
        }

        private void StartWinAnimation()
        {
            var fadeColor = new Color(1f, 1f, 1f, 0f);
            var startSize = Vector3.one * 3;

            star1.color = fadeColor;
            star1.rectTransform.localScale = startSize;

            star2.color = fadeColor;
            star2.rectTransform.localScale = startSize;

            star3.color = fadeColor;
            star3.rectTransform.localScale = startSize;

            // The stars start transparent at triple size and shrink to normal while fading in, one
            // after another at 1.2 s, 2.0 s and 2.8 s, over 0.8 s each. The resume button starts
            // at zero scale and grows in from 3.1 s, so it is not visible before then.
            resumeButtonRectTr.localScale = Vector3.zero;

            var step = 0.8f;

            star1.DOColor(Color.white, step).SetUpdate(true).SetDelay(1.2f);
            star1.rectTransform.DOScale(1f, step).SetUpdate(true).SetDelay(1.2f);

            star2.DOColor(Color.white, step).SetUpdate(true).SetDelay(2f);
            star2.rectTransform.DOScale(1f, step).SetUpdate(true).SetDelay(2f);

            star3.DOColor(Color.white, step).SetUpdate(true).SetDelay(2.8f);
            star3.rectTransform.DOScale(1f, step).SetUpdate(true).SetDelay(2.8f);

            resumeButtonRectTr.DOScale(1f, 1f).SetUpdate(true).SetDelay(3.1f);
        }
        private void Reward()
        {
            // Pays the stored reward a second time, so the total paid is double. The labels show
            // that doubled figure, with 115 becoming 230, and the button is hidden so it is not
            // offered again.
            GameData.Instance.moneyData.Money += currentReward;
            GameData.Instance.skillData.GetPlayerStats().AddXp(currentXpReward);
            moneyText.text = (currentReward * 2).ToString();
            xpText.text = (currentXpReward * 2).ToString();
            doubleRewardButton.gameObject.SetActive(false);

        }
    }
}
