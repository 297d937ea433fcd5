/*
 * ScriptableObject asset that holds the player's money and food counts. Setting either property
 * stores the value and then invokes its change callback if anything is subscribed, so displays
 * such as the money text can refresh.
 */
using System;

using UnityEngine;

namespace VallaTra.Data
{
    [CreateAssetMenu(fileName = "Money Data", menuName = "Data/Money Data", order = 3)]
    public class MoneyData : ScriptableObject
    {
        [SerializeField]
        private int money;
        [SerializeField]
        private int food;

        public Action MoneyChanged;
        public Action FoodChanged;

        public int Money
        {
            get => money;
            set
            {
                // The callback fires on every assignment, even one that writes the value already
                // held.
                money = value;
                if (MoneyChanged != null)
                    MoneyChanged.Invoke();
            }
        }
        public int Food
        {
            get => food;
            set
            {
                food = value;
                if (FoodChanged != null)
                    FoodChanged.Invoke();
            }
        }
    }
}
