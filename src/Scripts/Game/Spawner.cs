/*
 * Abstract base holding the shared spawn settings and state for bot spawners: subclasses fill
 * pool, player and spawnedObjects in their own Awake, call NewBotSpawned to raise Spawned, and
 * decide how ReturnInPull gives a bot back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace VallaTra.Game
{
    public abstract class Spawner : MonoBehaviour
    {
        public int maxObjectCount;
        [SerializeField, Range(0.01f, 50f)] public float spawnTime;
        [SerializeField, Range(10f, 300f)] public float spawnMinRadius;
        [SerializeField, Range(10f, 1000f)] public float spawnMaxRadius;
        [SerializeField, Range(10f, 1000f)] public float spawnDestroyRadius;

        public PopupController popup;
        public LayerMask raycastMask;
        /// <summary>
        /// A hit layer must be a member of this mask for a point to be used.
        /// </summary>
        public LayerMask allowToSpawnMask;

        protected ObjectPoolManager pool;
        protected Transform player;
        protected List<Bot> spawnedObjects;

        public event Action<Bot> Spawned;

        public void NewBotSpawned(Bot newObj)
        {
            Spawned?.Invoke(newObj);
        }

        public abstract void ReturnInPull(Bot obj);
    }
}
