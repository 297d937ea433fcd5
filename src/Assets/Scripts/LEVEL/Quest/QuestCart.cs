/*
 * On enable, snaps the cart onto the player and joins it to the player's Rigidbody at a fixed
 * connected anchor. The player is held kinematic while it is moved and attached, and becomes
 * dynamic again one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VallaTra.Game;

namespace VallaTra.Data.Levels
{
    public class QuestCart : MonoBehaviour
    {
        [SerializeField]
        private Joint joint;

        private void OnEnable()
        {
            Rigidbody playerRb = GameState.instance.player.gameObject.GetComponent<Rigidbody>();
            playerRb.isKinematic = true;

            // Auto-configure is turned off so that the hand-set connectedAnchor below is used
            // instead of one computed from the current positions.
            joint.autoConfigureConnectedAnchor = false;
            transform.position = playerRb.transform.position;
            transform.rotation = playerRb.transform.rotation;
            joint.connectedAnchor = new Vector3(0, 0.5f, -0.13f);
            joint.connectedBody = playerRb;
            StartCoroutine(MakePlayerNonKinematic(playerRb));
        }

        private IEnumerator MakePlayerNonKinematic(Rigidbody playerRb)
        {
            // Waits a single frame, so the joint is already attached before the player body is
            // simulated again.
            yield return null;
            playerRb.isKinematic = false;
        }
    }
}
