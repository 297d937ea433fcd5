/*
 * Trigger that tells the game state the level is finished when a collider whose tag contains
 * "Player" enters.
 */
using UnityEngine;
using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public class QuestFinish : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Player"))
            {
                GameState.instance.LevelFinished();
            }
        }
    }
}
