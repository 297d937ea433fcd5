/*
 * Component exposing one public sprite field for assignment in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Utils {
    public class ChangeImageForAMAZON : MonoBehaviour
    {
        public Sprite amazonVersionSprite;

        void Start()
        {
        }
    }
}
