/*
 * Creates the consort and baby character records for the player's family and links the make-family
 * button to a consort in the world. Consort calls ActivateButtonMakeFamily as the player enters or
 * leaves its trigger. A click runs AddConsort, which adds a character with a unique localized
 * name, and then converts the remembered Consort object. MakeBaby, called from the family panel,
 * adds a baby record, saves it and spawns it.
 */
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilyController : MonoBehaviour
    {
        public GUITextFadeOut message;
        public Button makeFamily;
        public FamilySpawner familySpawner;

        private Consort probableConsort;
        private SkillData skillData;
        private SaveData saveData;

        /// <summary>
        /// These are localization keys, not names; FindName resolves them through
        /// LocalizationService.
        /// </summary>
        private string[] femaleNames = new string[20]
        {
            "female1", "female2", "female3", "female4", "female5", "female6", "female7", "female8", "female9", "female10",
            "female11", "female12", "female13", "female14", "female15", "female16", "female17", "female18", "female19", "female20"
        };

        private string[] maleNames = new string[20]
        {
            "male1", "male2", "male3", "male4", "male5", "male6", "male7", "male8", "male9", "male10",
            "male11", "male12", "male13", "male14", "male15", "male16", "male17", "male18", "male19", "male20"
        };

        internal void ActivateButtonMakeFamily(bool activate, Consort consort = null)
        {
            // Hiding passes no consort, so the last consort seen is kept until another one
            // replaces it.
            if (consort != null)
            {
                probableConsort = consort;
            }

            makeFamily.gameObject.SetActive(activate);
        }

        private void Start()
        {
            skillData = GameData.Instance.skillData;
            saveData = GameData.Instance.saveData;

            makeFamily.onClick.AddListener(() =>
            {
                SkillData.CharacterSkills consort = AddConsort();

                if (consort != null)
                {
                    message.WriteRealtime(LocalizationService.Instance.GetTextByKey("successMakeFamily"));

                    if(probableConsort != null)
                    {
                        probableConsort.MakeFamilyConsort(consort);
                    }
                }

                GameData.Instance.saveData.Save();
            });
        }

        public SkillData.CharacterSkills AddConsort()
        {
            ActivateButtonMakeFamily(false);

            // Only one consort is allowed; if one already exists, nothing is added and null is
            // returned.
            if (skillData.HasNoCosort)
            {
                SkillData.Gender genderPlayer = skillData.GetPlayerStats().gender;

                // The spouse is Female only for a Male player; any other player gender gets a Male
                // spouse.
                SkillData.Gender genderSpouse = SkillData.Gender.Male;
                if (genderPlayer == SkillData.Gender.Male)
                {
                    genderSpouse = SkillData.Gender.Female;
                }

                string name = FindName(genderSpouse);

                SkillData.CharacterSkills character = new SkillData.CharacterSkills(name, SkillData.CharType.Consort, genderSpouse);
                skillData.characters.Add(character);

                saveData.Save();
                return character;
            }
            return null;
        }

        private string FindName(SkillData.Gender gender)
        {
            string name;
            if (gender == SkillData.Gender.Male)
            {
                do
                {
                    // Random.Range with ints excludes its upper bound, so keys 0 to 19 are picked;
                    // draws repeat until no existing character has the localized name.
                    name = LocalizationService.Instance.GetTextByKey(maleNames[Random.Range(0, maleNames.Length)]);
                } while (skillData.characters.Any(i => i.Name == name));
            }
            else
            {
                do
                {
                    name = LocalizationService.Instance.GetTextByKey(femaleNames[Random.Range(0, femaleNames.Length)]);
                } while (skillData.characters.Any(i => i.Name == name));
            }

            return name;
        }

        internal void MakeBaby()
        {
            SkillData.Gender genderPlayer = skillData.GetPlayerStats().gender;

            // Roughly even odds: values above 0.5 give a Male baby, and the rest give a Female
            // one.
            SkillData.Gender genderBaby = Random.Range(0f, 1f) > .5f ? SkillData.Gender.Male : SkillData.Gender.Female;

            string name = FindName(genderBaby);

            SkillData.CharacterSkills character = new SkillData.CharacterSkills(name, SkillData.CharType.Baby, genderBaby);
            skillData.characters.Add(character);

            saveData.Save();

            // The record is added and saved before spawning, so the spawner receives a character
            // that is already in skillData.
            familySpawner.SpawnBaby(character);

            GameData.Instance.saveData.Save();
        }
    }
}
