/*
 * Shows the game-over screen when GameState raises Lose and offers buttons to return to the menu
 * or reload the game scene. Both buttons resume game time before loading, releasing the pause
 * taken when the loss happened.
 */
using VallaTra.Data;
using VallaTra.Data.Levels;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class GameOverState : MonoBehaviour
    {
        [SerializeField] private GameState game;
        [SerializeField] private Button menuButton;
        [SerializeField] private Button restartButton;
        [SerializeField] private SceneLoader sceneLoader;
        [SerializeField] private GameObject gameOverScreen;
        [SerializeField] private GameTimeController gameTime;
        private bool active;

        private LevelData levelData;
        private void Awake()
        {
            levelData = GameData.Instance.levelData;
            active = false;
            gameOverScreen.SetActive(false);
            menuButton.onClick.AddListener(() =>
            {
                gameTime.Resume();
                sceneLoader.Load("menu");
            });
            restartButton.onClick.AddListener(() =>
            {
                gameTime.Resume();
                sceneLoader.Load("game");
            });
        
            // Subscribed once here and removed in OnDisable.
            game.Lose += Game_Lose;
        }

        private void OnDisable()
        {
            game.Lose -= Game_Lose;
        }

        /// <summary>
        /// Pauses game time before the screen appears; the menu and restart buttons resume it.
        /// </summary>
        private void Game_Lose()
        {
            gameTime.Pause();
            Activate();
        }

        /// <summary>
        /// The active flag makes repeated calls show the screen only once.
        /// </summary>
        internal void Activate()
        {
            if (active)
                return;

            gameOverScreen.SetActive(true);
            active = true;
        }
    }
}
