/*
 * Knocks away objects whose tag contains "Destructible" when they enter this trigger. When the
 * object has a Destructible component, that component handles the hit; otherwise a built-in push
 * applies score, sound and temporary physics.
 */
using VallaTra.Data;
using VallaTra.Sound;
using UnityEngine;

namespace VallaTra.Game
{
    public class Destroyer : MonoBehaviour
    {
        [SerializeField] float explosionForce;
        const string interractionTag = "Destructible";
        static string[] Sounds = { "hit1", "hit2", "hit3", "hit4", };

        void OnTriggerEnter(Collider other)
        {
            // Contains is a substring test, so any tag that includes the word matches.
            if (other.tag.Contains(interractionTag))
            {
                Destructible destructible = other.gameObject.GetComponent<Destructible>();
                if (destructible != null)
                {
                    destructible.Interract(transform.position, explosionForce);
                    return;
                }
                DefaultInterraction(other);
            }
        }

        void DefaultInterraction(Collider other)
        {
            GameState.instance.AddScores(3);
            Rigidbody rb = other.gameObject.GetComponent<Rigidbody>();
            if (rb == null)
            {
                // Objects without physics get a temporary 50-mass rigidbody, which
                // DestroyRigidbody removes three seconds later.
                rb = other.gameObject.AddComponent<Rigidbody>();
                rb.mass = 50f;
            }
            // The impulse points from this object toward a spot 2 units above the target, so hits
            // lift things upward as well as away.
            rb.AddForce((other.transform.position + Vector3.up * 2f - transform.position).normalized * explosionForce, ForceMode.Impulse);
            SoundController.Instance.Play(Sounds[Random.Range(0, Sounds.Length)], Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
            StartCoroutine(DestroyRigidbody(3f, rb));
        }

        private System.Collections.IEnumerator DestroyRigidbody(float delay, Rigidbody rb)
        {
            yield return new WaitForSeconds(delay);
            // The rigidbody may already be gone, and Unity reports a destroyed component as null.
            if (rb != null)
            {
                Destroy(rb);
            }
        }
    }
}
