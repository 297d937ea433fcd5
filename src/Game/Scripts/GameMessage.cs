/*
 * Shows a modal message panel with localized text, pauses game time while it is open and resumes
 * it when either close button is pressed. Both buttons share one listener setup: SetupButtons
 * binds them to close, while ShowSequenceWithPause rebinds them to page through several texts and
 * binds close only on the last one. Closing waits one frame, resumes time, hides the panel and
 * then raises MessageShown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class GameMessage : MonoBehaviour
    {
        /// <summary>
        /// Raised after the panel is hidden and time resumed; when nothing has subscribed it stays
        /// null and is skipped.
        /// </summary>
        public Action MessageShown;
        public GameObject messageObject;
        public Text messageText;
        public Text shortDescriptionText;
        public Button closeButton;
        public Button closeButton2;
        [SerializeField]
        private GameTimeController timeController;
    
        private void CloseButtonLogic()
        {
            StartCoroutine(Closing());
        }

        IEnumerator Closing()
        {
            // Defers the rest by one frame, so the hide and MessageShown run after the click
            // callback that started the coroutine has returned.
            yield return null;
            timeController.Resume();
            messageObject.SetActive(false);
            if (MessageShown != null) MessageShown();
        }

        public void ChangeShortMessagePosition(float height)
        {
            shortDescriptionText.rectTransform.anchoredPosition = new Vector2(shortDescriptionText.rectTransform.anchoredPosition.x, height);
        }

        internal void ShowWithPause(string description, string shortDescripton)
        {
            shortDescriptionText.gameObject.SetActive(true);
            SetupButtons();
            // Both texts are looked up by key; an empty or null short key clears the short text
            // instead of being looked up.
            messageText.text = LocalizationService.Instance.GetTextByKey(description);
            if (!String.IsNullOrEmpty(shortDescripton))
                shortDescriptionText.text = LocalizationService.Instance.GetTextByKey(shortDescripton);
            else
                shortDescriptionText.text = string.Empty;
        
            messageObject.SetActive(true);
            timeController.Pause();
        }

        public void SetupButtons()
        {
            // Removing first keeps each button at exactly one close listener, however often this
            // is called.
            closeButton.onClick.RemoveAllListeners();
            closeButton2.onClick.RemoveAllListeners();
            closeButton.onClick.AddListener(CloseButtonLogic);
            closeButton2.onClick.AddListener(CloseButtonLogic);
        }

        public void InvokeCloseButton()
        {
            closeButton.onClick.Invoke();
        }

        /// <summary>
        /// Unlike ShowWithPause, shortDescription is shown as given, not looked up. Example with
        /// three keys starting at 0: key 0 shows, a click shows key 1, another click shows key 2
        /// and rebinds both buttons to close.
        /// </summary>
        internal void ShowSequenceWithPause(string[] description, string shortDescription, int startWithIndex = 0)
        {
            messageText.text = LocalizationService.Instance.GetTextByKey(description[startWithIndex]);
            if (!String.IsNullOrEmpty(shortDescription))
                shortDescriptionText.text = shortDescription;
            else
                shortDescriptionText.text = string.Empty;
        
            messageObject.SetActive(true);
            // Any page but the last binds both buttons to show the following page.
            if (startWithIndex < description.Length-1)
            {
                closeButton.onClick.RemoveAllListeners();
                closeButton2.onClick.RemoveAllListeners();
                closeButton.onClick.AddListener(()=>ShowSequenceWithPause(description, shortDescription, ++startWithIndex));
                closeButton2.onClick.AddListener(()=>ShowSequenceWithPause(description, shortDescription, ++startWithIndex));
            }
            else
            {
                closeButton.onClick.RemoveAllListeners();
                closeButton2.onClick.RemoveAllListeners();
                closeButton.onClick.AddListener(CloseButtonLogic);
                closeButton2.onClick.AddListener(CloseButtonLogic);
            }
            timeController.Pause();
        }
    }
}
