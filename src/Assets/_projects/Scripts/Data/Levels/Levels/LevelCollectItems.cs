/*
 * Goal of collecting needItems items of one kind. ItemCollected reports an item name, only names
 * equal to itemName are counted, and the level finishes at the target; the progress label is
 * localized from itemLocalizationName.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Item Data", menuName = "Data/Level Data/ Level Item ", order = 2)]
    public class LevelCollectItems : Level
    {
        [SerializeField]
        private string itemName;
        [SerializeField]
        private int needItems;
        [ReadOnly]
        [SerializeField]
        private int currentItems;
        [SerializeField]
        private string itemLocalizationName;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            currentItems = 0;
            state.ItemCollected += OnItemCollected;
        }

        public override void Unlisten()
        {
            state.ItemCollected -= OnItemCollected;
        }

        private void OnItemCollected(string item)
        {
            // String == is an exact, case-sensitive comparison, so other items neither add to the
            // count nor raise InfoChanged.
            if (item == itemName)
            {
                currentItems++;
                // With needItems 5, the fifth matching item calls LevelFinished, and each further
                // match calls it again while the level is still listening.
                if (currentItems >= needItems)
                {
                    state.LevelFinished();
                }

                LevelInfoChanged();
            }
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return $"{LocalizationService.Instance.GetTextByKey(itemLocalizationName)}: {currentItems}/{needItems}";
        }
    }
}
