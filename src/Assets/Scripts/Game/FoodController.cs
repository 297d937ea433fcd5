/*
 * Lets the player pick up or eat food bots that are currently in reach. FoodFound and FoodLost
 * keep a list of reachable bots without duplicates, and both buttons are shown exactly while that
 * list is non-empty. Each button consumes the first bot in the list and then refreshes the
 * buttons.
 */
using VallaTra.Data;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class FoodController : MonoBehaviour
    {
        public Button pickUpFoodBtn, eatFoodBtn;
        public Player player;
        public PlayerUpgrades playerUpgrades;
        private List<EatableBot> eatables;
        private MoneyData moneyData;

        private void Start()
        {
            eatables = new List<EatableBot>();
            moneyData = GameData.Instance.moneyData;
            pickUpFoodBtn.onClick.AddListener(() =>
            {
                EatableBot e = eatables.FirstOrDefault();
                if (e != null)
                {
                    e.Eaten();
                    eatables.Remove(e);
                    int food = 1;
                    // Random.value lies between 0 and 1, so a chance of 0.3 gives a second food
                    // unit about 30% of the time.
                    if(playerUpgrades.currentHunterChanceToGetMoreFood > Random.value)
                    {
                        food++;
                    }
                    // The third unit needs the chance to exceed 1 plus a random value, so only
                    // chances above 1 can reach it; a chance of 1.5 always grants the second unit
                    // and grants the third about half the time.
                    if (playerUpgrades.currentHunterChanceToGetMoreFood > (Random.value + 1))
                    {
                        food++;
                    }
                    moneyData.Food += food;
                    SetButtons();
                }
            });
            eatFoodBtn.onClick.AddListener(() =>
            {
                EatableBot e = eatables.FirstOrDefault();
                if (e != null)
                {
                    e.Eaten();
                    eatables.Remove(e);
                    // Eating the bot instead of storing it restores 10 health directly.
                    player.Health += 10f;
                    SetButtons();
                }
            });
       }

        internal void FoodLost(EatableBot eatableBot)
        {
            if (eatables.Contains(eatableBot))
            {
                eatables.Remove(eatableBot);
                SetButtons();
            }
        }

        internal void FoodFound(EatableBot eatableBot)
        {
            if(!eatables.Contains(eatableBot))
            {
                eatables.Add(eatableBot);
                SetButtons();
            }
        }

        private void SetButtons()
        {
            int count = eatables.Count;
            pickUpFoodBtn.gameObject.SetActive(count > 0);
            eatFoodBtn.gameObject.SetActive(count > 0);
        }
    }
}
