/*
 * Quest giver in the world whose trigger offers a quest when the player walks in. The Active
 * property switches the trigger collider, billboard and both glow effects together; Start
 * activates the giver and fetches the quest controller from GameState. The glow particles play
 * only while the giver is seen by a camera and is active, and they stop when it leaves view. On
 * entry, the giver model turns to face the player around the vertical axis only.
 */
using UnityEngine;

using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public class QuestGiver : MonoBehaviour
    {
        public Camera giverCamera;

        [SerializeField]
        private Collider questGiverTrigger;
        [SerializeField]
        private GameObject billBoard;
        [SerializeField]
        private ParticleSystem glowFxParticles;
        [SerializeField]
        private ParticleSystem glowFxParticles2;
        [SerializeField]
        private Transform giverGuyTransform;

        private QuestController questController;

        private const string PLAYER_TAG = "Player";
        private bool active;       

        public bool Active
        {
            get { return active; }
            set 
            { 
                active = value;
                ChangeActiveStatus(active);
            }
        }

        private void ChangeActiveStatus(bool status)
        {
            questGiverTrigger.enabled = status;
            billBoard.SetActive(status);
            glowFxParticles.gameObject.SetActive(status);
            glowFxParticles2.gameObject.SetActive(status);
        }

        private void Start()
        {
            Active = true;
            questController = GameState.instance.questController;
        }

        private void OnBecameVisible()
        {
            if (!glowFxParticles.isPlaying && Active)
            {
                glowFxParticles.Play();
            }
            if (!glowFxParticles2.isPlaying && Active)
            {
                glowFxParticles2.Play();
            }
        }

        private void OnBecameInvisible()
        {
            glowFxParticles.Stop();
            glowFxParticles2.Stop();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Contains matches any tag that includes "Player", not only that exact tag.
            if (other.tag.Contains(PLAYER_TAG))
            {
                questController.PlayerNearQuestGiver(this);
                giverGuyTransform.LookAt(GameState.instance.player.transform);
                // LookAt can tilt the model toward the player's height; keeping only the yaw keeps
                // it upright.
                giverGuyTransform.rotation = Quaternion.Euler(0, giverGuyTransform.rotation.eulerAngles.y, 0);
            }
        }
    }
}
