/*
 * Fills one row of the family panel for a single character and wires its buttons for renaming,
 * feeding, spending skill points and, for the consort, making a baby. Every action writes into the
 * character or game data, asks FamilyInfoController to rebuild all rows, and usually saves. Rows
 * are re-created on each refresh, so listeners are added once per fresh row and captured values
 * such as the child count are renewed with it. Setup subscribes to the character's LevelChanged
 * event, and OnDisable removes that subscription.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Menu.Customization;
using VallaTra.Data;
using VallaTra.Utils;

namespace VallaTra.Family
{
    public class FamilyElement : MonoBehaviour
    {
        public InputField nameInput;
        public RawImage avatar;
        public GameObject maleGameObject;
        public GameObject femaleGameObject;

        [Space]
        public Text nameText;
        public Text availableSkillPtsText;
        public Text attackSkillPtsText;
        public Text energySkillPtsText;
        public Text lifeSkillPtsText;
        public Text currentLevelText;
        public Text xpToGetNextLvlText;

        [Space]
        public Button makeBabyBtn;
        [Space]
        public Button feedBtn;
        [Space]
        public Button addAttackSkillBtn;
        [Space]
        public Button addEnergySkillBtn;
        [Space]
        public Button addLifeSkillBtn;
        [Space]
        public Texture2D cosortAvatar;
        [Space]
        public Texture2D babyAvatar;

        private SkillData.CharacterSkills character;
        private FamilyInfoController controller;

        public void Setup(FamilyInfoController controller, SkillData.CharacterSkills character)
        {
            this.controller = controller;
            this.character = character;

            SetName(character.Name);
            SetAvatar(character.charType);
            SetGender(character.gender);
            SetSkills(character);
            SetXpStats(character);
            SetMakingBaby(character);

            // A level change on the character rebuilds the whole panel through Resetup.
            this.character.LevelChanged += Resetup;
        }

        private void OnDisable()
        {
            // Matches the subscription made in Setup, so a disabled row no longer reacts to level
            // changes.
            character.LevelChanged -= Resetup;
        }

        private void SetMakingBaby(SkillData.CharacterSkills character)
        {
            if (character.charType == SkillData.CharType.Consort)
            {
                // These counts come from the current skill data and are captured by the listeners
                // below until the next refresh.
                int childCount = GameData.Instance.skillData.GetCharsOfType(SkillData.CharType.Baby).Count;
                int playerLvl = GameData.Instance.skillData.GetPlayerStats().Level;
                bool childCondition = false;

                // A first child needs player level 3 or more, and a second needs level 6 or more;
                // for example, one child at level 4 fails both checks, so the button only reports
                // an error.
                if (childCount < 1 && playerLvl > 2)
                {
                    childCondition = true;
                }
                else if (childCount < 2 && playerLvl > 5)
                {
                    childCondition = true;
                }
                else
                {
                    childCondition = false;
                }

                // The button is hidden only with more than two children; with exactly two it stays
                // and shows the error.
                if (childCount > 2)
                {
                    makeBabyBtn.gameObject.SetActive(false);
                }

                if (childCondition)
                {
                    makeBabyBtn.onClick.AddListener(() =>
                    {
                        controller.MakeBaby();

                        // The level argument is ignored; Resetup just refreshes the panel.
                        Resetup(0);
                    });
                }
                else
                {
                    makeBabyBtn.onClick.AddListener(() =>
                    {
                        controller.ErrorMakingBaby(childCount, playerLvl);
                    });
                }
            }
            else
            {
                makeBabyBtn.gameObject.SetActive(false);
            }
        }

        private void SetXpStats(SkillData.CharacterSkills character)
        {
            currentLevelText.text = character.Level.ToString();
            xpToGetNextLvlText.text = character.CurrentXp + "/" + character.NeedXpForLevelUp;

            // Feeding needs at least one food, and the player's own row has no feed button.
            feedBtn.interactable = GameData.Instance.moneyData.Food > 0;

            feedBtn.gameObject.SetActive(character.charType != SkillData.CharType.Player);

            feedBtn.onClick.AddListener(() =>
            {
                // Each feed costs one food and gives 10 XP.
                GameData.Instance.moneyData.Food--;
                character.AddXp(10);
                Resetup(character.Level);

                GameData.Instance.saveData.Save();
            });
        }

        private void Resetup(int level)
        {
            controller.Refresh();
        }

        private void SetSkills(SkillData.CharacterSkills character)
        {
            availableSkillPtsText.text = character.SkillPointsAvailable.ToString();

            attackSkillPtsText.text = character.AttackSkillPoints.ToString();
            energySkillPtsText.text = character.EnergySkillPoints.ToString();
            lifeSkillPtsText.text = character.LifeSkillPoints.ToString();

            // With no points left, all three buttons are disabled and no listeners are attached.
            var skillsAvailable = character.SkillPointsAvailable > 0;

            addAttackSkillBtn.interactable = skillsAvailable;
            addLifeSkillBtn.interactable = skillsAvailable;
            addEnergySkillBtn.interactable = skillsAvailable;

            if (skillsAvailable)
            {
                addEnergySkillBtn.onClick.AddListener(() =>
                {
                    character.AddSkillPoint(SkillData.Skill.Energy);
                    // Refreshing rebuilds the rows, so point counts and button states are
                    // recomputed.
                    controller.Refresh();

                    GameData.Instance.saveData.Save();
                });

                addLifeSkillBtn.onClick.AddListener(() =>
                {
                    character.AddSkillPoint(SkillData.Skill.Life);
                    controller.Refresh();

                    GameData.Instance.saveData.Save();
                });

                addAttackSkillBtn.onClick.AddListener(() =>
                {
                    character.AddSkillPoint(SkillData.Skill.Attack);
                    controller.Refresh();

                    GameData.Instance.saveData.Save();
                });
            }
        }

        private void SetGender(SkillData.Gender gender)
        {
            // Exactly one of the two gender markers is shown, or neither for any other gender
            // value.
            maleGameObject.SetActive(gender == SkillData.Gender.Male);
            femaleGameObject.SetActive(gender == SkillData.Gender.Female);
        }

        private void SetAvatar(SkillData.CharType charType)
        {
            switch (charType)
            {
                case SkillData.CharType.Player:
                    // The player's avatar comes from the PlayerCustomization found in the scene;
                    // other types use the fixed textures, and unlisted types leave the avatar as
                    // it is.
                    avatar.texture = FindObjectOfType<PlayerCustomization>().playerTexture;
                    break;
                case SkillData.CharType.Consort:
                    avatar.texture = cosortAvatar;
                    break;
                case SkillData.CharType.Baby:
                    avatar.texture = babyAvatar;
                    break;
                default:
                    break;
            }
        }

        private void SetName(string name)
        {
            nameInput.text = name;

            nameInput.onEndEdit.AddListener((s) =>
            {
                // Both checks always run so that their messages can be joined into one error text.
                bool nameLengthValid = ValidateNameLength(s);
                bool identicalNamesValid = ValidateIdenticalNames(s);

                string message = string.Empty;
                if (!nameLengthValid) { message += LocalizationService.Instance.GetTextByKey("charNameTooShort"); }
                if (!identicalNamesValid) { message += LocalizationService.Instance.GetTextByKey("charIdenticalName"); }

                if (nameLengthValid && identicalNamesValid)
                {
                    character.Name = s;
                    this.nameText.text = s;
                }
                else
                {
                    // On a rejected name, the field reverts to the stored name and the controller
                    // shows the error.
                    nameInput.text = character.Name;
                    controller.ErrorChangingName(character, s, message);
                }
            });
        }

        private bool ValidateIdenticalNames(string s)
        {
            var list = GameData.Instance.skillData.characters.FindAll((c) => c.Name == s);

            // The name is free if no character has it, or if the only one with it is this row's
            // character, so re-entering the current name passes.
            return list.Count < 1 || list.Count == 1 && list.First() == character;
        }

        private bool ValidateNameLength(string s)
        {
            // A name needs at least two characters: "A" is rejected, while "Al" is accepted.
            return s.Length > 1;
        }
    }
}
