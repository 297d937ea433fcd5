/*
 * Reads the current score from the static GameState.instance.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class ScoreCounter : MonoBehaviour
    {
        public int GetCurrentScores()
        {
            return GameState.instance.Scores;
        }
    }
}
