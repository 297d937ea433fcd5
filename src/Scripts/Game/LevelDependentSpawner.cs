/*
 * Keeps at most one pooled consort bot near the player, and only while skill data reports
 * HasNoCosort; otherwise nothing new spawns. Two coroutines started in Awake tick every spawnTime
 * seconds, one adding a bot when under maxObjectCount, the other releasing the first bot beyond
 * spawnDestroyRadius. Start subscribes ChangeBots to the skill characters list so botNames and
 * maxObjectCount follow its changes. The public Spawn and SpawnBaby place a named bot at a given
 * point without the ray search.
 */
using VallaTra.Data;
using VallaTra.Skills;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{
    public class LevelDependentSpawner : Spawner
    {
        [SerializeField] private string consortName;
        /// <summary>
        /// Not serialized: filled only by ChangeBots, so it holds either the single consort name or
        /// nothing.
        /// </summary>
        protected string[] botNames;

        private SkillData skillData;

        private float spawnDestroyRadiusSquare;

        private void Awake()
        {
            pool = ObjectPoolManager.Instance;
            player = GameObject.FindGameObjectWithTag("Player").transform;
            spawnDestroyRadiusSquare = spawnDestroyRadius * spawnDestroyRadius;
            spawnedObjects = new List<Bot>();
            // Both coroutines wait spawnTime before their first check, by which point Start has
            // run ChangeBots and botNames is set.
            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }

        private void Start()
        {
            skillData = GameData.Instance.skillData;
            skillData.characters.Added += ChangeBots;
            skillData.characters.Removed += ChangeBots;
            ChangeBots();
        }

        private void OnDisable()
        {
            skillData.characters.Added -= ChangeBots;
            skillData.characters.Removed -= ChangeBots;
        }

        private void ChangeBots()
        {
            if (skillData.HasNoCosort)
            {
                // Pairing the name array with maxObjectCount keeps SpawnOneByOne from indexing an
                // empty array, since with a max of 0 its count test never passes. Bots already out
                // are not released when the max drops; they leave only through the distance check
                // or ReturnInPull.
                botNames = new string[1] { consortName };
                maxObjectCount = 1;
            }
            else
            {
                botNames = new string[0];
                maxObjectCount = 0;
            }
        }

        private IEnumerator ReturnInPullIfFarFromPlayer()
        {
            WaitForSeconds waitForTime = new WaitForSeconds(spawnTime);
            Bot objToDelete = null;
            while (true)
            {
                yield return waitForTime;

                for (int i = 0; i < spawnedObjects.Count; i++)
                    if (Vector3.SqrMagnitude(spawnedObjects[i].transform.position - player.position) >
                        spawnDestroyRadiusSquare)
                    {
                        objToDelete = spawnedObjects[i];
                        break;
                    }

                if (objToDelete != null)
                {
                    ReturnInPull(objToDelete);
                    objToDelete = null;
                }
            }
        }

        /// <summary>
        /// Stops tracking the bot without releasing it to the pool, which frees a slot under
        /// maxObjectCount.
        /// </summary>
        public void RemoveFromSpawner(Bot obj)
        {
            if (spawnedObjects.Contains(obj))
                spawnedObjects.Remove(obj);
        }
        public override void ReturnInPull(Bot obj)
        {
            if (spawnedObjects.Contains(obj))
                spawnedObjects.Remove(obj);
            // Release runs even for an untracked bot, such as one made by SpawnBaby.
            ObjectPoolManager.Instance.Release(obj.gameObject);
        }

        private IEnumerator SpawnOneByOne()
        {
            WaitForSeconds waitForTime = new WaitForSeconds(spawnTime);
            while (true)
            {
                yield return waitForTime;

                if (maxObjectCount > spawnedObjects.Count)
                {
                    var botName = botNames[Random.Range(0, botNames.Length)];
                    Spawn(botName);
                }
            }
        }

        /// <summary>
        /// Unlike the private Spawn, this skips the ray search and does not raise Spawned, but
        /// still tracks the bot, so it counts toward maxObjectCount and the despawn check.
        /// </summary>
        public GameObject Spawn(Vector3 position, string name)
        {
            GameObject Obj = ObjectPoolManager.Instance.Acquire(name, position, Quaternion.identity);
            var bot = Obj.GetComponent<Bot>();
            spawnedObjects.Add(bot);

            if (bot.GetComponent<UnityEngine.AI.NavMeshAgent>() != null)
                bot.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(position);

            bot.spawner = this;
            return Obj;
        }

        /// <summary>
        /// The bot is not added to spawnedObjects, so it takes no slot under maxObjectCount and is
        /// never released by the distance check, though its spawner reference still points here.
        /// </summary>
        public GameObject SpawnBaby(Vector3 position, string name)
        {
            GameObject Obj = ObjectPoolManager.Instance.Acquire(name, position, Quaternion.identity);
            var bot = Obj.GetComponent<Bot>();
            if (bot.GetComponent<UnityEngine.AI.NavMeshAgent>() != null)
                bot.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(position);

            bot.spawner = this;
            return Obj;
        }

        private void Spawn(string movingObjName)
        {
            Vector3? pos = FindPositionForSpawn(movingObjName);
            if (pos == null)
                return;

            Bot Obj = ObjectPoolManager.Instance.Acquire(movingObjName, (Vector3)pos, Quaternion.identity)
                .GetComponent<Bot>();
            spawnedObjects.Add(Obj);
            NewBotSpawned(Obj);
            Obj.transform.position = (Vector3)pos;
            if (Obj.GetComponent<UnityEngine.AI.NavMeshAgent>() != null)
                Obj.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp((Vector3)pos);

            Obj.spawner = this;
        }
        private Vector3? FindPositionForSpawn(string botName)
        {
            int maxFails = 50;
            var offset = 500;
            // Up to 50 random points are tried; each lies within spawnMaxRadius of the player
            // horizontally and is skipped if closer than spawnMinRadius, then a ray cast down from
            // 500 units above, over 1500 units, picks the ground point.
            for (int i = 0; i < maxFails; i++)
            {
                var rndCircle = Random.insideUnitCircle * spawnMaxRadius;
                var raycastPos = new Vector3(rndCircle.x, offset, rndCircle.y) + player.position;

                var distance = Vector3.Distance(new Vector3(raycastPos.x, 0, raycastPos.z),
                    new Vector3(player.transform.position.x, 0, player.transform.position.z));

                if (distance < spawnMinRadius)
                    continue;

                RaycastHit hit = new RaycastHit();
                Physics.Raycast(new Ray(raycastPos, -Vector3.up), out hit, offset + 1000, raycastMask);

                // hit stays default when the ray misses, so its collider is null and the attempt
                // is skipped.
                if (hit.collider != null)
                    if (allowToSpawnMask == (allowToSpawnMask | (1 << hit.collider.gameObject.layer)))
                        return hit.point;
            }

            return null;
        }

        //DEBUG
        private void OnDrawGizmosSelected()
        {
            if (player == null) return;
            Gizmos.color = new Color(1f, 0f, 0f, 0.3f);
            Gizmos.DrawSphere(player.transform.position, spawnMaxRadius);
            Gizmos.DrawSphere(player.transform.position, spawnMinRadius);
            Gizmos.DrawSphere(player.transform.position, spawnDestroyRadius);
        }
    }
}
