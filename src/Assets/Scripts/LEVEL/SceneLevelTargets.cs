/*
 * A component with no members and no behavior of its own.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class SceneLevelTargets : MonoBehaviour
    {
    }
}
