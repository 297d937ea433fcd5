// Stand-in for DOTween (Demigiant): the runner that advances every tween once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;

        private readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(tween);
        }

        private void Update()
        {
            // OnComplete may start new tweens: step a snapshot, they run from the next frame.
            Tween[] running = tweens.ToArray();
            for (int i = 0; i < running.Length; i++)
            {
                if (running[i].Step())
                {
                    tweens.Remove(running[i]);
                }
            }
        }
    }
}
