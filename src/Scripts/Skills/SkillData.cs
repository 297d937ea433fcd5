/*
 * A ScriptableObject holding the observable list of characters (player, consorts and babies). Each
 * character has a level, experience and points spent on life, energy and attack. AddXp levels a
 * character up using a fixed table for the first twenty levels and linear growth after that,
 * granting one skill point per level. AddSkillPoint spends one point on a stat and raises
 * SkillPointsChanged, which stat calculators listen to. Lookups filter the list by character type.
 */
using VallaTra.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Skills {
    [CreateAssetMenu(fileName = "Skill Data", menuName = "Data/Skill Data", order = 4)]
    public class SkillData : ScriptableObject {
        public enum Gender {
            Male,
            Female
        }

        public enum CharType {
            Player,
            Consort,
            Baby
        }

        /// <summary>
        /// SkillSaveData.Load and LoadDefault replace this with a new list.
        /// </summary>
        public ObservableList<CharacterSkills> characters;

        private const int MAX_LEVEL_DETERMINED_IN_TABLE = 20;

        /// <summary>
        /// Indexed by the current level; a character at level 1 needs LevelXpTable[1] = 100 to
        /// reach level 2.
        /// </summary>
        private static int[] LevelXpTable = new int[] {
                50,
                100,
                150,
                225,
                290,
                390,
                500,
                640,
                780,
                1000,
                1200,
                1600,
                1900,
                2300,
                2700,
                3200,
                3800,
                4500,
                5500,
                6900
        };

        [Serializable]
        public class CharacterSkills {

            [SerializeField] private string name;
            [SerializeField] private int skillPointsAvailable;
            [SerializeField] private int skillLifePoints;
            [SerializeField] private int skillEnergyPoints;
            [SerializeField] private int skillAttackPoints;
            [SerializeField] private int level;
            [SerializeField] private int currentXp;
            public CharType charType;
            public Gender gender;

            public event Action<int> LevelChanged;
            public event Action XpChanged;
            public event Action SkillPointsChanged;


            /// <summary>
            /// New characters start at level 1 with no experience and no skill points.
            /// </summary>
            public CharacterSkills(string name, CharType type, Gender gender) : this(name, 0, 0, 0, 0, 1, 0, type, gender) {
            }

            /// <summary>
            /// The copy has the same stats but its own events, which start with no subscribers.
            /// </summary>
            public CharacterSkills(CharacterSkills other) : this(other.name, other.skillPointsAvailable, other.skillLifePoints, other.skillAttackPoints, other.skillEnergyPoints, other.level, other.currentXp, other.charType, other.gender) {
            }

            public CharacterSkills(string name,
                int skillAvailable,
                int skillLife,
                int skillAttack,
                int skillEnergy,
                int level,
                int currentXp,
                CharType charType = CharType.Player,
                Gender gender = Gender.Male) {
                this.name = name;
                this.skillPointsAvailable = skillAvailable;
                this.skillLifePoints = skillLife;
                this.skillAttackPoints = skillAttack;
                this.skillEnergyPoints = skillEnergy;
                this.level = level;
                this.currentXp = currentXp;
                this.charType = charType;
                this.gender = gender;
            }

            public string Name {
                get => name;
                set => name = value;
            }

            public int Level {
                get => level;
            }

            public int CurrentXp {
                get => currentXp;
            }

            public int NeedXpForLevelUp {
                get {
                    if(level < MAX_LEVEL_DETERMINED_IN_TABLE) {
                        return LevelXpTable[level];
                    }
                    else {
                        // Past the table, the need is 6900 * (level - 19): level 20 needs 6900 and
                        // level 22 needs 20700.
                        return LevelXpTable[MAX_LEVEL_DETERMINED_IN_TABLE - 1] + (level - MAX_LEVEL_DETERMINED_IN_TABLE) * LevelXpTable[MAX_LEVEL_DETERMINED_IN_TABLE - 1];
                    }
                }
            }

            /// <summary>
            /// Ignores zero or negative amounts. Gains at most one level per call and carries the
            /// surplus over: at level 1 with 0 XP, adding 400 gives level 2 with 300 XP.
            /// </summary>
            public void AddXp(int xp) {
                if(xp > 0) {
                    currentXp += xp;
                    if(currentXp >= NeedXpForLevelUp) {
                        // The threshold is read before level++, so the old level's requirement is
                        // the amount subtracted.
                        currentXp -= NeedXpForLevelUp;
                        level++;
                        skillPointsAvailable++;
                        LevelChanged?.Invoke(level);
                    }

                    // Fires on every positive gain, whether or not a level was gained.
                    XpChanged?.Invoke();
                }
            }

            public int SkillPointsAvailable {
                get => skillPointsAvailable;
            }

            public int AttackSkillPoints {
                get => skillAttackPoints;
            }

            public int EnergySkillPoints {
                get => skillEnergyPoints;
            }

            public int LifeSkillPoints {
                get => skillLifePoints;
            }


            public void AddSkillPoint(Skill skill) {
                // Does nothing, and raises no event, when there are no points to spend.
                if(skillPointsAvailable <= 0) {
                    return;
                }

                switch(skill) {
                    case Skill.Life:
                        skillLifePoints++;
                        break;
                    case Skill.Energy:
                        skillEnergyPoints++;
                        break;
                    case Skill.Attack:
                        skillAttackPoints++;
                        break;
                }

                skillPointsAvailable--;
                SkillPointsChanged?.Invoke();
            }

        }

        public enum Skill {
            Life,
            Energy,
            Attack
        }

        public List<CharacterSkills> GetCharsOfType(CharType type) {
            // Returns every character of the given type, in list order.
            return characters.FindAll(t => t.charType == type);
        }

        public CharacterSkills GetPlayerStats() {
            // Returns null when no Player entry exists, which PlayerUpgrades treats as data not
            // yet loaded.
            return characters.FirstOrDefault(t => t.charType == CharType.Player);
        }

        public bool HasNoCosort {
            // True when the list contains no Consort character.
            get => characters.FirstOrDefault(i => i.charType == CharType.Consort) == null;
        }
    }
}
