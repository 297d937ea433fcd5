/*
 * Shows a world-space health bar for the AnimalBotBase on the parent object: each HealthChanged
 * event rescales the pivot's x to the health fraction, and while a renderer on this object is
 * visible the bar turns to face the main camera.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class HealthBar : MonoBehaviour
    {
        [SerializeField] private Transform pivotTransform;

        private AnimalBotBase animal;

        private bool lookOnCamera;
        private Transform mainCameraTr;

        private void Start()
        {
            animal = transform.parent.gameObject.GetComponent<AnimalBotBase>();
            animal.HealthChanged += Animal_HealthChanged;
            mainCameraTr = Camera.main.transform;
        }

        private void Animal_HealthChanged()
        {
            // Clamp01 keeps the bar between empty and full, so a ratio above 1 or below 0 draws as
            // full or empty.
            pivotTransform.localScale = new Vector3(Mathf.Clamp01(animal.CurrHealth / animal.MaxHealth), 1, 1);
        }

        private void OnDestroy()
        {
            animal.HealthChanged -= Animal_HealthChanged;
        }

        private void Update()
        {
            if (lookOnCamera)
            {
                transform.LookAt(mainCameraTr);
            }
        }

        private void OnBecameVisible()
        {
            lookOnCamera = true;
        }

        private void OnBecameInvisible()
        {
            lookOnCamera = false;
        }
    }
}
