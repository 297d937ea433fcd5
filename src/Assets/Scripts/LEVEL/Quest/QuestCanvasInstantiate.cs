/*
 * Quest prompt canvas whose button spawns an item near the player and credits it to the quest.
 * Start localizes the button label, binds the click handler and then hides the canvas, and a
 * trigger elsewhere calls ActivateCanvas to show or hide it. On click, a point just in front of
 * the player with a random sideways offset is raycast down onto the masked layers. The object is
 * placed at the hit with a random yaw, and then GotItem and the sound follow.
 */
using UnityEngine;
using UnityEngine.UI;

using VallaTra.Game;
using VallaTra.Utils;
using VallaTra.Sound;

namespace VallaTra.Data.Levels
{
    public class QuestCanvasInstantiate : MonoBehaviour
    {
        public string soundOnInstantiate;

        public LayerMask mask;
        public string itemName;
        public string localizationText;
        public GameObject instantiateObj;
        public Button button;
        public Text buttonText;

        private Transform player;

        private void Start()
        {
            buttonText.text = LocalizationService.Instance.GetTextByKey(localizationText);
            player = GameState.instance.player.transform;
            // Removes any listeners already on the button, including ones wired in the inspector,
            // so a click runs only the handler below.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(()=>
            {
                RaycastHit hit = new RaycastHit();

                // Example: with the player at the origin facing +Z and right along +X, the point
                // is at z=1, x between -1 and 1, y=-0.2, and the ray below starts 2 units higher
                // at y=1.8 and searches 20 units down.
                var instPosition = player.position + player.forward + player.right * Random.Range(-1f, 1f) - Vector3.up * 0.2f;
                Physics.Raycast(new Ray(instPosition + Vector3.up * 2, -Vector3.up), out hit, 20, mask);

                if (hit.collider != null)
                {
                    if (instantiateObj != null)
                    {
                        Instantiate(instantiateObj, hit.point, Quaternion.Euler(0, Random.Range(0, 180), 0));
                    }

                    GameState.instance.GotItem(itemName);
                    SoundController.Instance.Play(soundOnInstantiate);
                }
                else
                {
                    // With no ground under the point, the item is still credited when there is
                    // nothing to spawn; if there is an object to spawn, the click does nothing.
                    if(instantiateObj == null)
                    {
                        GameState.instance.GotItem(itemName);
                        SoundController.Instance.Play(soundOnInstantiate);
                    }
                }
            });

            // Hidden right after setup, so the canvas appears only when ActivateCanvas(true) is
            // called.
            ActivateCanvas(false);
        }

        public void ActivateCanvas(bool activate)
        {
            gameObject.SetActive(activate);
        }
    }
}
