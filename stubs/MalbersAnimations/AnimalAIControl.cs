// Stand-in for Malbers Animations' AnimalAIControl: its NavMeshAgent follows the target set.
using UnityEngine;
using UnityEngine.AI;
using VallaTra.Game;

namespace MalbersAnimations
{
    public class AnimalAIControl : MonoBehaviour
    {
        private Transform target;
        private IDamagable targetDamagable;
        private NavMeshAgent agent;

        public void SetTarget(Transform target)
        {
            this.target = target;
            targetDamagable = target != null ? target.GetComponent<IDamagable>() : null;
        }

        private void Update()
        {
            if (target == null || (targetDamagable != null && targetDamagable.IsDead))
            {
                return;
            }
            if (agent == null)
            {
                agent = GetComponent<NavMeshAgent>();
            }
            if (agent != null && agent.isActiveAndEnabled)
            {
                agent.SetDestination(target.position);
            }
        }
    }
}
