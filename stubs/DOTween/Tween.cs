// Stand-in for DOTween (Demigiant): tweens with delay, loops, ease, unscaled update and OnComplete, advanced by DOTweenComponent.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        OutElastic
    }

    public abstract class Tween
    {
        internal bool isIndependentUpdate;
        internal float delay;
        internal int loops = 1;
        internal Ease easeType = Ease.OutQuad;
        internal TweenCallback onComplete;

        // Advances the tween by one frame; true when it is over and must be dropped.
        internal abstract bool Step();
    }

    public class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action captureStart;
        private readonly Action<float> apply;
        private float delayElapsed;
        private float elapsed;
        private int completedLoops;
        private bool started;

        internal Tweener(UnityEngine.Object target, float duration, Action captureStart, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.captureStart = captureStart;
            this.apply = apply;
            DOTweenComponent.Add(this);
        }

        internal override bool Step()
        {
            if (target == null)
            {
                return true;
            }
            float dt = isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return false;
                }
                dt = delayElapsed - delay;
            }
            if (!started)
            {
                started = true;
                captureStart();
            }
            elapsed += dt;
            if (duration > 0)
            {
                while (elapsed >= duration && (loops < 0 || completedLoops + 1 < loops))
                {
                    elapsed -= duration;
                    completedLoops++;
                }
            }
            if (elapsed >= duration)
            {
                apply(1f);
                if (onComplete != null)
                {
                    onComplete();
                }
                return true;
            }
            apply(Evaluate(easeType, elapsed / duration));
            return false;
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    const float period = 0.3f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - period / 4) * (2 * Math.PI) / period)) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }

    public class TweenParams
    {
        internal bool isIndependentUpdate;
        internal int loops = 1;
        internal Ease easeType = Ease.Unset;

        public TweenParams SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        public TweenParams SetEase(Ease ease)
        {
            easeType = ease;
            return this;
        }

        public TweenParams SetUpdate(bool isIndependentUpdate)
        {
            this.isIndependentUpdate = isIndependentUpdate;
            return this;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            t.isIndependentUpdate = tweenParams.isIndependentUpdate;
            t.loops = tweenParams.loops;
            if (tweenParams.easeType != Ease.Unset)
            {
                t.easeType = tweenParams.easeType;
            }
            return t;
        }
    }
}
