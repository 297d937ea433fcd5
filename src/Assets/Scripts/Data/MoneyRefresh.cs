/*
 * Keeps a UI Text showing the current money. Start writes the value once and subscribes to
 * MoneyChanged, each change rewrites the text, and OnDestroy unsubscribes so the shared asset
 * stops calling into a destroyed component.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Data
{
    public class MoneyTextRefresh : MonoBehaviour
    {
        [SerializeField]
        private Text moneyText;

        void Start()
        {
            moneyText.text = GameData.Instance.moneyData.Money.ToString();
            GameData.Instance.moneyData.MoneyChanged += ChangeMoneyText;
        }

        private void OnDestroy()
        {
            GameData.Instance.moneyData.MoneyChanged -= ChangeMoneyText;
        }

        private void ChangeMoneyText()
        {
            moneyText.text = GameData.Instance.moneyData.Money.ToString();
        }
    }
}
