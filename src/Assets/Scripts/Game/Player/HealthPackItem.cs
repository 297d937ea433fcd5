/*
 * Collecting a health pack shows a green "+10" popup, adds 10 health through GameState and plays
 * the coin sound.
 */
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Game
{
    public class HealthPackItem : InterractibleItem
    {
        private const string HEALTH_STR = "+10";

        protected override void Interract()
        {
            itemController.popup.Show(transform.position, HEALTH_STR, Color.green, 2f, 0);
            GameState.instance.AddHealth(10);

            SoundController.Instance.Play("coin", Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }
    }
}
