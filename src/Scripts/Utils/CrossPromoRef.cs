/*
 * Makes the button open the Google Play store page for the configured package id when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Utils {
    public class CrossPromoRef : MonoBehaviour {
        public string playMarketBundle;
        public Button button;

        private void Start() {
            button.onClick.AddListener(() => {
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + playMarketBundle);
            });
        }
    }
}
