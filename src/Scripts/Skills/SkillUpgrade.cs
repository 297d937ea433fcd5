/*
 * Applies skill points and shop upgrades to a companion's ConsortFamily stats and movement speeds.
 * Setup stores the skill record once and recomputes the stats. It then reruns the calculation
 * whenever that record's skill points change or an upgrade is bought. OnDisable removes both
 * subscriptions.
 */
using VallaTra.Data;
using VallaTra.Family;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using MalbersAnimations;
using UnityEngine;

namespace VallaTra.Skills {
    public class SkillUpgrade : MonoBehaviour {
        private SkillData.CharacterSkills skills;
        private bool setuped = false;

        public void Setup(SkillData.CharacterSkills skills) {
            // Later calls are ignored so handlers are not subscribed twice and the first record
            // stays bound.
            if(setuped) {
                return;
            }

            this.skills = skills;
            skills.SkillPointsChanged += SetupUpgrades;
            SetupUpgrades();
            setuped = true;
            UpgradeController.Upgraded += SetupUpgrades;
        }

        private void OnDisable() {
            if(skills != null) {
                skills.SkillPointsChanged -= SetupUpgrades;
            }
            UpgradeController.Upgraded -= SetupUpgrades;
        }

        private void SetupUpgrades() {
            ConsortFamily cf = GetComponent<ConsortFamily>();
            if(cf == null) {
                // Adds the component when it is missing, so the stats always have a target.
                cf = gameObject.AddComponent<ConsortFamily>();
            }

            UpgradeData upgrades = GameData.Instance.upgradeData;
            // For example, 2 life points and life upgrade level 1 give 30 + 10 + 2 = 42; health is
            // then refilled to that value.
            cf.maxHealth = 30 + skills.LifeSkillPoints * 5 + upgrades.GetUpgradeByName("lifeUpgradeName").CurrentUpgradeLevel * 2;
            cf.health = cf.maxHealth;
            // 1 attack point and power level 2 give 0.5 + 0.5 + 0.4 = 1.4.
            cf.damage = 0.5f + skills.AttackSkillPoints * 0.5f + upgrades.GetUpgradeByName("powerUpgrName").CurrentUpgradeLevel * 0.2f;
            float runUp = upgrades.GetUpgradeByName("runnerUpgrName").CurrentUpgradeLevel * 0.1f;
            Animal animal = GetComponent<Animal>();
            animal.walkSpeed.position = skills.EnergySkillPoints * 0.2f + runUp;
            animal.trotSpeed.position = skills.EnergySkillPoints * 0.2f + runUp;
            animal.runSpeed.position = skills.EnergySkillPoints * 0.2f + runUp;
        }
    }
}
