/*
 * Keeps a list of IDamagable objects currently inside this object's trigger and, on Attack,
 * damages the first one that is still alive, multiplying the damage by weaponMultiplierDamage
 * (1–2). The owning character is left out by comparing positions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game {
    public class CharacterDamager : MonoBehaviour {
        [SerializeField] private Transform character;
        private List<IDamagable> damagables;
        private IDamagable enterDamagableCache;
        private IDamagable exitDamagableCache;
        [Range(1, 2)]
        [SerializeField] private float weaponMultiplierDamage;

        private void Start() {
            damagables = new List<IDamagable>();
        }

        private void OnTriggerEnter(Collider other) {
            enterDamagableCache = other.GetComponent<IDamagable>();
            // The owner is excluded when its position matches character.position. Unity's Vector3
            // == is an approximate comparison.
            if (enterDamagableCache != null && enterDamagableCache.Position.position != character.position) {
                damagables.Add(enterDamagableCache);
            }
        }

        private void OnTriggerExit(Collider other) {
            exitDamagableCache = other.GetComponent<IDamagable>();
            if (exitDamagableCache != null && damagables.Contains(exitDamagableCache)) {
                damagables.Remove(exitDamagableCache);
            }
        }

        public void Attack(IDamagable damager, float damage) {
            if (damagables.Count > 0) {
                for (int i = 0; i < damagables.Count; i++) {
                    if (!damagables[i].IsDead) {
                        // The return means each Attack hits at most one target.
                        damagables[i].GetHit(damager, damage * weaponMultiplierDamage);
                        return;
                    }
                }
                // Reached only when every tracked target is already dead. It purges them so later
                // attacks skip over fewer entries.
                damagables.RemoveAll((i) => i.IsDead);
            }
        }
    }
}
