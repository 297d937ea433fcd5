/*
 * Runs the family panel. The open button shows the panel, builds one FamilyElement row per
 * character, pauses game time and scales the panel in; the close button hides it and resumes time.
 * Rows call back into Refresh, MakeBaby and the two error methods, which rebuild the list, forward
 * to FamilyController or show a message.
 */
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilyInfoController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectFamily;
        [SerializeField]
        private GUITextFadeOut textMessage;

        [SerializeField]
        private FamilyController familyController;

        [SerializeField]
        private GameObject familyElementPrefab;
        [SerializeField]
        private GameObject familyGameobject;
        [SerializeField]
        private Transform container;
        [SerializeField]
        private Button openButton;
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private GameTimeController time;

        private static SaveData saveData;
        private SkillData data;
        private List<GameObject> familyElements;

        private void Start()
        {
            openButton.onClick.AddListener(() =>
            {
                familyGameobject.SetActive(true);

                FillContainerWithData();

                time.Pause();

                textMessage.Reset();

                rectFamily.localScale = Vector3.zero;
                // SetUpdate(true) makes the half-second scale-in from zero run on unscaled time.
                rectFamily.DOScale(1f, .5f).SetUpdate(true);
            });

            closeButton.onClick.AddListener(() =>
            {
                familyGameobject.SetActive(false);

                time.Resume();
            });

            data = GameData.Instance.skillData;
            saveData = GameData.Instance.saveData;

            familyElements = new List<GameObject>();
        }

        public void FillContainerWithData()
        {
            // Rebuilding is skipped while the panel is closed, so refresh requests from rows or
            // level changes do nothing then; opening the panel rebuilds it anyway.
            if (!familyGameobject.activeInHierarchy) { return; }

            for (int i = 0; i < familyElements.Count; i++)
            {
                // Old rows are destroyed before new ones are made, one per character in skill-data
                // order.
                Destroy(familyElements[i]);
            }
            familyElements.Clear();

            foreach (var character in data.characters)
            {
                var familyElement = Instantiate(familyElementPrefab, container, false);
                familyElements.Add(familyElement);

                FamilyElement fe = familyElement.GetComponent<FamilyElement>();

                fe.Setup(this, character);
            }
        }

        internal void Refresh()
        {
            FillContainerWithData();
        }

        internal void MakeBaby()
        {
            familyController.MakeBaby();
        }

        internal void ErrorChangingName(SkillData.CharacterSkills character, string s, string errMessage)
        {
            // Only the message is shown; the character and the rejected name are not used.
            textMessage.WriteRealtime(errMessage);
        }

        internal void ErrorMakingBaby(int childCount, int playerLvl)
        {
            SkillData.CharacterSkills character = GameData.Instance.skillData.GetPlayerStats();

            string message = string.Empty;

            // Mirrors the row's conditions: no children below level 3, or one child below level 6,
            // gives a level message prefixed with the player's name.
            if (childCount == 0 && playerLvl < 3)
            {
                message = character.Name + " " + LocalizationService.Instance.GetTextByKey("familyMustBeAtLvl3");
            }
            else if (childCount == 1 && playerLvl < 6)
            {
                message = character.Name + " " + LocalizationService.Instance.GetTextByKey("familyMustBeAtLvl6");
            }
            else if (childCount > 2)
            {
                message = LocalizationService.Instance.GetTextByKey("familyCantHaveMoreChildren");
            }
            else
            {
                // Reached with exactly two children, the one count that neither allows a baby nor
                // hides the button.
                message = LocalizationService.Instance.GetTextByKey("familyCantHaveChildrenNow");
            }

            textMessage.WriteRealtime(message);
        }
    }
}
