/*
 * Defines what the quest arrow needs from a target: an active flag, a distance within which no
 * arrow is drawn, and a transform. It also provides a component implementation that starts active
 * with a default distance of 7.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public interface IArrowTarget
    {
        bool IsActive { get; set; }
        float DistDrawArrow { get; }
        Transform GetTransform();
    }

    public class DefaultArrowTarget : MonoBehaviour, IArrowTarget
    {
        [SerializeField]
        private float distanceDrawArrow = 7;
        
        private bool isActive = true;
        public bool IsActive { get => isActive; set => isActive = value; }
        public float DistDrawArrow => distanceDrawArrow;

        public Transform GetTransform()
        {
            return transform;
        }
    }
}
