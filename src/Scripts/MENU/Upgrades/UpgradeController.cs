/*
 * Drives the upgrade shop panel. Opening it shows the panel, rebuilds one row per upgrade, pauses
 * game time and scales the panel in; closing it hides the panel and resumes time. Rows are rebuilt
 * whenever money changes or an upgrade is bought, but only while the container is active in the
 * hierarchy. The static members give rows access to money and saving: Buy subtracts the price and
 * raises Upgraded, which other components also listen to. The money label refreshes and flashes
 * green on each money change. A rewarded video grants 40 coins times the economy upgrade level,
 * with a minimum multiplier of 1.
 */
using VallaTra.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vallatra.Ad;
using DG.Tweening;
using VallaTra.Game;
using VallaTra.Utils;
using DG.Tweening.Core;

namespace VallaTra.Menu.Upgrades {
    public class UpgradeController : MonoBehaviour {

        [SerializeField] private RectTransform upgradeRect;
        [SerializeField] private GameObject upgradePrefab;
        [SerializeField] private Transform container;
        private UpgradeData data;
        /// <summary>
        /// Static so the static Buy, Save and CanPlayerBuyUpgrade can reach it; it is only assigned
        /// in Start, so those calls need an instance to have started first.
        /// </summary>
        private static SaveData saveData;
        private static MoneyData moneyData;
        /// <summary>
        /// Raised by Buy after the money is deducted, so listeners that recalculate stats see the
        /// new upgrade level.
        /// </summary>
        public static System.Action Upgraded;

        [Header("Open-Close refs")]
        [SerializeField] private GameObject upgradeGameobject;
        [SerializeField] private Button openButton;
        [SerializeField] private Button closeButton;
        [Header("Other refs")]
        [SerializeField] private Text moneyText;
        [SerializeField] private RewardVideoButton reward;
        [SerializeField] private GameTimeController time;
        private Color moneyTextColor;

        private List<GameObject> upgradesElementList;

        private void Start() {
            openButton.onClick.AddListener(() => {
                // The panel is activated before filling because FillContainerWithData returns
                // early while the container is inactive.
                upgradeGameobject.SetActive(true);
                FillContainerWithData();
                time.Pause();
                upgradeRect.localScale = Vector3.zero;
                // SetUpdate(true) runs the tween on unscaled time, so it is not held back by a
                // time scale of zero.
                upgradeRect.DOScale(1, 0.5f).SetUpdate(true);
            });
            closeButton.onClick.AddListener(() => {
                upgradeGameobject.SetActive(false);
                time.Resume();
            });
            data = GameData.Instance.upgradeData;
            moneyData = GameData.Instance.moneyData;
            saveData = GameData.Instance.saveData;
            upgradesElementList = new List<GameObject>();
            moneyData.MoneyChanged += FillContainerWithData;
            
            SetupContainer();
            Upgraded += FillContainerWithData;

            // The original colour is kept so each green flash can tween back to it.
            moneyTextColor = moneyText.color;
            GameData.Instance.moneyData.MoneyChanged += ChangeMoneyText;
            ChangeMoneyText();

            // The multiplier is read when the reward fires: economy level 0 gives 40 coins and
            // level 3 gives 120.
            reward.SetReward(() => {
                int multiplier = GameData.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
                if(multiplier < 1) {
                    multiplier = 1;
                }
                GameData.Instance.moneyData.Money += 40 * multiplier;
            });
        }

        void ChangeMoneyText() {
            moneyText.text = GameData.Instance.moneyData.Money.ToString();
            // The text always updates; the flash is skipped while the label is inactive.
            if(moneyText.IsActive()) {
                moneyText.DOColor(Color.green, 0.4f).OnComplete(() => {
                    moneyText.DOColor(moneyTextColor, 0.2f);
                });
            }
        }

        private void OnDestroy() {
            moneyData.MoneyChanged -= FillContainerWithData;
            GameData.Instance.moneyData.MoneyChanged -= ChangeMoneyText;
            Upgraded -= FillContainerWithData;
        }

        public void FillContainerWithData() {
            // Rebuilding is skipped while hidden, and opening the panel rebuilds anyway.
            if(!container.gameObject.activeInHierarchy) {
                return;
            }

            // Old rows are destroyed before new ones are added; the list tracks exactly the rows
            // currently shown.
            for(int i = 0; i < upgradesElementList.Count; i++) {
                Destroy(upgradesElementList[i]);
            }
            upgradesElementList.Clear();

            foreach (var item in data) {
                GameObject temp = Instantiate(upgradePrefab, container, false);
                upgradesElementList.Add(temp);
                UpgradeElement element = temp.GetComponent<UpgradeElement>();
                // Each row gets this reference so its buy button can trigger a rebuild of all
                // rows.
                element.upgradeControllerRef = this;
                element.SetupUpgrade(item);
            }

            int multiplier = GameData.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
            if(multiplier < 1) {
                multiplier = 1;
            }

            // Replaces the reward callback with one that captures the multiplier at rebuild time,
            // so it follows the economy level at the latest rebuild.
            reward.SetReward(() => {
                GameData.Instance.moneyData.Money += 40 * multiplier;
            });
        }

        /// <summary>
        /// Buy does not check the balance; rows call CanPlayerBuyUpgrade before calling it.
        /// </summary>
        internal static void Buy(int price) {
            moneyData.Money -= price;
            Upgraded?.Invoke();
        }

        internal static void Save() {
            saveData.Save();
        }

        private void SetupContainer() {
        }

        internal static bool CanPlayerBuyUpgrade(UpgradeData.UpgradeInfo info) {
            // Compares against the price at the upgrade's current level, which grows with each
            // purchase.
            return moneyData.Money >= info.Price;
        }

        private float CalculateContainerHeight() {
            // Each row's prefab height plus 30 units of spacing; for example, 5 rows of height 100
            // give 650.
            return data.Count * (upgradePrefab.GetComponent<RectTransform>().sizeDelta.y + 30);
        }
    }
}
