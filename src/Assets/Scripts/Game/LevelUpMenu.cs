/*
 * Shows an animated level-up panel whenever the player's level changes. It saves progress, pauses
 * the game, pops in three stars and then the close button, and writes a message with the
 * character, the new level and the XP needed next. The close button does nothing until
 * ChangeCanClose unlocks it; after that it hides the panel and resumes the game.
 */
using VallaTra.Data;
using VallaTra.Sound;
using VallaTra.Skills;
using VallaTra.Utils;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class LevelUpMenu : MonoBehaviour
    {
        [SerializeField] private GameObject winmenu;
        [SerializeField] private GameTimeController gameTime;
        [SerializeField] private Button close;
        [SerializeField] private RectTransform closeRectTr;
        [SerializeField] private Text levelUpMessage, nextLevelTextValue;
        [SerializeField] private GameObject lvlUpMenu;
        [SerializeField] private Image star1, star2, star3;
        private bool canClose;
        private SkillData.CharacterSkills character;

        void Start()
        {
            character = GameData.Instance.skillData.GetPlayerStats();
            character.LevelChanged += OnLevelUpOpenMenu;
            close.onClick.AddListener(() =>
            {
                if (canClose)
                {
                    lvlUpMenu.SetActive(false);
                    gameTime.Resume();
                }
            });
        }

        private void OnDestroy()
        {
            character.LevelChanged -= OnLevelUpOpenMenu;
        }

        void OnLevelUpOpenMenu(int level)
        {
            GameData.Instance.saveData.Save();
            // The win sound and the delayed interstitial ad play only while the win menu is not
            // showing.
            if (!winmenu.activeInHierarchy)
            {

                SoundController.Instance.Play("win", 1f, 1f);
                StartCoroutine(ShowAd());
            }
            canClose = false;
            lvlUpMenu.SetActive(true);
            gameTime.Pause();


            star1.color = new Color(1, 1, 1, 0);
            star1.rectTransform.localScale = Vector3.one * 3;

            star2.color = new Color(1, 1, 1, 0);
            star2.rectTransform.localScale = Vector3.one * 3;

            star3.color = new Color(1, 1, 1, 0);
            star3.rectTransform.localScale = Vector3.one * 3;

            closeRectTr.localScale = Vector3.zero;


            // SetUpdate(true) makes these tweens independent of Time.timeScale. The stars appear
            // at 1.2, 2.0 and 2.8 s and each takes 0.8 s, and the close button grows in from 3.1
            // s.
            star1.DOColor(Color.white, 0.8f).SetUpdate(true).SetDelay(1.2f);
            star1.rectTransform.DOScale(1, 0.8f).SetUpdate(true).SetDelay(1.2f);

            star2.DOColor(Color.white, 0.8f).SetUpdate(true).SetDelay(2f);
            star2.rectTransform.DOScale(1, 0.8f).SetUpdate(true).SetDelay(2f);

            star3.DOColor(Color.white, 0.8f).SetUpdate(true).SetDelay(2.8f);
            star3.rectTransform.DOScale(1, 0.8f).SetUpdate(true).SetDelay(2.8f);

            closeRectTr.DOScale(1, 1).SetUpdate(true).SetDelay(3.1f);

            string str = character.Name + " " + LocalizationService.Instance.GetTextByKey("getLvl") + " " + character.Level;

            levelUpMessage.text = str;

            nextLevelTextValue.text = character.NeedXpForLevelUp.ToString();

            // Clicks are ignored for the first real-time second; during that second the close
            // button is still scaled to zero anyway.
            StartCoroutine(ChangeCanClose());
        }

        private IEnumerator ShowAd()
        {
            // Real-time waits ignore Time.timeScale, so they keep counting while the menu is open.
            yield return new WaitForSecondsRealtime(3f);
            Vallatra.Ad.HeyzapAd.Instance.ShowInterstitial();
        }

        private IEnumerator ChangeCanClose()
        {
            yield return new WaitForSecondsRealtime(1f);
            canClose = true;
        }
    }
}
