/*
 * On enable, sets the spawner of the AnimalBotBase on this object to the BotController found in
 * the scene.
 */
using UnityEngine;

using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public class QuestSpawnerSearcher : MonoBehaviour
    {
        private void OnEnable()
        {
            GetComponent<AnimalBotBase>().spawner = FindObjectOfType<BotController>();
        }
    }
}
