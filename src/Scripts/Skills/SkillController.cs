/*
 * Adds experience to the player's skill record, which is looked up once in Start, or to any given
 * character; CharacterSkills.AddXp handles leveling.
 */
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Skills {
    public class SkillController : MonoBehaviour {

        private SkillData skills;
        private SkillData.CharacterSkills playerSkills;


        private void Start() {
            skills = GameData.Instance.skillData;
            playerSkills = skills.GetPlayerStats();
        }

        public void AddXpToPlayer(int xpPoints) {
            playerSkills.AddXp(xpPoints);
        }

        public void AddXpToCharacter(SkillData.CharacterSkills character, int xpPoints) {
            character.AddXp(xpPoints);
        }
    }
}
