/*
 * Recomputes the player's energy, health, attack strength, extra-food chance and movement speed
 * offsets from bought upgrade levels, the player's skill points and the attack points of consort
 * and baby characters. Start hooks CalculatePlayerStats to the shop's Upgraded event and to
 * additions and removals in the character list, then runs it once. The first run that finds the
 * player's skill record also subscribes to that record's skill-point changes. OnDisable removes
 * all of these subscriptions. Each run refills current energy and health to their new maxima, so
 * any damage taken or energy spent is lost on recalculation.
 */
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using MalbersAnimations;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Menu.Upgrades {
    public class PlayerUpgrades : MonoBehaviour {
        [SerializeField] private float startSpeed = 3;
        [SerializeField] private float startLife = 20;
        [SerializeField] private float startJetpackTime = 15;
        [SerializeField] private float scoreMultiplier = 1;
        [SerializeField] private float startAttackStrength = 1;
        [SerializeField] private float startHunterChanceToGetMoreFood = 0.05f;
        public float currentHunterChanceToGetMoreFood;
        private Animal animal;
        private UpgradeData upgrades;
        private SkillData skillData;
        private Player player;
        /// <summary>
        /// The player's record once it exists; kept so the SkillPointsChanged subscription is added
        /// once and can be removed in OnDisable.
        /// </summary>
        private SkillData.CharacterSkills playerSkills;

        private void Start() {
            player = GetComponent<Player>();
            animal = GetComponent<Animal>();
            upgrades = GameData.Instance.upgradeData;
            skillData = GameData.Instance.skillData;
            UpgradeController.Upgraded += CalculatePlayerStats;
            skillData.characters.Added += CalculatePlayerStats;
            skillData.characters.Removed += CalculatePlayerStats;
            CalculatePlayerStats();
        }

        private void OnDisable() {
            UpgradeController.Upgraded -= CalculatePlayerStats;
            skillData.characters.Added -= CalculatePlayerStats;
            skillData.characters.Removed -= CalculatePlayerStats;
            if(playerSkills != null) {
                playerSkills.SkillPointsChanged -= CalculatePlayerStats;
            }
        }

        private void CalculatePlayerStats() {
            SkillData.CharacterSkills cs = skillData.GetPlayerStats();
            // there no skills for player, wait while skillSystem inited
            if(cs == null) {
                return;
            }
            // Subscribes only on the first run that finds a record, so later recalculations do not
            // stack duplicate handlers.
            if(playerSkills == null) {
                playerSkills = cs;
                playerSkills.SkillPointsChanged += CalculatePlayerStats;
            }

            // For example, 3 energy skill points give 20 + 3 * 5 = 35.
            player.MaxEnergy = 20 + cs.EnergySkillPoints * 5;
            player.Energy = player.MaxEnergy;

            List<SkillData.CharacterSkills> childs = skillData.GetCharsOfType(SkillData.CharType.Baby);
            List<SkillData.CharacterSkills> consorts = skillData.GetCharsOfType(SkillData.CharType.Consort);
            float childPointsAdditional = 0;
            // Each baby's attack skill points add one-for-one to the player's maximum health.
            if(childs != null & childs.Count > 0) {
                for(int i = 0; i < childs.Count; i++) {
                    childPointsAdditional += childs[i].AttackSkillPoints;
                }
            }

            // Consorts' attack skill points are added to maximum health in the same way.
            float consortPointsAdditional = 0;
            if(consorts != null & consorts.Count > 0) {
                for(int i = 0; i < consorts.Count; i++) {
                    consortPointsAdditional += consorts[i].AttackSkillPoints;
                }
            }
            // Worked example: start life 20, life upgrade level 2, 1 life point, babies' attack
            // total 1 and consorts' total 2 give 20 + 4 + 5 + 1 + 2 = 32.
            player.MaxHealth = startLife
                + upgrades.GetUpgradeByName("lifeUpgradeName").CurrentUpgradeLevel * 2
                + cs.LifeSkillPoints * 5
                + childPointsAdditional
                + consortPointsAdditional;
            player.Health = player.MaxHealth;

            // With the default start of 0.05, hunter level 1 gives 0.05 + 0.2 = 0.25.
            currentHunterChanceToGetMoreFood = startHunterChanceToGetMoreFood + upgrades.GetUpgradeByName("hunterUpgrName").CurrentUpgradeLevel * 0.2f;
            // Start 1, power level 2 and 1 attack point give 1 + 1 + 0.5 = 2.5.
            animal.attackStrength = startAttackStrength + upgrades.GetUpgradeByName("powerUpgrName").CurrentUpgradeLevel * 0.5f + cs.AttackSkillPoints * 0.5f;
            float runUp = upgrades.GetUpgradeByName("runnerUpgrName").CurrentUpgradeLevel * 0.1f;
            // Walk, trot and run all get the same offset: 2 energy points and runner level 3 give
            // 0.4 + 0.3 = 0.7.
            animal.walkSpeed.position = cs.EnergySkillPoints * 0.2f + runUp;
            animal.trotSpeed.position = cs.EnergySkillPoints * 0.2f + runUp;
            animal.runSpeed.position = cs.EnergySkillPoints * 0.2f + runUp;
        }
    }
}
