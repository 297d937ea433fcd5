/*
 * Maps each State value onto a fixed set of Animator parameters, using hashes computed once per
 * instance. Each state clears the other states' bools, so at most one of Attacking, Running and
 * Jumping is left true. The Jump, Run and Attack triggers fire only when their bool was false
 * before the call. Because of that, calling SetState with the same state every frame, as Character
 * does for Move and Idle, does not restart the clip. Move reads the axes directly from the
 * IControlable on the same object.
 */
using UnityEngine;

namespace VallaTra.Game {
    public class ChracterAnimator : MonoBehaviour {

        public enum State {
            Idle,
            Move,
            Attack,
            Death,
            Hit,
            InAir
        }


        private IControlable controlable;
        private Animator animator;

        /// <summary>
        /// The string names must match parameter names in the Animator controller. Hashing them up
        /// front avoids a string lookup on every call.
        /// </summary>
        private readonly int rndIntHash = Animator.StringToHash("Rnd");
        private readonly int speedFloatHash = Animator.StringToHash("Speed");
        private readonly int turnFloatHash = Animator.StringToHash("Turn");
        private readonly int deadBoolHash = Animator.StringToHash("Dead");
        private readonly int attackingBoolHash = Animator.StringToHash("Attacking");
        private readonly int runningBoolHash = Animator.StringToHash("Running");
        private readonly int jumpingBoolHash = Animator.StringToHash("Jumping");

        /// <summary>
        /// This hash is passed to SetBool both in Start and in the Death state.
        /// </summary>
        private readonly int deathTriggerHash = Animator.StringToHash("Death");
        private readonly int attackTriggerHash = Animator.StringToHash("Attack");
        private readonly int getHitTriggerHash = Animator.StringToHash("GetHit");
        private readonly int runTriggerHash = Animator.StringToHash("Run");
        private readonly int jumpTriggerHash = Animator.StringToHash("Jump");
 
        private void Start() {
            controlable = GetComponent<IControlable>();
            animator = GetComponent<Animator>();
            // Resets the Death flag so a reused object starts out alive in the Animator.
            animator.SetBool(deathTriggerHash, false);
        }

        public void SetState(State state) {
            switch (state) {
                case State.Idle:
                    // The integer Random.Range excludes its maximum, so Rnd takes a value from 0
                    // to 4 here.
                    animator.SetInteger(rndIntHash, Random.Range(0, 5));
                    animator.SetFloat(speedFloatHash, 0f);
                    animator.SetFloat(turnFloatHash, 0f);
                    animator.SetBool(attackingBoolHash, false);
                    animator.SetBool(runningBoolHash, false);
                    animator.SetBool(jumpingBoolHash, false);
                    break;
                case State.InAir:
                    animator.SetInteger(rndIntHash, Random.Range(0, 5));
                    animator.SetFloat(speedFloatHash, 0f);
                    animator.SetFloat(turnFloatHash, 0f);
                    animator.SetBool(attackingBoolHash, false);
                    animator.SetBool(runningBoolHash, false);
                    // The Jump trigger fires only on the transition into the air state, before the
                    // Jumping bool is set.
                    if (animator.GetBool(jumpingBoolHash) == false) {
                        animator.SetTrigger(jumpTriggerHash);
                    }
                    animator.SetBool(jumpingBoolHash, true);
                    break;
                case State.Move:
                    // The raw axis values go straight in, so Speed and Turn range from -1 to 1 as
                    // the input does.
                    animator.SetFloat(speedFloatHash, controlable.Vertical);
                    animator.SetFloat(turnFloatHash, controlable.Horizontal);
                    animator.SetBool(attackingBoolHash, false);
                    if (animator.GetBool(runningBoolHash) == false) {
                        animator.SetTrigger(runTriggerHash);
                    }
                    animator.SetBool(runningBoolHash, true);
                    animator.SetBool(jumpingBoolHash, false);
                    break;
                case State.Attack:
                    // Attack uses a narrower random range, 0 to 2, for Rnd.
                    animator.SetInteger(rndIntHash, Random.Range(0, 3));
                    animator.SetFloat(speedFloatHash, 0f);
                    animator.SetFloat(turnFloatHash, 0f);
                    animator.SetBool(runningBoolHash, false);
                    animator.SetBool(jumpingBoolHash, false);
                    if (animator.GetBool(attackingBoolHash) == false) {
                        animator.SetTrigger(attackTriggerHash);
                    }
                    animator.SetBool(attackingBoolHash, true);
                    break;
                case State.Death:
                    // Death leaves Speed and Turn at whatever values they last had.
                    animator.SetBool(deathTriggerHash, true);
                    animator.SetBool(runningBoolHash, false);
                    animator.SetBool(jumpingBoolHash, false);
                    animator.SetBool(attackingBoolHash, false);

                    break;
                case State.Hit:
                    animator.SetFloat(speedFloatHash, 0f);
                    animator.SetFloat(turnFloatHash, 0f);
                    animator.SetBool(attackingBoolHash, false);
                    animator.SetBool(runningBoolHash, false);
                    // Unlike the other states, Hit fires its trigger on every call.
                    animator.SetTrigger(getHitTriggerHash);
                    animator.SetBool(jumpingBoolHash, false);
                    break;
                default:
                    break;
            }

        }

    }
}
