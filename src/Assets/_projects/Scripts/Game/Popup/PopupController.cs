/*
 * Spawns text and XP popups from the object pool under the keys "Popup" and "PopupXp", keeps a
 * list of those in use, and takes them back when their fade coroutine ends.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{
    public class PopupController : MonoBehaviour
    {
        private List<GameObject> popups;
        /// <summary>
        /// Each popup turns toward this camera every frame, so it must be assigned before any popup
        /// is shown.
        /// </summary>
        public Camera gameCamera;
        private void Start()
        {
            popups = new List<GameObject>();
        }

        public void ShowXp(Vector3 position, string text, float time = 2f, float freezeTime = 0f)
        {
            var newPopup = ObjectPoolManager.Instance.Acquire("PopupXp");
            newPopup.GetComponent<PopupXp>().ShowXp(this, position, text, time, freezeTime);
            popups.Add(newPopup);
        }

        public void Show(Vector3 position, string text, Color color, float time = 2f, float freezeTime = 0f)
        {
            var newPopup = ObjectPoolManager.Instance.Acquire("Popup");
            newPopup.GetComponent<Popup>().Show(this, position, text, color, time, freezeTime);
            popups.Add(newPopup);
        }

        public void Release(GameObject gameobj)
        {
            if (popups.Contains(gameobj))
            {
                popups.Remove(gameobj);
            }
            // The pool release runs whether or not the object was in the list.
            ObjectPoolManager.Instance.Release(gameobj);
        }
    }
}
