/*
 * Pickup collected when a collider whose tag contains "Player" enters its trigger. It switches off
 * any arrow target on the same object, shows a "+1" popup, reports the item to the game state,
 * plays a sound and deactivates itself.
 */
using UnityEngine;

using VallaTra.Utils;
using VallaTra.Sound;
using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public class QuestCollectItem : MonoBehaviour
    {
        [SerializeField]
        private string itemName;
        [SerializeField]
        private string soundOnCollect;

        [SerializeField]
        private Color popupColor;

        private PopupController popupController;

        private void Start()
        {
            // Looked up once here; OnTriggerEnter expects a PopupController to exist in the scene.
            popupController = FindObjectOfType<PopupController>();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Contains matches any tag that includes "Player", not only that exact tag.
            if (other.tag.Contains("Player"))
            {
                var arrowTarget = GetComponent<IArrowTarget>();
                if(arrowTarget != null)
                    arrowTarget.IsActive = false;

                popupController.Show(transform.position, "+1", popupColor, 2, 0);
                GameState.instance.GotItem(itemName);
                SoundController.Instance.Play(soundOnCollect);
                gameObject.SetActive(false);
            }
        }
    }
}
