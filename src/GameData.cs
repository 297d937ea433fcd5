/*
 * Singleton that holds the shared data containers for upgrades, customization, money, levels,
 * saving and skills, read elsewhere through GameData.Instance.
 */
using VallaTra.Menu.Upgrades;
using VallaTra.Menu.Customization;
using VallaTra.Data.Levels;
using VallaTra.Skills;
using VallaTra.Utils;

namespace VallaTra.Data
{
    public class GameData : Singleton<GameData>
    {
        public UpgradeData upgradeData;
        public CustomizationData customiztionData;
        public MoneyData moneyData;
        public LevelData levelData;
        public SaveData saveData;
        public SkillData skillData;
    }
}
