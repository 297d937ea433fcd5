/*
 * Trigger that reports to the game state that the player reached this point when a collider whose
 * tag contains "Player" enters.
 */
using UnityEngine;

using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public class QuestPointReached : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Player"))
            {
                GameState.instance.PlayerReachedPoint();
            }
        }
    }
}
