/*
 * Main menu setup. Start sets the time scale to 1 and binds the buttons: play loads the "game"
 * scene through the SceneLoader, and the two settings buttons show and hide the settings panel.
 */
using VallaTra.Data.Levels;
using UnityEngine;
using UnityEngine.UI;

namespace RennoNo.Menu
{
    public class Menu : MonoBehaviour
    {
        public Button playButton;
        public GameObject settingsObject;
        public Button settings;
        public Button closeSettings;
        public SceneLoader loader;

        void Start()
        {
            // Sets time back to normal speed in case it was left scaled down or stopped before
            // this scene loaded.
            Time.timeScale = 1;
            playButton.onClick.AddListener(() =>
            {
                loader.Load("game");
            });

            settings.onClick.AddListener(() =>
            {
                settingsObject.SetActive(true);
            });

            closeSettings.onClick.AddListener(() =>
            {
                settingsObject.SetActive(false);
            });
        }
    }
}
