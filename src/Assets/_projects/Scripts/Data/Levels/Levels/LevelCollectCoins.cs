/*
 * Goal of picking up needCoins coins. Each CoinPicked event adds one to a counter that Listen
 * resets, the level finishes at the target, and the progress text reads as "coins: current/need".
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Coin Data", menuName = "Data/Level Data/ Level Coin ", order = 2)]

    public class LevelCollectCoins : Level
    {
        [SerializeField]
        private int needCoins;
        [ReadOnly]
        [SerializeField]
        private int currentCoins;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            currentCoins = 0;
            state.CoinPicked += OnCoinPicked;
        }

        public override void Unlisten()
        {
            state.CoinPicked -= OnCoinPicked;
        }

        private void OnCoinPicked()
        {
            currentCoins++;
            // With needCoins 3, the third coin calls LevelFinished, and every later coin calls it
            // again until Unlisten runs.
            if (currentCoins >= needCoins)
            {
                state.LevelFinished();
            }
            LevelInfoChanged();
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return $"{LocalizationService.Instance.GetTextByKey("coins")}: {currentCoins}/{needCoins}";
        }
    }
}
