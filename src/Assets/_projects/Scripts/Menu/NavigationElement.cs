/*
 * Menu panel shown and hidden through its element object. If closeAllOtherWindows is set, Open
 * first closes every registered element and records itself in NavigationController's history. It
 * then shows element, opens the linked elements and raises ElementOpened. Close hides element and
 * raises ElementClosed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu
{
    public class NavigationElement : MonoBehaviour
    {
        public event Action ElementOpened;
        public event Action ElementClosed;

        [Tooltip("Навигационный элемент для взаимодействия")]
        [SerializeField]
        protected GameObject element;

        [Tooltip("Другие навигационные элементы которые откроются вместе с этим элементом")]
        [SerializeField]
        protected NavigationElement[] otherNavigationElementsToOpen;

        [Tooltip("Кнопки, которые откроют навигационный элемент")]
        [SerializeField]
        protected Button[] openButtons;

        [Tooltip("Перед открытием элемента, закрыть все остальные элементы")]
        [SerializeField]
        protected bool closeAllOtherWindows;

        protected virtual void Awake()
        {
            for (int i = 0; i < openButtons.Length; i++)
            {
                // Each button calls the virtual Open, so overrides in subclasses apply to it as
                // well.
                openButtons[i].onClick.AddListener(() => Open());
            }
        }
        /// <summary>
        /// Открытие навигационного элемента
        /// </summary>
        public virtual void Open()
        {
            // Only elements with this flag go into the back history, so panels opened together
            // with them do not become back targets.
            if (closeAllOtherWindows)
            {
                NavigationController.CloseAllNavigationElements();
                NavigationController.SetActiveNavigationElement(this);
            }
            element.SetActive(true);
            for (var i = 0; i < otherNavigationElementsToOpen.Length; i++)
            {
                otherNavigationElementsToOpen[i].Open();
            }
            ElementOpened?.Invoke();
        }

        public void Close()
        {
            var wasActive = element.activeInHierarchy;
            element.SetActive(false);
            // Raised only if the element was visible in the hierarchy, so closing everything does
            // not fire for panels that were already hidden.
            if (ElementClosed != null && wasActive)
            {
                ElementClosed.Invoke();
            }
            
        }
    }
}
