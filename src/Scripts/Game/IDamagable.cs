using UnityEngine;

namespace VallaTra.Game
{
    public interface IDamagable
    {
        Transform Position { get; }
        bool IsDead { get; }
        void GetHit(IDamagable damager, float damage);
    }
}
