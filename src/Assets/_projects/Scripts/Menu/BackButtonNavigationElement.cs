/*
 * Navigation element whose back button, set up on each Open, reopens the previous entry on
 * NavigationController's history stack.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu
{
    public class BackButtonNavigationElement : NavigationElement
    {
        [SerializeField]
        private Button backButton;
        public override void Open()
        {
            base.Open();
            // Cleared so that reopening does not add duplicate back handlers.
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(() =>
            {
                var window = NavigationController.BackMenuElement();
                window.Open();
            });
        }
    }
}
