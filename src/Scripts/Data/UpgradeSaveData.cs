/*
 * Stores every upgrade's level by array index so the levels can be serialized, and copies them
 * between that array and the shared upgrade asset. Save takes a snapshot sized to the asset. Load
 * writes the levels back and gives level 0 to any upgrade past the saved array's length.
 * LoadDefault sets every level to 0.
 */
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;

namespace VallaTra.Data {
    [System.Serializable]
    public class UpgradeSaveData : ISavable {
        private int[] currentUpgradeLevel;
        public UpgradeSaveData() {
        }

        public UpgradeData Data {
            get => GameData.Instance.upgradeData;
        }

        public void Load() {
            for(int i = 0; i < Data.Count; i++) {
                Data[i].CurrentUpgradeLevel = i < currentUpgradeLevel.Length ? currentUpgradeLevel[i] : 0;
            }
        }

        public void LoadDefault() {
            for(int i = 0; i < Data.Count; i++) {
                Data[i].CurrentUpgradeLevel = 0;
            }
        }

        public void Save() {
            currentUpgradeLevel = new int[Data.Count];
            for(int i = 0; i < Data.Count; i++) {
                currentUpgradeLevel[i] = Data[i].CurrentUpgradeLevel;
            }
        }
    }
}
