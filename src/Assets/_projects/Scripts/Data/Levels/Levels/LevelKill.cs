/*
 * Goal of killing needKills bots, optionally only those whose name contains specialName. BotKill
 * events drive a counter that Listen resets, and the level finishes once the counter reaches the
 * target.
 */
using System;
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;
namespace VallaTra.Data.Levels
{

    [CreateAssetMenu(fileName = "Level Kill Data", menuName = "Data/Level Data/ Level Kill ", order = 1)]
    public class LevelKill : Level
    {
        [SerializeField]
        private int needKills;

        [ReadOnly]
        [SerializeField]
        private int kills;

        [SerializeField]
        private bool needToKillSpecialName;
        [SerializeField]
        private string specialName;
        [SerializeField]
        private string specialNameLocalizationName;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            kills = 0;
            state.BotKill += OnBotKilled;
        }

        public override void Unlisten()
        {
            state.BotKill -= OnBotKilled;
        }

        private void OnBotKilled(string nameKilled)
        {
            // This is a case-sensitive substring match: with specialName "Boss", a kill named
            // "Boss_2" counts but one named "boss" does not.
            if (needToKillSpecialName && nameKilled.Contains(specialName))
            {
                kills++;
            }
            else if (!needToKillSpecialName)
            {
                kills++;
            }
            // Raised on every kill event, even one that did not match, and before the finish
            // check, which is the reverse of the order used by the coin and item goals.
            LevelInfoChanged();

            if (kills >= needKills)
            {
                state.LevelFinished();
            }
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return $"{LocalizationService.Instance.GetTextByKey(specialNameLocalizationName)}. " +
                $"{LocalizationService.Instance.GetTextByKey("killed")}: {kills}/{needKills}";
        }
    }
}
