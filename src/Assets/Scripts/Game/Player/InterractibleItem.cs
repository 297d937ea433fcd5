/*
 * Base for pooled pickups: when an object whose tag contains "Player" enters the trigger, the
 * subclass's Interract runs once and the object goes back to the ItemController pool. The used
 * flag blocks repeat triggers before the return, and OnEnable clears it when the pool reuses the
 * object.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public abstract class InterractibleItem : MonoBehaviour
    {
        public ItemController itemController;
        private const string TAG = "Player";
        private bool used;

        private void OnEnable()
        {
            used = false;
        }

        protected abstract void Interract();

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains(TAG))
            {
                if (!used)
                {
                    used = true;
                    Interract();                    
                    itemController.ReturnInPull(this.gameObject);
                }
            }
        }
    }
}
