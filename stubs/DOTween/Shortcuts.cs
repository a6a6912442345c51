// Replaces DOTween (DG.Tweening) for this project's stand-in engine: the shortcuts on
// Transform, Image, Text and Slider that the game's scripts call.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.position.x, v =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(v, p.y, p.z);
            }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.position.y, v =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, v, p.z);
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, v, p.z);
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale.y, v =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, v, s.z);
            }, endValue, duration);
        }

        // Fast turns the short way to the end angles, FastBeyond360 goes through the given
        // angles, the AxisAdd modes turn by them.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener t = DOTween.Make(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
            // Here both AxisAdd modes just add to eulerAngles; DOTween turns WorldAxisAdd around
            // world axes and LocalAxisAdd around the transform's local ones.
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) t.isRelative = true;
            if (mode == RotateMode.Fast)
                ((ValueTweener<Vector3>)t).adjustEnd = (s, e) => new Vector3(s.x + Turn(s.x, e.x), s.y + Turn(s.y, e.y), s.z + Turn(s.z, e.z));
            return t;
        }

        static float Turn(float from, float to)
        {
            double d = (to - from) % 360.0;
            if (d > 180) d -= 360;
            if (d < -180) d += 360;
            return (float)d;
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return DOTween.Add(new ShakeTweener(target, () => target.localPosition, v => target.localPosition = v,
                duration, strength, vibrato, randomness, true, snapping, fadeOut));
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            return DOTween.Add(new ShakeTweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v,
                duration, strength, vibrato, randomness, false, false, fadeOut));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return DOTween.Make(target, () => target.text, v => target.text = v, endValue, duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.value, v => target.value = v, endValue, duration);
        }
    }
}
