/*
 * Goal of reaching needScores points. LevelScoresChanged supplies the running total, which
 * replaces currentScores instead of being added to it, and the level finishes once that total
 * meets the target.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Scores Data", menuName = "Data/Level Data/ Level Scores ", order = 2)]

    public class LevelScores : Level
    {
        [SerializeField]
        private int needScores;
        [ReadOnly]
        [SerializeField]
        private int currentScores;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            currentScores = 0;
            state.LevelScoresChanged += OnScoresChanged;
        }

        public override void Unlisten()
        {
            state.LevelScoresChanged -= OnScoresChanged;
        }

        private void OnScoresChanged(int newScores)
        {
            // The value is assigned, not accumulated: with needScores 500, events carrying 200 and
            // then 520 leave 520 stored and finish the level on the second event.
            currentScores = newScores;
            if (newScores >= needScores)
            {
                state.LevelFinished();
            }
            LevelInfoChanged();
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return $"{LocalizationService.Instance.GetTextByKey("scores")}: {currentScores}/{needScores}";
        }
    }
}
