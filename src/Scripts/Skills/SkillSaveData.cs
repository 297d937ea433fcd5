/*
 * A serializable snapshot of the character list. Save copies each live character through the copy
 * constructor, so the stored entries are separate objects. Load fills a fresh observable list with
 * the saved objects themselves. LoadDefault creates a list holding a single male "Player" at level
 * 1.
 */
using VallaTra.Data;
using VallaTra.Utils;
using System.Collections.Generic;

namespace VallaTra.Skills {
    [System.Serializable]
    public class SkillSaveData : ISavable {
        public List<SkillData.CharacterSkills> characters;

        public SkillData Data {
            get => GameData.Instance.skillData;
        }

        public void Load() {
            this.Data.characters = new ObservableList<SkillData.CharacterSkills>();
            this.Data.characters.AddRange(characters);
        }

        public void LoadDefault() {
            this.Data.characters = new ObservableList<SkillData.CharacterSkills>();
            this.Data.characters.Add(new SkillData.CharacterSkills("Player", SkillData.CharType.Player, SkillData.Gender.Male));
        }

        public void Save() {
            characters = new List<SkillData.CharacterSkills>();
            for(int i = 0; i < this.Data.characters.Count; i++) {
                characters.Add(new SkillData.CharacterSkills(this.Data.characters[i]));
            }
        }
    }
}
