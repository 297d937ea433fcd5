/*
 * Makes an object react to a destroyer or a hit with a physics impulse and a random hit sound. On
 * its first hit only, it also awards 5 points and can spawn a pooled effect. A rigidbody is added
 * when needed and later removed by ResetObject.
 */
using VallaTra.Data;
using VallaTra.Sound;
using VallaTra.Utils;
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class Destructible : MonoBehaviour, IDamagable
    {
        [SerializeField] private string fxName;
        static string[] Sounds = { "hit1", "hit2", "hit3", "hit4", };
        private Rigidbody rb;
        private bool destroyed;

        public Transform Position => transform;
        public bool IsDead => true;


        public void Interract(Vector3 destroyerPosition, float force)
        {
            // After ResetObject destroys the cached rigidbody it reads as null, so a later hit
            // fetches or adds a fresh one.
            if (rb == null)
            {
                rb = gameObject.GetComponent<Rigidbody>();
            }
            if (rb == null)
            {
                rb = gameObject.AddComponent<Rigidbody>();
                rb.mass = 50f;
            }
            // Removal is scheduled on the first hit only when an effect is spawned, and on every
            // repeat hit; the effect goes back to the pool at that same moment.
            if (!destroyed)
            {
                destroyed = true;
                GameState.instance.AddScores(5);
                if (fxName != string.Empty)
                {
                    GameObject fx = ObjectPoolManager.Instance.Acquire(fxName, transform.position, Quaternion.identity);
                    StartCoroutine(ResetObject(5f, fx));
                }
            }else
            {
                StartCoroutine(ResetObject(5f));
            }
            SoundController.Instance.Play(Sounds[Random.Range(0, Sounds.Length)], Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
            rb.AddForce((transform.position + Vector3.up * 2f - destroyerPosition).normalized * force, ForceMode.Impulse);
        }

        private IEnumerator ResetObject(float time, GameObject fx = null)
        {
            yield return new WaitForSeconds(time);
            if (fx != null)
            {
                ObjectPoolManager.Instance.Release(fx);
            }
            if (rb != null)
            {
                Destroy(rb);
            }
        }
        public void GetHit(IDamagable damager, float damage)
        {
            // Generic damage reuses the destroyer path with a fixed force of 300, pushing the
            // object away from the damager's position.
            Interract(damager.Position.position, 300f);
        }
    }
}
