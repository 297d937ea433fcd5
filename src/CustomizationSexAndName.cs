/*
 * Runs the first-launch setup, where the player types a name and picks a sex before play starts.
 * If the customization data says this is not the first launch, Start stops there. Otherwise a
 * coroutine pauses game time, shows the menu and avatar camera, and wires up the input field and
 * buttons. The input and sex buttons write straight into the player's stats entry from SkillData.
 * The start button checks both choices, then either shows a localized error or resumes time,
 * clears the first-launch flag, saves and starts the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using VallaTra.Game;
using VallaTra.Utils;
using VallaTra.Data;
using VallaTra.Skills;

namespace VallaTra.Menu.Customization
{
   public class CustomizationSexAndName : MonoBehaviour
   {
      [SerializeField] private Camera cameraAvatar;
      [SerializeField] private Tutorial tutorial;
      [SerializeField] private GameTimeController time;
      [SerializeField] private GameObject customizationMenu;
      [SerializeField] private InputField input;
      [SerializeField] private Button male;
      [SerializeField] private Button female;
      [SerializeField] private Button startGame;
      [SerializeField] private GUITextFadeOut textMessage;

      private CustomizationData dataCustomization;
      private SkillData skillData;
      /// <summary>
      /// Entry returned by GetPlayerStats; the name and gender listeners write into it.
      /// </summary>
      private SkillData.CharacterSkills playerInfo;
      private bool sexChosen;
      
      private void Start()
      {
         dataCustomization = GameData.Instance.customiztionData;
         skillData = GameData.Instance.skillData;
         playerInfo = skillData.GetPlayerStats();
         
         if (!dataCustomization.firstLaunch)
         {
            return;
         }
         
         StartCoroutine(StartMenu());
      }

      private IEnumerator StartMenu()
      {
         // Defers the setup by one frame, so it runs after this frame's Start calls.
         yield return null;
         
         time.Pause();
         
         input.caretBlinkRate = 0.5f;
         customizationMenu.SetActive(true);
         cameraAvatar.enabled = true;
         sexChosen = false;
         // Names are capped at 25 characters; together with ValidateShortName this allows names of
         // 2 to 25 characters.
         input.characterLimit = 25;

         input.onValueChanged.AddListener((i) =>
         {
            playerInfo.Name = i;
         });

         male.onClick.AddListener(() =>
         {
            sexChosen = true;
            playerInfo.gender = SkillData.Gender.Male;
            // The chosen button is drawn fully opaque and the other at half alpha, keeping each
            // image's RGB, so the current selection stays visible.
            var malePushedColor = male.gameObject.GetComponent<Image>().color;
            male.gameObject.GetComponent<Image>().color = new Color(malePushedColor.r, 
               malePushedColor.g, malePushedColor.b, 1f); 
            var femalePushedColor = female.gameObject.GetComponent<Image>().color;
            female.gameObject.GetComponent<Image>().color = new Color(femalePushedColor.r, 
               femalePushedColor.g, femalePushedColor.b, 0.5f);
         });
         
         female.onClick.AddListener(() =>
         {
            sexChosen = true;
            playerInfo.gender = SkillData.Gender.Female;
            var malePushedColor = male.gameObject.GetComponent<Image>().color;
            male.gameObject.GetComponent<Image>().color = new Color(malePushedColor.r, 
               malePushedColor.g, malePushedColor.b, 0.5f); 
            var femalePushedColor = female.gameObject.GetComponent<Image>().color;
            female.gameObject.GetComponent<Image>().color = new Color(femalePushedColor.r, 
               femalePushedColor.g, femalePushedColor.b, 1f);
         });

         startGame.onClick.AddListener(() =>
         {
            string errorMessage = string.Empty;
            
            // Errors are concatenated. A short name with no sex chosen gives the short-name text
            // followed by the also-choose-sex text; a missing sex alone gives the
            // choose-male-or-female text.
            var nameFilled = ValidateShortName();
            if (!nameFilled)
            {
               errorMessage += LocalizationService.Instance.GetTextByKey("charNameTooShort");
            }
            var sexFilled = ValidateSex();
            if (!sexFilled)
            {
               if (errorMessage != string.Empty)
               {
                  errorMessage += LocalizationService.Instance.GetTextByKey("alsoNeedToChooseSex");
               }
               else
               {
                  errorMessage += LocalizationService.Instance.GetTextByKey("chooseMaleFemale");
               }
            }

            if (nameFilled && sexFilled)
            {
               time.Resume();
               
               customizationMenu.SetActive(false);
               // Cleared before saving, so the saved data has it false and Start skips this menu
               // on later launches.
               dataCustomization.firstLaunch = false;
               cameraAvatar.enabled = false;
               
               GameData.Instance.saveData.Save(); 
               
               tutorial.StartTutorial();
            }
            else
            {
               // The message is written with the realtime variant, and time is still paused while
               // this menu is open.
               textMessage.WriteRealtime(errorMessage);
            }
         });
      }

      private bool ValidateSex()
      {
         return sexChosen;
      }

      private bool ValidateShortName()
      {
         // Needs at least two characters: "A" fails, "Al" passes.
         return playerInfo.Name.Length > 1;
      }
   }
}
