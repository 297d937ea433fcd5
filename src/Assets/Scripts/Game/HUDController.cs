/*
 * Keeps the in-game HUD in step with game data: coins, food, health, energy and the XP bar redraw
 * when their events fire, and an optional countdown timer ends the level when it runs out. Money,
 * food, health and energy handlers are subscribed in OnEnable and removed in OnDisable. The score,
 * kill and XP handlers are added in Start and also removed in OnDisable. The health bar handler
 * reports the character's death when health reaches zero.
 */
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Skills;
using VallaTra.Utils;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class HUDController : MonoBehaviour
    {
        [SerializeField] private RectTransform xpBottomImageRectTransform;
        [SerializeField] private Text levelStateText, levelTimerText, foodText, coinsText;
        [SerializeField] private Image healthImage;
        [SerializeField] private Image energyImage;
        [SerializeField] private Player player;
        private Level level;
        private Coroutine countDown;

        private SkillData.CharacterSkills playerSkill;

        /// <summary>
        /// Fetches the player's skill record on first use and caches it, so later reads and the
        /// unsubscription use the same object.
        /// </summary>
        public SkillData.CharacterSkills PlayerSkills
        {
            get
            {
                if (playerSkill != null)
                {
                    return playerSkill;
                }
                playerSkill = GameData.Instance.skillData.GetPlayerStats();
                return playerSkill;
            }
        }

        void Start()
        {
            ChangeCoinsText();
            ChangeFoodText();
            ChangeHealthBar();
            levelTimerText.gameObject.SetActive(false);
            GameState.instance.BotKill += ChangeLevelTextState;
            GameState.instance.LevelScoresChanged += Instance_LevelScoresChanged;
            PlayerSkills.XpChanged += ChangeXpBar;
            ChangeXpBar();
        }

        private void ChangeXpBar()
        {
            // The bar fills by stretching its right anchor to CurrentXp / NeedXpForLevelUp. The
            // float cast keeps the ratio fractional, so 30 of 120 XP gives 0.25.
            xpBottomImageRectTransform.anchorMax = new Vector2((float)PlayerSkills.CurrentXp / PlayerSkills.NeedXpForLevelUp, 1f);
        }

        private void Instance_LevelScoresChanged(int scores)
        {
            ChangeLevelTextState();
        }

        void ChangeLevelTextState()
        {
        }
        void ChangeLevelTextState(string nameKilledBot)
        {
        }

        IEnumerator RefreshOnNextFrame()
        {
            yield return null;
            levelStateText.text = level.GetLevelInfo();
        }


        void OnEnable()
        {
            GameData.Instance.moneyData.MoneyChanged += ChangeCoinsText;
            GameData.Instance.moneyData.FoodChanged += ChangeFoodText;
            player.HealthChanged += ChangeHealthBar;
            player.EnergyChanged += ChangeEnergyBar;
        }

        private void ChangeFoodText()
        {
            foodText.text = GameData.Instance.moneyData.Food.ToString();
            Color startColor = foodText.color;

            foodText.DOColor(Color.green, 0.3f).OnComplete(() => foodText.DOColor(startColor, 0.3f));
        }

        /// <summary>
        /// The coroutine handle is kept so StopTimer can cancel this countdown alone.
        /// </summary>
        internal void StartTimer(float time)
        {
            countDown = StartCoroutine(CountDown(time));
        }

        internal void StopTimer()
        {
            StopCoroutine(countDown);
            levelTimerText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Waits one frame, then shows the timer and takes one off it each second until it is no
        /// longer positive; starting from 3 it shows 3, 2, 1, 0 and then calls TimeIsUp. If the
        /// coroutine is stopped first, TimeIsUp does not fire.
        /// </summary>
        private IEnumerator CountDown(float time)
        {
            WaitForSeconds wfs = new WaitForSeconds(1);
            yield return null;
            levelTimerText.gameObject.SetActive(true);
            levelTimerText.text = new GameTime(time).ToString();
            while (time > 0)
            {
                yield return wfs;
                time--;
                levelTimerText.text = new GameTime(time).ToString();
            }
            GameState.instance.TimeIsUp();
        }

        void OnDisable()
        {
            GameData.Instance.moneyData.MoneyChanged -= ChangeCoinsText;
            GameData.Instance.moneyData.FoodChanged -= ChangeFoodText;
            player.HealthChanged -= ChangeHealthBar;
            player.EnergyChanged -= ChangeEnergyBar;
            // This also cancels any running countdown, so disabling the HUD stops the level timer.
            StopAllCoroutines();
            PlayerSkills.XpChanged -= ChangeXpBar;
            GameState.instance.BotKill -= ChangeLevelTextState;
            GameState.instance.LevelScoresChanged -= Instance_LevelScoresChanged;
        }

        void ChangeEnergyBar()
        {
            energyImage.fillAmount = player.Energy / player.MaxEnergy;
        }

        void ChangeHealthBar()
        {
            // Every health change that leaves health at or below zero reports a death, so further
            // changes at zero report it again.
            if (player.Health <= 0)
            {
                GameState.instance.CharDied();
            }
            healthImage.fillAmount = player.Health / player.MaxHealth;
        }

        void ChangeCoinsText()
        {
            coinsText.text = GameData.Instance.moneyData.Money.ToString();
            Color startColor = coinsText.color;

            coinsText.DOColor(Color.green, 0.3f).OnComplete(() => coinsText.DOColor(startColor, 0.3f));
        }
    }
}
