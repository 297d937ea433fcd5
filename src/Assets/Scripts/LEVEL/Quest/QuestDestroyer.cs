/*
 * On enable, parents this object to the player and places it at local position (0,0,1), one unit
 * along the player's forward axis.
 */
using VallaTra.Game;

using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestDestroyer : MonoBehaviour
    {
        private void OnEnable()
        {
            Transform playerTransform = GameState.instance.player.transform;
            transform.SetParent(playerTransform);
            transform.localPosition = new Vector3(0, 0, 1);
        }
    }
}
