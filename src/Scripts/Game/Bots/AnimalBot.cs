/*
 * Drives an always-hostile animal. Each frame Update picks a State from squared distances to an
 * enemy, and SetState applies that State to the NavMeshAgent and Animator. The enemy is the Player
 * found on each enable. Out of pursue range the bot wanders between random ground points from
 * FindNewDestination. Inside that range it chases at double speed, and inside attack range with a
 * ready Timer it strikes once, then holds Attacking for 1.5 seconds before dropping to Idle.
 * GetHit lowers health; on death it plays a sound, awards XP and score, and hands the bot back to
 * the spawner pool after 20 seconds, or at once through Eaten.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

#endregion


namespace VallaTra.Game
{
	public class AnimalBot : AnimalBotBase, IDamagable
	{
		enum State
		{
			Idle,
			Move,
			Attack,
			Death,
			Pursue,
			Attacking
		}

		[SerializeField] private LayerMask groundMask;
		[SerializeField] private float speed;
		[SerializeField] private string[] soundOnGetHit;
		[SerializeField] private string[] soundOnDie;
		[SerializeField] private int xp;
		[SerializeField] private float damage,
			health,
			attackRangeDist,
			pursueRangeDist;

		/// <summary>
		/// Backing value for CurrHealth; every write goes through that setter, so HealthChanged
		/// listeners hear each change.
		/// </summary>
		private float currHealth;
		private Timer timerAttack;

		private NavMeshAgent agent;

		/// <summary>
		/// Squares of the configured ranges, so the range checks compare against sqrMagnitude and
		/// skip a square root.
		/// </summary>
		private float attackRangeSqrDist,
			pursueRangeSqrDist;

		private const string ATTACK_SND = "Attack_snd";

		private Animator animator;
		private int animSpeed, animDeath, animAttck;
		private EatableBot eatableBot;
		private int animRandAttck;
		private bool currentAgressiveness;
		private State currentState;
		private IDamagable enemy;
		private  int groundAndWaterMask;
		
		

		/// <summary>
		/// Pending coroutines are stopped first, so a running Death timer does not call
		/// ReturnInPull again later.
		/// </summary>
		internal void Eaten()
		{
			StopAllCoroutines();
			spawner.ReturnInPull(this);
		}

		public bool Dead => CurrHealth <= 0;
		public bool IsDead => CurrHealth <= 0;
		public Transform Position => transform;

		public override float CurrHealth
		{
			get => currHealth;
			set
			{
				currHealth = value;
				ChangedHealth();
			}
		}

		/// <summary>
		/// The serialized health field doubles as the maximum, so setting it also changes what
		/// OnEnable restores on the next spawn.
		/// </summary>
		public override float MaxHealth
		{
			get => health;
			set => health = value;
		}

		private void Start()
		{
			agent = GetComponent<NavMeshAgent>();
			agent.speed = speed;

			animator = GetComponent<Animator>();
			timerAttack = GetComponent<Timer>();
			eatableBot = GetComponentInChildren<EatableBot>();

			animSpeed = Animator.StringToHash("Speed");
			animDeath = Animator.StringToHash("Death");
			animAttck = Animator.StringToHash("Attack");
			animRandAttck = Animator.StringToHash("RandAttack");

			currentState = State.Idle;

			// For example, attackRangeDist 3 gives 9, so an enemy 2.5 units away (6.25) counts as
			// in range.
			attackRangeSqrDist = attackRangeDist * attackRangeDist;
			pursueRangeSqrDist = pursueRangeDist * pursueRangeDist;

			// Cooldown for the attack Timer; CanAttack consumes it.
			timerAttack.Cooldown = 2;
			enemy = FindObjectOfType<Player>();
			groundAndWaterMask = waterMask | groundMask;

		}

		private void OnEnable()
		{
			// Refilled on every enable, including reuse from the pool; going through the setter
			// raises HealthChanged.
			CurrHealth = health;
			// Re-acquired on each enable, so this bot targets the Player from the moment it
			// spawns.
			enemy = FindObjectOfType<Player>();
		}

		IEnumerator EnableAgent()
		{
			yield return null;
			agent.updatePosition = true;
		}

		private void OnDisable()
		{
			// Drops any pending Attacking, Death or sound coroutine when the bot is disabled or
			// pooled.
			StopAllCoroutines();
		}

		private void Update()
		{
			if (Dead) return;

			bool inPursue = enemy != null && IsInPursueRange();

			// With no target near, Move is reapplied every frame, which refreshes the animator
			// speed and picks a new wander point near the end of the old one.
			if (enemy != null && inPursue)
			{
				bool inAttack = IsInAttackRange();

				// While the 1.5-second Attacking wait runs, Update leaves the state alone; the
				// coroutine moves to Idle and the next frame decides again.
				if (currentState == State.Attacking) return;

				// Short-circuiting means CanAttack, and so the cooldown reset, runs only when the
				// enemy is in attack range. In range but on cooldown, neither branch runs and the
				// current state stays.
				if (inAttack && CanAttack())
					SetState(State.Attack);
				else if (!inAttack && inPursue)
					SetState(State.Pursue);
			}
			else
				SetState(State.Move);
		}


		private bool IsInPursueRange()
		{
			if ((enemy.Position.position - transform.position).sqrMagnitude < pursueRangeSqrDist) return true;
			return false;
		}

		/// <summary>
		/// A true result also restarts the timer, so each successful check begins the next
		/// cooldown.
		/// </summary>
		private bool CanAttack()
		{
			if (timerAttack.Ready)
			{
				timerAttack.Reset();
				return true;
			}

			return false;
		}

		private bool IsInAttackRange()
		{
			if ((enemy.Position.position - transform.position).sqrMagnitude < attackRangeSqrDist) return true;

			return false;
		}


		/// <summary>
		/// Some cases chain: Attack switches straight to Attacking, whose coroutine later returns
		/// the bot to Idle.
		/// </summary>
		private void SetState(State newState)
		{
			currentState = newState;

			switch (newState)
			{
				case State.Idle:
					if (agent.isActiveAndEnabled && agent.isOnNavMesh) agent.isStopped = true;
					
					animator.SetFloat(animSpeed, 0);
					break;
				case State.Move:
					if (agent.isActiveAndEnabled && agent.isOnNavMesh) agent.isStopped = false;
					
					agent.speed = speed;
					animator.SetFloat(animSpeed, agent.velocity.magnitude);

					// A new wander point up to 20 units away is picked only within 4 units of the
					// current target, so calling Move every frame does not keep retargeting.
					if (agent.isActiveAndEnabled && agent.isOnNavMesh && agent.remainingDistance < 4)
						agent.SetDestination(FindNewDestination(20));
					break;
				case State.Pursue:
					agent.isStopped = false;
					agent.speed = speed * 2;
					animator.SetFloat(animSpeed, agent.velocity.magnitude);
					// The destination is refreshed every frame during pursuit, so the chase
					// follows a moving enemy.
					if (agent.isActiveAndEnabled && agent.isOnNavMesh)
						agent.SetDestination(enemy.Position.position);
					break;
				case State.Attack:
					agent.isStopped = true;
					// Damage lands at once; the attack sound follows 0.8 seconds later through
					// PlaySound.
					Attack(damage);
					transform.LookAt(enemy.Position);
					// Only yaw is kept, so the bot does not tilt toward a taller or lower target.
					transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
					animator.SetTrigger(animAttck);
					// The int overload of Random.Range excludes the upper bound, so the attack
					// variant is 0 to 3.
					animator.SetInteger(animRandAttck, Random.Range(0, 4));
					animator.SetFloat(animSpeed, 0);
					SetState(State.Attacking);
					break;
				case State.Attacking:
					StartCoroutine(Attacking());
					break;
				case State.Death:
					agent.isStopped = true;
					animator.SetTrigger(animDeath);
					if (eatableBot != null)
					{
						eatableBot.Dead();
					}

					StartCoroutine(Death());
					break;
			}
		}

		/// <summary>
		/// Takes a random point on a sphere of radius range around the bot and snaps it to the
		/// NavMesh. It then casts down from height 60 over 200 units against ground and water
		/// layers, and accepts the point if a groundMask layer is hit. Up to five more tries
		/// follow; if none lands on ground, the last sampled point is returned anyway.
		/// </summary>
		private Vector3 FindNewDestination(float range)
		{
			Vector3 pos = Random.onUnitSphere * range;
			pos += transform.position;
			NavMesh.SamplePosition(pos, out NavMeshHit hit, range, NavMesh.AllAreas);

			// проверка попадания на любою поверхность  `groundAndWaterMask`
			if (Physics.Raycast(new Vector3(hit.position.x, 60, hit.position.z), Vector3.down,
				out var hit2, 200, groundAndWaterMask, QueryTriggerInteraction.Collide))


			{
				// The layer is ground when groundMask already holds its bit. With groundMask
				// 0b1000, layer 3 leaves the mask unchanged and passes; layer 4 gives 0b11000 and
				// fails.
				int layerIdx = hit2.transform.gameObject.layer;
				// если же попали на землю - проверка дала истину, все круть
				if (groundMask == (groundMask | (1 << layerIdx)))
					return hit.position;
			}

			// если попали не на землю - ищем еще 5 раз
			for (int i = 0; i < 5; i++)
			{
				// пробуем проделать все это еще раз
				pos = Random.onUnitSphere * range;
				pos += transform.position;
				NavMesh.SamplePosition(pos, out hit, range, NavMesh.AllAreas);

				if (Physics.Raycast(new Vector3(hit.position.x, 60, hit.position.z), Vector3.down,
					out hit2, 200, groundAndWaterMask, QueryTriggerInteraction.Collide))
				{
					int layerIdx = hit2.transform.gameObject.layer;
					if (groundMask == (groundMask | (1 << layerIdx)))
						break;
				}
			}

			return hit.position;
		}

		private IEnumerator Attacking()
		{
			yield return new WaitForSeconds(1.5f);
			SetState(State.Idle);
		}

		private IEnumerator Death()
		{
			yield return new WaitForSeconds(20);
			spawner.ReturnInPull(this);
		}

		public void GetHit(IDamagable damager, float damage)
		{
			if (!Dead)
			{
				// The attacker becomes the target only when none is set, so the Player picked at
				// enable stays the target.
				if (enemy == null) enemy = damager;
				CurrHealth -= damage;
				spawner.popup.Show(transform.position + Vector3.up, damage.ToString(), Color.red, 2f, 0);
				if (Dead)
				{
					// A random clip is drawn from soundOnDie; the int Random.Range covers every
					// index.
					SoundController.Instance.Play(soundOnDie[Random.Range(0, soundOnDie.Length)], Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
					SetState(State.Death);
					GameState.instance.AddXpToPlayer(xp);
					spawner.popup.ShowXp(transform.position + Vector3.up * 2, xp.ToString(), 2f, 0);
					GameState.instance.AddScores(15);
					GameState.instance.AddBotKilled(gameObject.name);
				}
				else
				{
					SoundController.Instance.Play(soundOnGetHit[Random.Range(0, soundOnGetHit.Length)], Random.Range(0.8f, 1.2f),Random.Range(0.8f, 1.2f));
				}
			}
		}

		private void Attack(float damage)
		{
			spawner.popup.Show(enemy.Position.position + Vector3.up, damage.ToString(), Color.red, 2f, 0);
			enemy.GetHit(this, damage);
			StartCoroutine(PlaySound());
		}

		IEnumerator PlaySound()
		{
			yield return new WaitForSeconds(0.8f);
			SoundController.Instance.Play(ATTACK_SND, Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
		}
	}
}
