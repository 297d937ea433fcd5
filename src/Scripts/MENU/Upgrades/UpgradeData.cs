/*
 * A ScriptableObject asset listing the purchasable upgrades. Each entry has a sprite, maximum and
 * current level, base price, and name and description keys that rows pass to localization. The
 * asset can be indexed, counted, enumerated in array order and searched by name. The price rises
 * quadratically with the current level.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace VallaTra.Menu.Upgrades {
    [CreateAssetMenu(fileName = "Upgrade Data", menuName = "Data/Upgrade Data", order = 1)]
    public class UpgradeData : ScriptableObject, IEnumerable<UpgradeData.UpgradeInfo> {

        [System.Serializable]
        public class UpgradeInfo {
            [SerializeField] private Sprite elementSprite;
            [SerializeField] private int maxUpgradeLevel;
            /// <summary>
            /// Serialized in the asset, but save loading overwrites it at runtime.
            /// </summary>
            [SerializeField] private int currentUpgradeLevel;
            [SerializeField] private int startPrice;
            [SerializeField] private string name;
            [SerializeField] private string description;

            public Sprite Sprite {
                get => elementSprite;
            }

            public int MaxUpgradeLevel {
                get => maxUpgradeLevel;
            }

            public int CurrentUpgradeLevel {
                get => currentUpgradeLevel;
                set => currentUpgradeLevel = value;
            }

            public int Price {
                // Computes base * (1 + level) + ceil(0.6 * base * level²). With base 10, level 0
                // costs 10, level 1 costs 26 and level 2 costs 54.
                get => startPrice + startPrice * currentUpgradeLevel + Mathf.CeilToInt(0.6f * startPrice * currentUpgradeLevel * currentUpgradeLevel);
            }

            public string Description {
                get => description;
            }

            public string Name {
                get => name;
            }
        }

        /// <summary>
        /// The array order is the index UpgradeSaveData uses to store levels, so reordering it
        /// shifts saved levels onto other upgrades.
        /// </summary>
        [SerializeField] private UpgradeInfo[] elements;

        public UpgradeInfo MyProperty { get; set; }

        public UpgradeInfo this[int index] {
            get => elements[index];
            set => elements[index] = value;
        }

        public int Count => elements.Length;

        public IEnumerator<UpgradeInfo> GetEnumerator() {
            foreach (UpgradeInfo elem in elements) {
                yield return elem;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return elements.GetEnumerator();
        }

        public UpgradeInfo GetUpgradeByName(string name) {
            // Returns the first entry whose Name matches exactly (case-sensitive), or null if none
            // does.
            return elements.FirstOrDefault(i => i.Name == name);
        }
    }
}
