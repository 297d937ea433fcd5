/*
 * Drives the consort companion: it follows the player, attacks whatever the player's two attack
 * triggers report through EnemyAttacked, and stops once its health runs out. SetState switches
 * between Follow, Attack and Dead and acts only on a real change of state. Attack runs the
 * GetCloserAndAttack coroutine, which returns to Follow when its target is gone or dead. A
 * separate coroutine warps the consort back to the player when it falls far behind.
 */
using VallaTra.Game;
using VallaTra.Skills;
using MalbersAnimations;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

namespace VallaTra.Family
{
    public class ConsortFamily : MonoBehaviour, IDamagable
    {
        public float maxHealth = 10f;
        public float health = 10f;
        public float damage = 1f;
        [SerializeField]
        private float attackRangeDist = 4f;

        private AnimalAIControl animalAI;
        private Transform playerTransform;
        private NavMeshAgent agent;
        private Animal animal;
        private AttackTrigger playerAttackTrigger1;
        private AttackTrigger playerAttackTrigger2;
        private State currentState;
        private IDamagable enemy;
        private Coroutine attackEnemyCoroutine;
        /// <summary>
        /// Square of attackRangeDist, set in Start, so range checks can skip a square root.
        /// </summary>
        private float attackRangeSqrDist;

        public Transform Position => transform;
        public bool IsDead => health <= 0;

        public enum State { Follow, Attack, Dead, No }

        private void Start()
        {
            health = maxHealth;
            animalAI = GetComponent<AnimalAIControl>();
            animal = GetComponent<Animal>();
            agent = GetComponent<NavMeshAgent>();
            attackRangeSqrDist = attackRangeDist * attackRangeDist;
            playerTransform = GameState.instance.player.transform;
            playerAttackTrigger1 = GameState.instance.playerAttackTrigger1;
            playerAttackTrigger2 = GameState.instance.playerAttackTrigger2;
            // State starts as No so that the following SetState(Follow) passes its change-of-state
            // guard.
            currentState = State.No;

            SetState(State.Follow);

            playerAttackTrigger1.EnemyAttacked += FindEnemy;
            playerAttackTrigger2.EnemyAttacked += FindEnemy;

            StartCoroutine(GoToPlayer());
        }

        IEnumerator GoToPlayer()
        {
            WaitForSeconds wfs = new WaitForSeconds(10f);
            while (gameObject.activeInHierarchy)
            {
                yield return wfs;

                // Checked every 10 seconds; beyond 120 units the agent is warped 4 units behind
                // and 3 units above the player.
                if (Vector3.Distance(playerTransform.position, transform.position) > 120f)
                {
                    agent.Warp(playerTransform.position + playerTransform.forward * -4f + Vector3.up * 3f);
                    animal.SwimKostil = false;
                }
            }
        }

        private void OnDisable()
        {
            playerAttackTrigger1.EnemyAttacked -= FindEnemy;
            playerAttackTrigger2.EnemyAttacked -= FindEnemy;
            StopAllCoroutines();
        }

        private void SetState(State state)
        {
            switch (state)
            {
                case State.Follow:
                    if (currentState != State.Follow)
                    {
                        currentState = State.Follow;
                        if (attackEnemyCoroutine != null)
                        {
                            StopCoroutine(attackEnemyCoroutine);
                        }
                        // Setting isStopped on an agent that is disabled or off the NavMesh makes
                        // Unity log an error, hence the guard.
                        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = false;
                        }
                        FollowPlayer();
                    }
                    break;
                case State.Attack:
                    if (currentState != State.Attack)
                    {
                        currentState = State.Attack;
                        attackEnemyCoroutine = StartCoroutine(GetCloserAndAttack());
                        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = false;
                        }
                    }
                    break;
                case State.Dead:
                    if (currentState != State.Dead)
                    {
                        currentState = State.Dead;
                        if (attackEnemyCoroutine != null)
                        {
                            StopCoroutine(attackEnemyCoroutine);
                        }
                        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = true;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private bool IsInAttackRange()
        {
            // The comparison is strict: with the default range of 4 the limit is 16, so an enemy 3
            // units away (9) is in range but one exactly 4 away is not.
            if ((enemy.Position.position - transform.position).sqrMagnitude < attackRangeSqrDist)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private IEnumerator GetCloserAndAttack()
        {
            WaitForSeconds wfs = new WaitForSeconds(1);

            // The enemy field is read on every pass, so a new target set by FindEnemy mid-attack
            // is picked up by this same coroutine, since SetState(Attack) does not start another.
            while (enemy != null && !enemy.IsDead)
            {
                if (IsInAttackRange())
                {
                    transform.LookAt(enemy.Position);
                    enemy.GetHit(this, damage);
                    animal.Attack1 = true;
                }
                else
                {
                    // Out of range: steer toward the enemy and check again after a second.
                    animalAI.SetTarget(enemy.Position);
                }

                yield return wfs;
            }

            if (!IsDead)
            {
                SetState(State.Follow);
            }
        }

        private void FindEnemy(IDamagable enemy)
        {
            // Stored even when dead, so a running attack loop sees it and ends.
            this.enemy = enemy;

            if (!enemy.IsDead && !IsDead)
            {
                SetState(State.Attack);
            }
            else if (!IsDead)
            {
                // The reported enemy is already dead, so go back to following; a dead consort
                // changes nothing here.
                SetState(State.Follow);
            }
        }

        public void FollowPlayer()
        {
            animalAI.SetTarget(playerTransform);
        }

        public void GetHit(IDamagable damager, float damage)
        {
            // Health can drop below zero; for example, 10 health and three hits of 4 leave -2, and
            // later hits keep it in Dead.
            health -= damage;
            if (IsDead)
            {
                SetState(State.Dead);
            }
        }
    }
}
