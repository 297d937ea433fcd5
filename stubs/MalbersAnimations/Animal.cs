// Stand-in for Malbers Animations' Animal: life, attack strength, speeds, and attacks through its AttackTriggers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using VallaTra.Game;

namespace MalbersAnimations
{
    [Serializable]
    public class Speeds
    {
        public float position;
    }

    public class Animal : MonoBehaviour
    {
        public float life = 100;
        public float attackStrength = 10;
        public Speeds walkSpeed = new Speeds(), trotSpeed = new Speeds(), runSpeed = new Speeds();
        public bool SwimKostil;
        public string attackInput;

        private bool attack1;

        public bool Attack1
        {
            get { return attack1; }
            set
            {
                attack1 = value;
                if (value)
                {
                    Attack();
                }
            }
        }

        private void Update()
        {
            attack1 = false;
            if (!string.IsNullOrEmpty(attackInput) && CrossPlatformInputManager.GetButtonDown(attackInput))
            {
                Attack1 = true;
            }
        }

        // Each target inside the attack triggers is hit once per attack.
        private void Attack()
        {
            IDamagable damager = GetComponent<IDamagable>();
            var hit = new HashSet<IDamagable>();
            foreach (AttackTrigger trigger in GetComponentsInChildren<AttackTrigger>())
            {
                trigger.Hit(damager, hit);
            }
        }
    }
}
