/*
 * Drives one character from the flags and axes written into its IControlable properties, and keeps
 * its health in a sibling CharacterStats. Each Update first refreshes grounded, then picks a
 * single action for the frame: attack, move, idle or jump. Attack and jump each start a coroutine
 * that holds a flag for a fixed cooldown, and while the attack flag is set the rest of Update is
 * skipped. Animation goes through ChracterAnimator.SetState, damage goes out through the
 * CharacterDamager found among the children, and incoming hits only lower stats.Health.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VallaTra.Game {

    public class Character : MonoBehaviour, IControlable, IDamagable {

        [Space]
        [SerializeField] private CharacterDamager damager;
        [SerializeField] private LayerMask groundMask;
        [SerializeField] private Transform[] checkGroundPos;

        private ChracterAnimator animator;
        private Rigidbody rb;
        private CharacterStats stats;
        private bool justJumped;
        private bool justAttacked;

        private const string GET_HIT_SOUND = "get_hit";
        private const string JUMP_SOUND = "jump";

        private readonly string[] ATTACK_SOUNDS = new string[] { "robotAttack" };

        #region IControlable
        public float Horizontal { get; set; }
        public float Vertical { get; set; }
        public bool Fly { get; set; }
        public bool Jump { get; set; }
        public bool Attack { get; set; }
        #endregion

        #region IDamagable
        public Transform Position {
            get {
                return transform;
            }
        }
        public bool IsDead {
            get {
                return stats.Health <= 0;
            }
        }
        #endregion

        public bool IsGrounded {
            get {
                for (int i = 0; i < checkGroundPos.Length; i++) {
                    // Each probe is a 0.15 radius sphere tested against groundMask with triggers
                    // ignored. One hit is enough to count as grounded, and an empty probe array
                    // yields false.
                    if (Physics.CheckSphere(checkGroundPos[i].position, 0.15f, groundMask, QueryTriggerInteraction.Ignore)) {
                        return true;
                    }
                }
                return false;
            }
        }

        private void OnDrawGizmos() {
            // Draws a line from one unit above the pivot down 1.3 units, ending 0.3 below the
            // pivot. It is independent of the sphere probes used by IsGrounded.
            Gizmos.DrawLine(transform.position + transform.up, transform.position + transform.up - transform.up * 1.3f);
        }

        #region IDamagable members
        public void GetHit(IDamagable damager, float damage) {
            // Health is only clamped at the top by the CharacterStats setter, so it can go below
            // zero. IsDead treats any value at or below zero as dead.
            stats.Health -= damage;
            VallaTra.Sound.SoundController.Instance.Play(GET_HIT_SOUND, UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
        }
        #endregion

        internal void AddHealth(float health) {
            stats.Health += health;
        }

        private void Awake() {
            rb = GetComponent<Rigidbody>();
            stats = GetComponent<CharacterStats>();
            animator = GetComponent<ChracterAnimator>();
            // Replaces whatever was assigned to damager in the inspector. GetComponentInChildren
            // also searches this object itself.
            damager = GetComponentInChildren<CharacterDamager>();
        }

        public void Update() {
            // Refreshed before the cooldown return so grounded stays current during the 0.5 s
            // attack lock.
            grounded = IsGrounded;
            if (justAttacked) { return; }
            if (Attack && grounded) {
                // Clearing the flags here stops a flag that was left set from firing again once
                // the cooldown ends.
                Attack = false;
                justAttacked = true;
                StartCoroutine(JustAttackedCooldown());

                animator.SetState(ChracterAnimator.State.Attack);
                damager.Attack(this, stats.Damage);

                VallaTra.Sound.SoundController.Instance.Play(ATTACK_SOUNDS[UnityEngine.Random.Range(0, ATTACK_SOUNDS.Length)], UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
            } else {
                // 0.2 is the axis dead zone. Moving needs ground, no pending Attack or Jump, and
                // no jump cooldown. If Jump is set, both this branch and the idle branch fail and
                // control falls to the jump branch.
                if ((Mathf.Abs(Vertical) > 0.2f || Mathf.Abs(Horizontal) > 0.2f) && grounded && !Attack && !Jump && !justJumped) {
                    Move(Vertical, Horizontal);
                    animator.SetState(ChracterAnimator.State.Move);
                } else if (Mathf.Abs(Vertical) <= 0.2f && Mathf.Abs(Horizontal) <= 0.2f && grounded && !Attack && !Jump && !justJumped) {
                    animator.SetState(ChracterAnimator.State.Idle);
                } else if (Jump && grounded && !justJumped) {
                    Jump = false;
                    justJumped = true;
                    StartCoroutine(JustJumpedCooldown());
                    // The direction is forward plus twice up, normalized. With forward (0,0,1) and
                    // up (0,1,0) it becomes (0,2,1)/√5 ≈ (0,0.894,0.447), then it is scaled by
                    // JumpForce and applied as a single impulse.
                    rb.AddForce((transform.forward + transform.up * 2).normalized * stats.JumpForce, ForceMode.Impulse);
                    animator.SetState(ChracterAnimator.State.InAir);
                    VallaTra.Sound.SoundController.Instance.Play(JUMP_SOUND, UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
                }
            }
        }

        private IEnumerator JustJumpedCooldown() {
            // WaitForSeconds runs on scaled time, so the cooldown does not count down while
            // timeScale is 0.
            yield return new WaitForSeconds(0.8f);
            justJumped = false;
        }

        private IEnumerator JustAttackedCooldown() {
            yield return new WaitForSeconds(0.5f);
            justAttacked = false;
        }

        /// <summary>
        /// Public field written every Update from IsGrounded, so it shows last frame's probe
        /// result.
        /// </summary>
        public bool grounded;

        private void Move(float vertical, float horizontal) {
            // The Vector3 is widened to a Vector4 with w = 0, so the matrix adds no translation
            // but does apply the transform's rotation and scale. The result replaces the whole
            // velocity, including its vertical part.
            rb.velocity = transform.localToWorldMatrix * new Vector3(0, 0, vertical * stats.Speed);
            if (Mathf.Abs(horizontal) > 0.25f) {
                // Turns at 90 degrees per second scaled by the axis, only past a 0.25 threshold.
                // For example, horizontal 0.5 at 60 fps turns 0.75 degrees per frame.
                rb.MoveRotation(transform.rotation * Quaternion.AngleAxis(90 * Time.deltaTime * horizontal, transform.up));
            }

        }
    }
}
