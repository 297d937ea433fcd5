/*
 * Drives the skin shop inside the customization menu. Opening the menu pauses game time and shows
 * the preview camera; closing it saves, resumes time, reapplies the chosen look to the in-game
 * player and pops the menu back in. The left and right buttons step through
 * CustomizationData.skins with wrap-around. ChangeSkin previews each skin's texture on the player
 * model material, shows a buy button with the price for unowned skins, and records owned ones as
 * the current selection. Buying deducts money, marks the skin owned and saves, and any money
 * change redraws the current skin so the buy button's enabled state follows the balance.
 */
using System;
using DG.Tweening;
using VallaTra.Data;
using VallaTra.Utils;
using VallaTra.Game;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Button = UnityEngine.UI.Button;
using Object = UnityEngine.Object;

namespace VallaTra.Menu.Customization
{
    public class CustomizationSkinController : MonoBehaviour
    {
        [Header("Model Refs")]
        [SerializeField] private RectTransform customizationRect;
        [SerializeField] private Camera imageCamera;
        [SerializeField] private Animator customizationCharAnimator;
        [SerializeField] private Transform playerModelTransform;
        [SerializeField] private Button customizationButton;
        [SerializeField] private GameObject customizationMenu;
        [SerializeField] private Button customizationElement;
        [SerializeField] private Button rightButtonChangeSkin;
        [SerializeField] private Button leftButtonChangeSkin;
        [SerializeField] private Button buySkinButton;
        [SerializeField] private Text priceText;
        [SerializeField] private GameTimeController gameTime;
        [SerializeField] private CustomizationDressController magicDress;

        [SerializeField] private Vallatra.Ad.RewardVideoButton reward;

        [SerializeField] private PlayerCustomization playerCustomization;

        private readonly Quaternion START_ROTATION = Quaternion.Euler(0, 15, 0);
        private CustomizationData data;
        protected MoneyData moneyData;
        protected SaveData saveData;
        private Material playerSkinMaterial;
        private int currentIndexSkin;
        private bool rotateModel;

        /// <summary>
        /// Raised after a successful purchase, once the skin is marked bought and saved.
        /// </summary>
        public System.Action Bought;

        /// <summary>
        /// Wraps the index by one step only: with 5 skins, 5 becomes 0 and -1 becomes 4.
        /// </summary>
        public int CurrentDressIndex
        {
            get
            {
                int index = currentIndexSkin;

                if (index > data.skins.Length - 1)
                {
                    index = 0;
                }

                if (index < 0)
                {
                    index = data.skins.Length - 1;
                }

                return index;
            }
        }

        private void Start()
        {
            data = GameData.Instance.customiztionData;
            moneyData = GameData.Instance.moneyData;
            saveData = GameData.Instance.saveData;
            customizationElement.onClick.AddListener(() =>
            {
                GameData.Instance.saveData.Save();
                
                EnableMenu(false);
  
                gameTime.Resume();
                
                // The rect snaps to zero, then scales back to 1 over 0.5 seconds after a 0.3
                // second delay. SetUpdate(true) makes the tween ignore Time.timeScale.
                customizationRect.localScale = Vector3.zero;
                customizationRect.DOScale(1, 0.5f).SetUpdate(true).SetDelay(0.3f);
            });
            // A second listener on the same button, run after the one above in registration order.
            customizationElement.onClick.AddListener(SaveOnExit);

            customizationButton.onClick.AddListener(() =>
            {
                EnableMenu(true);
                
                gameTime.Pause();
            });
            
            // Unsubscribed in OnDestroy.
            moneyData.MoneyChanged += RedrawItems;
            playerSkinMaterial = FindPlayerModelMaterial();
            SetChangeSkinButtons();
            // The material and index must be set before RedrawItems, which previews the skin at
            // currentIndexSkin on playerSkinMaterial.
            currentIndexSkin = data.skinCurrentIndex;
            RedrawItems();
            EnableMenu(false);
            reward.SetReward(() =>
            {
                // The reward is 40 times the economy upgrade level, with levels below 1 counted as
                // 1: level 0 gives 40, level 3 gives 120.
                var economyLevel = GameData.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
                if (economyLevel < 1)
                {
                    economyLevel = 1;
                }
                GameData.Instance.moneyData.Money += 40 * economyLevel;
            });
        }

        private void EnableMenu(bool enable)
        {
            customizationMenu.SetActive(enable);

            if (enable)
            {
                imageCamera.enabled = true;

                magicDress.Refresh(true);
                // Unscaled time keeps the preview model animating regardless of Time.timeScale
                // while the menu is open; closing the menu switches it back to Normal.
                customizationCharAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
            else
            {
                imageCamera.enabled = false;
                
                // Applies the stored skin, magic and phenotype to the in-game player when the menu
                // closes.
                playerCustomization.SetCustomization();
                
                magicDress.Refresh(false);
                customizationCharAnimator.updateMode = AnimatorUpdateMode.Normal;
            }
        }

        private void SaveOnExit()
        {
            saveData.Save();
        }

        private void RedrawItems()
        {
            ChangeSkin(currentIndexSkin);
        }

        private void OnDestroy()
        {
            moneyData.MoneyChanged -= RedrawItems;
        }

        private Material FindPlayerModelMaterial()
        {
            // Renderer.materials returns the renderer's own material instances, so the texture
            // swaps in ChangeSkin affect only this renderer.
            return playerModelTransform.gameObject.GetComponent<SkinnedMeshRenderer>().materials[0];
        }

        private void StopModelRotation()
        {
            rotateModel = false;
        }

        private void SetChangeSkinButtons()
        {
            rightButtonChangeSkin.onClick.AddListener(() =>
            {
                // The index is incremented before ChangeSkin wraps it, so stepping right from the
                // last skin returns to 0, and stepping left from 0 goes to the last.
                currentIndexSkin = ChangeSkin(currentIndexSkin += 1);
            });

            leftButtonChangeSkin.onClick.AddListener(() =>
            {
                currentIndexSkin = ChangeSkin(currentIndexSkin -= 1);
            });
        }

        private int ChangeSkin(int skinNum)
        {
            if (skinNum > data.skins.Length - 1)
            {
                skinNum = 0;
            }

            if (skinNum < 0)
            {
                skinNum = data.skins.Length - 1;
            }

            // The texture changes even for unowned skins, so the player can preview before buying.
            playerSkinMaterial.SetTexture("_MainTex", data.skins[skinNum].playerSkin);

            var bought = data.skins[skinNum].bought;
            buySkinButton.gameObject.SetActive(!bought);
            currentIndexSkin = skinNum;
            priceText.text = data.skins[currentIndexSkin].price.ToString();
            buySkinButton.interactable = CheckIfPlayerHasMoneyForBuying();

            // Only an owned skin becomes the stored selection. Leaving on an unowned preview keeps
            // the last owned choice in data.skinCurrentIndex.
            if (bought)
            {
                data.skinCurrentIndex = skinNum;
            }

            if (!bought)
            {
                // Cleared first because ChangeSkin runs on every step and every money change;
                // without this, each call would add another BuySkin handler.
                buySkinButton.onClick.RemoveAllListeners();

                buySkinButton.onClick.AddListener(() =>
                {
                    BuySkin();
                });
            }

            return skinNum;
        }

        private void BuySkin()
        {
            // Rechecks the balance at click time, since the button's interactable state was set at
            // the last redraw.
            if (CheckIfPlayerHasMoneyForBuying())
            {
                moneyData.Money -= data.skins[currentIndexSkin].price;

                data.skins[currentIndexSkin].bought = true;

                buySkinButton.gameObject.SetActive(false);
                // Redraws the now-owned skin so it becomes data.skinCurrentIndex before the save.
                ChangeSkin(currentIndexSkin);
                saveData.Save();
                Bought?.Invoke();
            }
        }

        private bool CheckIfPlayerHasMoneyForBuying()
        {
            return moneyData.Money >= data.skins[currentIndexSkin].price;
        }

        private void SetInitialSkin()
        {
            currentIndexSkin = ChangeSkin(data.skinCurrentIndex);
        }
    }
}
