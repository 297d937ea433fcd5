/*
 * Declares an empty EatableFinder component with no fields or behaviour.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class EatableFinder : MonoBehaviour
    {
    }
}
