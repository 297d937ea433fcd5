/*
 * Level type with no goal logic: Listen and Unlisten do nothing, its info text is empty and
 * RefreshGameInfo is false, so it tracks no progress and never calls LevelFinished.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Tutorial Data", menuName = "Data/Level Data/ Level Tutorial ", order = 1)]
    public class LevelTutorial : Level
    {
        private GameState state;
        
        public override void Listen(GameState state)
        {
        }

        private void OnTutorialFinished()
        {
        }

        public override void Unlisten()
        {
        }

        public override string GetLevelInfo()
        {
            return string.Empty;
        }

        public override bool RefreshGameInfo => false;
    }
}
