/*
 * Lets the player cycle through the project's quality levels with left and right buttons, saving
 * the choice in PlayerPrefs under "indQual". Start applies the saved index and shows its localized
 * name. Each button press steps the index, wraps it at either end, applies it and saves it.
 */
using UnityEngine;
using UnityEngine.UI;


using VallaTra.Utils;

namespace VallaTra.Menu.Settings
{
    public class GraphicSettingsController : MonoBehaviour
    {
        [SerializeField]
        private Button moveRightButton;
        [SerializeField]
        private Button moveLeftButton;
        [SerializeField]
        private Text textCurrentQuailty;

        private string[] namesQualitySettings;

        public int IndexCurrentQuality {
            // With no saved key, the getter falls back to the quality level currently in use.
            get => PlayerPrefs.GetInt("indQual", QualitySettings.GetQualityLevel());
            set => PlayerPrefs.SetInt("indQual", value);
        }

        void Start()
        {
            namesQualitySettings = QualitySettings.names;

            SetQualityLevel(IndexCurrentQuality);
            SetCurrentQualityText(IndexCurrentQuality);

            moveRightButton.onClick.AddListener(() =>
            {
                // The increment reads the saved index and saves index+1, then SetQualityLevel
                // wraps and applies it and the wrapped value is saved. Example with 6 levels: from
                // 5, 6 is written, wrapped to 0, and 0 is saved.
                IndexCurrentQuality = SetQualityLevel(++IndexCurrentQuality);
            });
            moveLeftButton.onClick.AddListener(() =>
            {
                IndexCurrentQuality = SetQualityLevel(--IndexCurrentQuality);
            });
        }

        private int SetQualityLevel(int index)
        {
            // Any index at or past the end goes to 0, and any negative index goes to the last
            // level, so stepping wraps around in both directions.
            if (index >= namesQualitySettings.Length)
            {
                index = 0;                
            }
            else if(index < 0)
            {
                index = namesQualitySettings.Length - 1;                
            }

            QualitySettings.SetQualityLevel(index);
            SetCurrentQualityText(index);
            return index;
        }

        private void SetCurrentQualityText(int index)
        {
            // The quality level's name is used as the localization key.
            textCurrentQuailty.text = LocalizationService.Instance.GetTextByKey(namesQualitySettings[index]);
        }
    }
}
