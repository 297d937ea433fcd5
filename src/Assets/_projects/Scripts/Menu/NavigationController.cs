/*
 * Static registry and history for menu navigation: Awake collects the active NavigationElements,
 * creates an empty history stack and then opens the start element.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Menu
{
    public class NavigationController : MonoBehaviour
    {
        [SerializeField]
        private NavigationElement startElement;

        private static NavigationElement[] allNavigationElements;
        private static Stack<NavigationElement> elementCallStack;

        private void Awake()
        {
            // FindObjectsOfType returns only active objects, so elements on inactive objects are
            // left out of CloseAllNavigationElements.
            allNavigationElements = FindObjectsOfType<NavigationElement>();
            // Created before startElement.Open, because Open may push onto this stack.
            elementCallStack = new Stack<NavigationElement>();
            startElement.Open();
        }

        public static void CloseAllNavigationElements()
        {
            if (allNavigationElements != null)
            {
                for (var i = 0; i < allNavigationElements.Length; i++)
                {
                    allNavigationElements[i].Close();
                }
            }
        }

        public static void SetActiveNavigationElement(NavigationElement navigationElement)
        {
            elementCallStack.Push(navigationElement);
        }

        public static NavigationElement BackMenuElement()
        {
            // Pops the current element, then the previous one, which the caller reopens so that it
            // is pushed again. A stack [A, B] returns A and is left empty until A.Open pushes A.
            // Stack.Pop throws when the stack is empty, so two entries are needed.
            elementCallStack.Pop();
            var lastOne = elementCallStack.Pop();
            return lastOne;
        }
    }
}
