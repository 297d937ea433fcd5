/*
 * Quest item that is knocked away by a collider whose tag contains "Destroyer". The first contact
 * switches off its arrow target, shows a "+1" popup, credits the item, plays a sound, then adds a
 * Rigidbody and throws the object. Three seconds later a coroutine deactivates it, and disabling
 * the object stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using VallaTra.Game;
using VallaTra.Sound;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestDestroyItem : MonoBehaviour
    {
        [SerializeField]
        private string itemName;
        [SerializeField]
        private string soundOnCollect;

        [SerializeField]
        private Color popupColor;
        private PopupController popupController;
        private bool destroyed = false;

        private void Start()
        {
            popupController = FindObjectOfType<PopupController>();
            destroyed = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Destroyer"))
            {
                // While the item is flying, any further contacts are ignored, so the item is
                // credited and gets a Rigidbody only once.
                if (destroyed) return;
                var arrowTarget = GetComponent<IArrowTarget>();
                if (arrowTarget != null)
                    arrowTarget.IsActive = false;

                popupController.Show(transform.position, "+1", popupColor, 2, 0);
                GameState.instance.GotItem(itemName);
                SoundController.Instance.Play(soundOnCollect);

                var rb = gameObject.AddComponent<Rigidbody>();

                // The direction runs from the item toward a point 2 units above the destroyer;
                // after normalizing, the impulse below has a magnitude of 20 along it.
                Vector3 direction = (other.transform.position + Vector3.up * 2f) - transform.position;
                direction.Normalize();

                rb.AddForce(direction * 20, ForceMode.Impulse);
                destroyed = true;
                StartCoroutine(DestroyRigidbody(3f, rb));
            }
        }

        private IEnumerator DestroyRigidbody(float delay, Rigidbody rb)
        {
            yield return new WaitForSeconds(delay);
            // Deactivates the object only if the added Rigidbody still exists when the delay ends.
            if (rb != null)
                gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
