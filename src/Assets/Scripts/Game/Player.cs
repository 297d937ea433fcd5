/*
 * Exposes a MalbersAnimations Animal as an IDamagable, keeping health in Animal.life and taking
 * its damage value from attackStrength. Health and Energy are properties whose setters clamp the
 * value and then raise a change event. Energy drains one unit per second while speedUpActivated is
 * set and refills at the same rate once three seconds have passed without draining. Two public
 * methods play the jump and attack sounds, each with two random values between 0.8 and 1.2.
 */
using MalbersAnimations;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace VallaTra.Game {
    public class Player : MonoBehaviour, IDamagable {

        [SerializeField] private Animator animator;

        private const string ANIM_ROOT_MOTION = "RootMotion";

        public float Damage {
            get {
                return playerAnimal.attackStrength;
            }
        }
        public float Energy {
            get {
                return energy;
            }
            set {

                energy = value;
                // Clamped to the range 0 to maxEnergy. With maxEnergy 10, setting 12 stores 10 and
                // setting -1 stores 0.
                if (value > maxEnergy) {
                    energy = maxEnergy;
                } else if (value < 0) {
                    energy = 0;
                }
                if (EnergyChanged != null) {
                    EnergyChanged();
                }
            }
        }
        public event Action EnergyChanged;
        public float MaxEnergy {
            get {
                return maxEnergy;
            }
            set {
                maxEnergy = value;
            }
        }
        public float Health {
            get {
                return playerAnimal.life;
            }
            set {

                playerAnimal.life = value;
                // Only the upper bound is enforced, so health can drop below zero and IsDead reads
                // that as dead.
                if (value > maxHealth) {
                    playerAnimal.life = maxHealth;
                }
                if (HealthChanged != null) {
                    HealthChanged();
                }
            }
        }
        public float MaxHealth {
            get {
                return maxHealth;
            }
            set {
                // Setting the maximum also refills life to it, and no HealthChanged event is
                // raised.
                playerAnimal.life = value;
                maxHealth = value;
            }
        }
        public bool IsDead {
            get {
                return Health <= 0;
            }
        }
        public event Action HealthChanged;

        private const string GET_HIT_SND = "getHit";
        private const string JUMP_SND = "jump2";
        private readonly string[] ATTACK_SNDS = new string[] { "attack", "attack2" };
        private const string ATTACK_SND1 = "attack";
        private const string ATTACK_SND2 = "attack2";

        private float energy;
        private float maxEnergy;
        private float maxHealth;
        private Animal playerAnimal;

        public Transform Position {
            get {
                return transform;
            }
        }

        public void GetHit(IDamagable damager, float damage) {
            Health -= damage;
            VallaTra.Sound.SoundController.Instance.Play(GET_HIT_SND, UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));

        }

        internal bool speedUpActivated = false;
        private float lastTimeEnergyUsing;

        private void Awake() {
            playerAnimal = GetComponent<Animal>();
            // playerAnimal has to be fetched first because Health reads it. Whatever life the
            // Animal starts with becomes the maximum.
            MaxHealth = Health;
        }

        private void OnDisable() {
            StopAllCoroutines();
        }

        public void PlayJumpSound() {
            VallaTra.Sound.SoundController.Instance.Play(JUMP_SND, Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }

        public void OnAttackSnd() {
            Sound.SoundController.Instance.Play(ATTACK_SNDS[Random.Range(0, ATTACK_SNDS.Length)], Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }

        private void Update() {
            // Counts the seconds since energy was last drained. Draining resets it to zero.
            lastTimeEnergyUsing += Time.deltaTime;
            if (speedUpActivated) {
                Energy -= Time.deltaTime;
                lastTimeEnergyUsing = 0;
            } else if (!speedUpActivated && lastTimeEnergyUsing > 3) {
                Energy += Time.deltaTime;
            }
        }
    }
}
