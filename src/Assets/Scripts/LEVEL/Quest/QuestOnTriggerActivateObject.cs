/*
 * Shows the linked quest canvas while a collider whose tag contains "Player" is inside this
 * trigger, and hides the canvas again when that collider leaves.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestOnTriggerActivateObject : MonoBehaviour
    {
        [SerializeField]
        private QuestCanvasInstantiate canvas;

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag.Contains("Player"))
                canvas.ActivateCanvas(true);
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.tag.Contains("Player"))
                canvas.ActivateCanvas(false);
        }
    }
}
