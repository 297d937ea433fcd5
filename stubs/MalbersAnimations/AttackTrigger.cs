// Stand-in for Malbers Animations' AttackTrigger: the IDamagables inside its trigger get hit when its Animal attacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using VallaTra.Game;

namespace MalbersAnimations
{
    public class AttackTrigger : MonoBehaviour
    {
        public event Action<IDamagable> EnemyAttacked;

        private readonly List<IDamagable> inside = new List<IDamagable>();
        private Animal animal;

        private void Awake()
        {
            animal = GetComponentInParent<Animal>();
        }

        private void Update()
        {
            // A target deactivated or destroyed while inside gets no exit: it has left all the same.
            inside.RemoveAll(IsGone);
        }

        private void OnDisable()
        {
            // Its overlaps are reported again (OnTriggerEnter) when it is enabled again.
            inside.Clear();
        }

        private void OnTriggerEnter(Collider other)
        {
            IDamagable damagable = other.GetComponent<IDamagable>();
            if (damagable != null)
            {
                inside.Add(damagable);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            IDamagable damagable = other.GetComponent<IDamagable>();
            if (damagable != null)
            {
                inside.Remove(damagable);
            }
        }

        internal void Hit(IDamagable damager, HashSet<IDamagable> alreadyHit)
        {
            inside.RemoveAll(IsGone);
            foreach (IDamagable target in inside.ToArray())
            {
                if (target.IsDead || ReferenceEquals(target, damager) || ((Component)target).gameObject == animal.gameObject)
                {
                    continue;
                }
                if (!alreadyHit.Add(target))
                {
                    continue;
                }
                target.GetHit(damager, animal.attackStrength);
                if (EnemyAttacked != null)
                {
                    EnemyAttacked(target);
                }
            }
        }

        private static bool IsGone(IDamagable damagable)
        {
            Component component = damagable as Component;
            return component == null || !component.gameObject.activeInHierarchy;
        }
    }
}
