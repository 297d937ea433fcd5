/*
 * Keeps up to maxCount pooled objects scattered around the player. Start launches two endless
 * coroutines that each tick every spawnTime seconds: one spawns a random key from bots at a point
 * found by ray-casting down onto mask, and the other returns objects that have drifted past
 * spawnDestroyRadius to ObjectPoolManager. Each spawned object's InterractibleItem gets a
 * back-reference so it can hand itself back through ReturnInPull. ObjectSpawned reports each new
 * object to subscribers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace VallaTra.Game {

    public class ItemController : MonoBehaviour {
        public string[] bots;
        [SerializeField] private int maxCount;
        [Range(0.01f, 50)] public float spawnTime;
        [Range(10, 300)] public float spawnMinRadius;
        [Range(10, 1000)] public float spawnMaxRadius;
        [Range(10, 1000)] public float spawnDestroyRadius;
        [SerializeField] private LayerMask mask;
        public Action<GameObject> ObjectSpawned;

        Transform playerTr;
        public Character player;
        public PopupController popup;

        List<GameObject> spawnedObjects;

        private float heightOfSpawnRaycast;
        private float spawnDestroyRadiusSquare;

        public void Start() {
            spawnedObjects = new List<GameObject>();
            playerTr = player.transform;
            // The ray origin height is fixed once, 1000 above the player's starting height. Later
            // changes to the player's height do not move it.
            heightOfSpawnRaycast = playerTr.position.y + 1000f;
            // The radius is squared so the distance check can use SqrMagnitude without a square
            // root. For example, a radius of 100 becomes 10000.
            spawnDestroyRadiusSquare = spawnDestroyRadius * spawnDestroyRadius;

            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }

        /// <summary>
        /// The object is released to the pool whether or not it is tracked. Only tracked objects
        /// are also removed from the list.
        /// </summary>
        public void ReturnInPull(GameObject objToDelete) {
            if (spawnedObjects.Contains(objToDelete)) {
                spawnedObjects.Remove(objToDelete);
                ObjectPoolManager.Instance.Release(objToDelete.gameObject);
            } else {
                ObjectPoolManager.Instance.Release(objToDelete.gameObject);
            }
        }

        private IEnumerator ReturnInPullIfFarFromPlayer() {
            // spawnTime is read once when the coroutine starts, so later inspector edits have no
            // effect.
            WaitForSeconds waitForTime = new WaitForSeconds(spawnTime);
            GameObject objToDelete = null;
            while (true) {
                yield return waitForTime;
                // Only the first far object is released per tick. Five far objects take five ticks
                // to clear.
                for (int i = 0; i < spawnedObjects.Count; i++) {
                    if (Vector3.SqrMagnitude(spawnedObjects[i].transform.position - playerTr.position) > spawnDestroyRadiusSquare) {
                        objToDelete = spawnedObjects[i];
                        break;
                    }
                }
                if (objToDelete != null) {
                    spawnedObjects.Remove(objToDelete);
                    ObjectPoolManager.Instance.Release(objToDelete.gameObject);
                    objToDelete = null;
                }
            }
        }

        private IEnumerator SpawnOneByOne() {
            WaitForSeconds waitForTime = new WaitForSeconds(spawnTime);
            while (true) {
                yield return waitForTime;
                // The integer Random.Range excludes its maximum, so any index from 0 to
                // bots.Length - 1 can be chosen.
                string randomKey = bots[UnityEngine.Random.Range(0, bots.Length)];
                // The key is drawn before the cap is checked, and ticks at the cap spawn nothing.
                if (spawnedObjects.Count < maxCount) { Spawn(randomKey); }
            }
        }

        private void Spawn(string key) {
            Vector3? point = FindPositionForSpawn();
            if (point == null) { return; }
            GameObject go = ObjectPoolManager.Instance.Acquire(key, point.Value, Quaternion.identity);
            // Pooled prefabs must carry an InterractibleItem component.
            go.GetComponent<InterractibleItem>().itemController = this;
            // This check keeps the list free of duplicates if the pool hands back an object that
            // is already tracked.
            if (!spawnedObjects.Contains(go)) {
                spawnedObjects.Add(go);
            }
            if (ObjectSpawned != null) { ObjectSpawned(go); }
        }

        private Vector3? FindPositionForSpawn() {
            int maxIteration = 50;
            for (int counter = 0; counter < maxIteration; counter++) {
                // The point is sampled uniformly in a disc of radius spawnMaxRadius and rejected
                // if it lies closer than spawnMinRadius horizontally. With min 10 and max 100,
                // about 1% of samples are rejected, since (10/100)² = 0.01. Up to 50 attempts are
                // made.
                Vector2 point = UnityEngine.Random.insideUnitCircle * spawnMaxRadius;

                Vector3 newMinPoint = new Vector3(point.x, heightOfSpawnRaycast, point.y) + playerTr.position;
                if (Vector3.Distance(new Vector3(newMinPoint.x, 0, newMinPoint.z), new Vector3(playerTr.transform.position.x, 0, playerTr.transform.position.z)) < spawnMinRadius) { continue; }

                RaycastHit hit = new RaycastHit();
                // 1500 is a maxDistance
                Physics.Raycast(new Ray(newMinPoint, -Vector3.up), out hit, 1500, mask);
                if (hit.collider != null) {
                    return hit.point;
                }
            }
            // When all 50 attempts miss, Spawn skips this tick.
            return null;
        }

        private void OnDrawGizmosSelected() {
            // playerTr is only set in Start, so nothing is drawn outside play mode.
            if (playerTr == null) { return; }
            Gizmos.color = new Color(1, 0, 0, 0.3f);
            Gizmos.DrawSphere(playerTr.transform.position, spawnMaxRadius);
            Gizmos.DrawSphere(playerTr.transform.position, spawnMinRadius);
            Gizmos.DrawSphere(playerTr.transform.position, spawnDestroyRadius);
        }
    }
}
