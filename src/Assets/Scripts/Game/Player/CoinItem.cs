/*
 * Collecting a coin shows a yellow "+1" popup, adds one coin and 5 points, reports the pickup to
 * GameState and plays the coin sound with two random factors between 0.8 and 1.2.
 */
using VallaTra.Data;
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Game
{
    public class CoinItem : InterractibleItem
    {
        private const int MONEY = 1;
        private readonly string MONEY_STR = "+" + MONEY.ToString();

        protected override void Interract()
        {
            itemController.popup.Show(transform.position, MONEY_STR, Color.yellow, 2f, 0);
            GameData.Instance.moneyData.Money++;
            GameState.instance.AddScores(5);
            GameState.instance.GotCoin();
            SoundController.Instance.Play("coin", Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }
    }
}
