/*
 * Gives every rewarded-video button the same reward: money equal to 40 times the economy upgrade
 * level, with any level below 1 counted as 1, followed by an immediate save. Example: level 3 adds
 * 120, and level 0 adds 40.
 */
using VallaTra.Data;
using VallaTra.Utils;
using Vallatra.Ad;
using UnityEngine;

namespace VallaTra.Rewards
{
    public class RewardController : MonoBehaviour
    {
        [SerializeField]
        private RewardVideoButton[] buttons;

        static System.Action hi;

        void Start()
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetReward(() =>
                {
                    int currEconomyLevel = GameData.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
                    if (currEconomyLevel < 1)
                        currEconomyLevel = 1;

                    GameData.Instance.moneyData.Money += 40 * currEconomyLevel;
                    GameData.Instance.saveData.Save();
                });
            }
        }
    }
}
