/*
 * Goal that ends the level on a PointReached event from GameState. Its progress text is simply the
 * localized string for shortDescriptionLocalizationKey.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;
namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Reach Point", menuName = "Data/Level Data/Level Reach Point ", order = 2)]
    public class LevelReachPoint : Level
    {
        [SerializeField]
        private string shortDescriptionLocalizationKey;
        private GameState state;
        public override void Listen(GameState state)
        {
            this.state = state;
            state.PointReached += OnPointReached;
        }

        private void OnPointReached()
        {
            // There is no counter and no InfoChanged here: each PointReached calls LevelFinished
            // directly while the level is subscribed.
            state.LevelFinished();
        }

        public override void Unlisten()
        {
            state.PointReached -= OnPointReached;
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return LocalizationService.Instance.GetTextByKey(shortDescriptionLocalizationKey);
        }
    }
}
