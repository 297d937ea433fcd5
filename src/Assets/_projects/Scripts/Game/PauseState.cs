/*
 * Sets up the in-game pause screen in Awake. The open button shows the screen and pauses time,
 * either continue button hides it and resumes, and the menu button loads the scene named "menu"
 * through SceneLoader.
 */
using VallaTra.Data;
using VallaTra.Data.Levels;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class PauseState : MonoBehaviour
    {
        [SerializeField]
        private Button openPauseMenuButton;
        [SerializeField]
        private Button menuButton;
        [SerializeField]
        private Button continueButton;
        [SerializeField]
        private Button continueButton2;
        [SerializeField]
        private SceneLoader sceneLoader;
        [SerializeField]
        private GameObject gamePauseScreen;
        [SerializeField]
        private GameTimeController timeController;

        private bool active;
        private LevelData levelData;

        private void Awake()
        {
            levelData = GameData.Instance.levelData;
            active = false;
            // Hidden at start whatever its state in the scene; the listeners are added only here,
            // and Awake runs once per instance.
            gamePauseScreen.SetActive(false);

            openPauseMenuButton.onClick.AddListener(() =>
            {
                gamePauseScreen.SetActive(true);
                timeController.Pause();
            });
            // Both continue buttons undo exactly what the open button did: they hide the screen
            // and set timeScale back to 1.
            continueButton.onClick.AddListener(() =>
            {
                gamePauseScreen.SetActive(false);
                timeController.Resume();
            });
            continueButton2.onClick.AddListener(() =>
            {
                gamePauseScreen.SetActive(false);
                timeController.Resume();
            });
            menuButton.onClick.AddListener(() =>
            {
                sceneLoader.Load("menu");
            });
        }
    }
}
