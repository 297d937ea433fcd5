/*
 * Drives a browse-and-buy panel for one list of items. Left and right buttons step a wrapping
 * index, and ChangeDress shows the item, sets the buy button from bought state and price, and
 * passes the bought state to SetDressAsCurrent. Subclasses supply the list, the display and the
 * purchase through the abstract members. Start loads shared data, shows the initial item and
 * listens for money changes, which redraw only after Refresh(true) enables updates.
 */
using VallaTra.Data;
using VallaTra.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Customization
{
    public abstract class CustomizationDressController : MonoBehaviour
    {
        [SerializeField] protected Button rightButtonChangeDress;
        [SerializeField] protected Button leftButtonChangeDress;
        [SerializeField] protected Button buyDressButton;
        [SerializeField] protected Text dressPriceText;

        protected CustomizationData data;
        protected MoneyData moneyData;
        protected SaveData saveData;

        /// <summary>
        /// Public delegate field, not an event; subclasses invoke it after a completed purchase.
        /// </summary>
        public Action Bought;

        /// <summary>
        /// Wraps the stored index the same way ChangeDress does, without changing it; with 4 items,
        /// 4 reads as 0 and -1 as 3.
        /// </summary>
        public int CurrentDressIndex
        {
            get
            {
                var tmp = currentIndexDress;
                if (tmp > GetDressArrayLength() - 1)
                    tmp = 0;
                if (tmp < 0)
                    tmp = GetDressArrayLength() - 1;
                return tmp;
            }
        }

        protected int currentIndexDress;
        protected GameObject instantiatedDress;

        protected bool updateDress;

        protected abstract bool IsBought(int dressNumber);
        protected abstract void InstantiateDress(int dressNumber);
        protected abstract void SetInitialDress();
        protected abstract void BuyDress();
        protected abstract bool CheckIfPlayerHasMoneyForBuying();
        protected abstract int GetDressPrice();
        protected abstract void SetDressAsCurrent(int dressNumber, bool dressBought);
        protected abstract int GetDressArrayLength();

        protected virtual void Start()
        {
            data = GameData.Instance.customiztionData;
            moneyData = GameData.Instance.moneyData;
            saveData = GameData.Instance.saveData;
            SetChangeDressButtons();
            SetInitialDress();
            moneyData.MoneyChanged += RedrawItems;
            updateDress = false;
        }
        private void RedrawItems()
        {
            if (updateDress)
            {
                ChangeDress(currentIndexDress);
            }
        }
        private void OnDestroy()
        {
            moneyData.MoneyChanged -= RedrawItems;
        }

        private void SetChangeDressButtons()
        {
            rightButtonChangeDress.onClick.AddListener(() =>
            {
                // The compound assignment changes currentIndexDress before the call, and
                // ChangeDress then stores and returns the wrapped value.
                currentIndexDress = ChangeDress(currentIndexDress += 1);
            });

            leftButtonChangeDress.onClick.AddListener(() =>
            {
                currentIndexDress = ChangeDress(currentIndexDress -= 1);
            });
        }

        protected int ChangeDress(int dressNumber)
        {
            if (dressNumber > GetDressArrayLength() - 1)
                dressNumber = 0;
            if (dressNumber < 0)
                dressNumber = GetDressArrayLength() - 1;
            InstantiateDress(dressNumber);
            var bought = IsBought(dressNumber);
            buyDressButton.gameObject.SetActive(!bought);
            // Stored before the price and money checks because subclasses read currentIndexDress
            // in those, not dressNumber.
            currentIndexDress = dressNumber;
            dressPriceText.text = GetDressPrice().ToString();
            buyDressButton.interactable = CheckIfPlayerHasMoneyForBuying();

            SetDressAsCurrent(dressNumber, bought);

            if (bought == false)
            {
                // Earlier listeners are cleared so each click buys only the item now shown; for a
                // bought item the button is hidden and its old listener is left in place.
                buyDressButton.onClick.RemoveAllListeners();
                buyDressButton.onClick.AddListener(() =>
                {
                    BuyDress();
                    GameData.Instance.saveData.Save();
                });
            }
            return dressNumber;
        }

        internal void Refresh(bool enable)
        {
            if (enable)
            {
                updateDress = true;
                RedrawItems();
            }
            else
            {
                updateDress = false;
            }
        }
    }
}
