// Stand-in for DOTween (Demigiant): the DO... shortcuts the game calls (Transform scale, UI Graphic color).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            Vector3 to = new Vector3(endValue, endValue, endValue);
            return new Tweener(target, duration,
                () => from = target.localScale,
                t => target.localScale = from + (to - from) * t);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) => DOScaleAxis(target, 0, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) => DOScaleAxis(target, 1, endValue, duration);

        static Tweener DOScaleAxis(Transform target, int axis, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration,
                () => from = target.localScale[axis],
                t =>
                {
                    Vector3 scale = target.localScale;
                    scale[axis] = from + (endValue - from) * t;
                    target.localScale = scale;
                });
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = Color.white;
            return new Tweener(target, duration,
                () => from = target.color,
                t => target.color = from + (endValue - from) * t);
        }
    }
}
