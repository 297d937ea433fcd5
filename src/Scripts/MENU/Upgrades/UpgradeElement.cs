/*
 * One row in the upgrade shop. SetupUpgrade stores the upgrade, then fills in the localized name
 * and description, the price, the sprite and a strip of level indicators, and wires the buy
 * button. Pressing buy applies the upgrade if it is below its maximum level and affordable. It
 * then deducts the price, saves, and asks the controller to rebuild every row, which replaces this
 * row with a fresh one.
 */
using VallaTra.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Upgrades {
    public class UpgradeElement : MonoBehaviour
    {
        [SerializeField] private Image avatar;
        [SerializeField] private Text priceText;
        [SerializeField] private Button buyButton;
        [SerializeField] private Text nameText;
        [SerializeField] private Text descriptionText;
        [Space]
        [SerializeField] private Transform indicatorContainer;
        [SerializeField] private GameObject indicatorPrefab;
        private UpgradeData.UpgradeInfo element;
        /// <summary>
        /// Assigned by the controller right after instantiation and before SetupUpgrade, because
        /// the buy handler calls back through it.
        /// </summary>
        public UpgradeController upgradeControllerRef;

        private List<GameObject> indicatorElements = new List<GameObject>();

        private void SetUpgradeName(string upgradeName) {
            nameText.text = LocalizationService.Instance.GetTextByKey(upgradeName);
        }

        private void SetUpgradeDescription(string description) {
            descriptionText.text = LocalizationService.Instance.GetTextByKey(description);
        }

        private void SetPriceForUpgrade(int price) {
            priceText.text = price.ToString();
            // Interactability reflects affordability only; the maximum-level check happens in
            // ApplyUpgrade.
            buyButton.interactable = UpgradeController.CanPlayerBuyUpgrade(element);
            // Clearing old listeners keeps repeated setups from stacking several purchases on one
            // click.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(() => {
                ApplyUpgrade(element);
                upgradeControllerRef.FillContainerWithData();
            });
        }

        public void ApplyUpgrade(UpgradeData.UpgradeInfo info) {
            if (info.MaxUpgradeLevel > info.CurrentUpgradeLevel && UpgradeController.CanPlayerBuyUpgrade(info)) {
                // The price is read before the level is raised because Price depends on the
                // current level; with base 10 at level 1 this charges 26 instead of 54.
                int price = info.Price;
                info.CurrentUpgradeLevel++;
                UpgradeController.Buy(price);
                // Saving after both the level change and the money deduction persists them
                // together.
                UpgradeController.Save();
            }
        }

        private void SetAvatar(Sprite sprite) {
            avatar.overrideSprite = sprite;
        }

        /// <summary>
        /// Rebuilds one indicator per possible level and lights the "Enabled" child of the first
        /// activatedElements; level 2 of 5 shows two lit and three unlit.
        /// </summary>
        private void SetIndicator(int activatedElements, int allElements) {
            for(int i = 0; i < indicatorElements.Count; i++) {
                Destroy(indicatorElements[i]);
            }
            indicatorElements.Clear();

            for (int i = 0; i < allElements; i++) {
                GameObject temp = Instantiate(indicatorPrefab, indicatorContainer, false);
                indicatorElements.Add(temp);
                Transform trTemp = temp.transform.Find("Enabled");
                trTemp.gameObject.SetActive(i < activatedElements);
            }

            StartCoroutine(KostilFillIndicator());
        }

        /// <summary>
        /// Waits one frame so the new indicators exist, then toggles the layout group's width
        /// control on and off to force a relayout.
        /// </summary>
        IEnumerator KostilFillIndicator() {
            yield return null;
            indicatorContainer.GetComponent<HorizontalLayoutGroup>().childControlWidth = true;
            indicatorContainer.GetComponent<HorizontalLayoutGroup>().childControlWidth = false;
        }

        public void SetupUpgrade(UpgradeData.UpgradeInfo element) {
            // Stored first because SetPriceForUpgrade reads this field for its affordability check
            // and click handler.
            this.element = element;
            SetUpgradeName(element.Name);
            SetUpgradeDescription(element.Description);
            SetPriceForUpgrade(element.Price);
            SetAvatar(element.Sprite);
            SetIndicator(element.CurrentUpgradeLevel, element.MaxUpgradeLevel);
        }
    }
}
