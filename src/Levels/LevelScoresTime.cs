/*
 * Score goal with a time limit. Listen resets the score, subscribes to LevelScoresChanged and
 * starts GameState's timer with the configured time, while Unlisten unsubscribes and stops it.
 * Reaching needScores finishes the level.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Scores Time Data", menuName = "Data/Level Data/ Level Time ", order = 4)]
    public class LevelScoresTime : Level
    {
        [SerializeField]
        private float time;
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
            state.StartTimer(time, false);
        }

        public override void Unlisten()
        {
            state.LevelScoresChanged -= OnScoresChanged;
            // The timer is stopped in the same call that removes the handler, so it is started and
            // stopped in step with the subscription.
            state.StopTimer();
        }

        private void OnScoresChanged(int newScores)
        {
            // The event gives the running total, not the change: with needScores 300, a total of
            // 310 finishes the level.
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
