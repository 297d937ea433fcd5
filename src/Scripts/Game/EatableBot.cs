/*
 * Reports a dead animal to the food controller as food while the player stands in its trigger.
 * FoodFound fires once both dead and playerInTrigger hold, whichever becomes true last, and
 * FoodLost fires when the player leaves or the object is disabled; Eaten forwards to whichever
 * animal bot reference is set.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class EatableBot : MonoBehaviour
    {
        private const string TAG = "Player";

        public AnimalBot anBot;
        public AnimalBotCoward cowBot;
        public AnimalBotPeasful peBot;

        private bool dead = false;
        private bool playerInTrigger = false;

        /// <summary>
        /// Resets both flags so a re-enabled object starts alive with no player inside.
        /// </summary>
        private void OnEnable()
        {
            dead = false;
            playerInTrigger = false;
        }
        private void OnDisable()
        {
            GameState.instance.foodController.FoodLost(this);
            playerInTrigger = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Contains matches any tag that includes the text Player, not only the exact tag.
            if (other.tag.Contains(TAG))
            {
                playerInTrigger = true;
                if (dead)
                {
                    GameState.instance.foodController.FoodFound(this);
                }
            }
        }
        private void OnTriggerExit(Collider other)
        {
            if (other.tag.Contains(TAG))
            {
                playerInTrigger = false;
                if (dead)
                {
                    GameState.instance.foodController.FoodLost(this);
                }
            }
        }
        public void Eaten()
        {
            // Only the first non-null of anBot, cowBot and peBot is called, in that order.
            if (anBot != null)
            {
                anBot.Eaten();
            }
            else if (cowBot != null)
            {
                cowBot.Eaten();
            }
            else if (peBot != null)
            {
                peBot.Eaten();
            }
        }

        public void Dead()
        {
            dead = true;
            if (playerInTrigger)
            {
                GameState.instance.foodController.FoodFound(this);
            }
        }
    }
}
