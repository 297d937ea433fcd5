/*
 * Stores a character's tunable numbers as serialized fields and exposes them through properties.
 * Each setter except MaxHealth raises its own change event after writing the field. The Health
 * setter also caps the stored value at maxHealth. Character reads Speed, Damage, JumpForce and
 * Health from here, and writes Health when it is hit or healed.
 */
using System;
using UnityEngine;

namespace VallaTra.Game {

    public class CharacterStats : MonoBehaviour {

        [SerializeField] private float health;
        [SerializeField] private float maxHealth;
        [SerializeField] private float speed;
        [SerializeField] private float rotationSpeed;
        [SerializeField] private float damage;
        [SerializeField] private float jumpForce;

        public float Health {
            get {
                return health;
            }
            set {
                health = value;
                // Capped only from above. For example, with maxHealth 100, setting 130 stores 100
                // and setting -20 stores -20. The event fires even when the capped value equals
                // the old one.
                if(value > maxHealth) {
                    health = maxHealth;
                }
                // The null check covers the case where no one has subscribed.
                if (HealthChanged!=null) {
                    HealthChanged();
                }
            }
        }
        public float MaxHealth {
            get {
                return maxHealth;
            }
            set {
                // No event is raised, and the current health is not re-capped when the maximum is
                // lowered.
                maxHealth = value;
            }
        }
        public float Speed {
            get {
                return speed;
            }
            set {
                speed = value;
                if (SpeedChanged != null) {
                    SpeedChanged();
                }
            }
        }
        public float RotationSpeed {
            get {
                return rotationSpeed;
            }
            set {
                rotationSpeed = value;
                if (RotationSpeedChanged!=null) {
                    RotationSpeedChanged();
                }
            }
        }
        public float Damage {
            get {
                return damage;
            }
            set {
                damage = value;
                if(DamageChanged!=null) {
                    DamageChanged();
                }
            }
        }
        public float JumpForce {
            get {
                return jumpForce;
            }
            set {
                jumpForce = value;
                if (JumpForceChanged!=null) {
                    JumpForceChanged();
                }
            }
        }


        /// <summary>
        /// These are plain Action events carrying no arguments, so listeners must read the property
        /// again to get the new value.
        /// </summary>
        public event Action HealthChanged;
        public event Action SpeedChanged;
        public event Action RotationSpeedChanged;
        public event Action DamageChanged;
        public event Action JumpForceChanged;
    }
}
