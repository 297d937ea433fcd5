/*
 * Snapshot of money and food for saving. Save copies the live MoneyData values into the private
 * fields, Load writes them back through the properties, which fires their change callbacks, and
 * LoadDefault sets both to zero.
 */
using System;

using UnityEngine;

using VallaTra.Utils;

namespace VallaTra.Data
{
    [Serializable]
    public class MoneySaveData: ISavable
    {
        private int gold;
        private int food;

        public MoneyData Data => GameData.Instance.moneyData;

        public void Load()
        {
            Data.Money = gold;
            Data.Food = food;
        }

        public void LoadDefault()
        {
            Data.Money = 0;
            Data.Food = 0;
        }

        public void Save()
        {
            gold = Data.Money;
            food = Data.Food;
        }
    }
}
