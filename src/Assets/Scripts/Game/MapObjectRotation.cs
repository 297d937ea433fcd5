/*
 * Turns a map icon to pitch -90 with the player's yaw plus 180. It does this twice per second,
 * only while some camera renders it and the game is unpaused. LookOn sets a fixed orientation
 * directly, which MapController uses when the map opens.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game {

    public class MapObjectRotation : MonoBehaviour {
        Transform player;
        Coroutine followCr;

        private void Start() {
            player = GameState.instance.player.transform;
        }

        private void OnBecameVisible() {
            // Each time the icon becomes visible a new coroutine starts, and followCr keeps only
            // the latest one.
            followCr = StartCoroutine(FollowCr());
        }

        private void OnBecameInvisible() {
            if (followCr != null) {
                StopCoroutine(followCr);
            }
        }

        private IEnumerator FollowCr() {
            WaitForSeconds wfsr = new WaitForSeconds(0.5f);
            yield return null;
            while (true) {
                // While paused, the update is skipped so the orientation set by LookOn stays. The
                // scaled WaitForSeconds would also stall at timeScale 0.
                if (Time.timeScale > 0) {
                    transform.rotation = Quaternion.Euler(-90, player.transform.rotation.eulerAngles.y + 180, 0);
                }
                yield return wfsr;
            }
        }

        public void LookOn(Quaternion target) {
            transform.rotation = target;
        }
        private void OnDisable() {
            StopAllCoroutines();
        }
    }
}
