/*
 * Once per real-time second, and therefore also while timeScale is 0, places this marker 55 units
 * above target and copies only the target's yaw.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game {

    public class MapObject : MonoBehaviour {

        public Transform target;

        private void Start() {
            StartCoroutine(FollowCr());
        }

        private IEnumerator FollowCr() {
            WaitForSecondsRealtime wfsr = new WaitForSecondsRealtime(1);
            while (true) {
                transform.position = target.position + Vector3.up * 55;
                transform.rotation = Quaternion.Euler(0,target.rotation.eulerAngles.y,0);
                yield return wfsr;
            }
        }
    }
}
