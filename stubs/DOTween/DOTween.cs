// Replaces DOTween (DG.Tweening) for this project's stand-in engine: the DOTween entry
// class, which updates the live tweens once a frame from Host.LateFrame with the scaled
// Time.deltaTime, and the fluent settings (SetDelay, SetEase, From, ...).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            // This stub ignores all three options, while DOTween.Init applies the recycling, safe
            // mode and log settings.
            Hook();
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration);
        }

        // Kills every tween without calling back.
        public static void Clear(bool destroy = false)
        {
            // This stub ignores destroy, whereas DOTween given true also destroys its own
            // component and resets its setup.
            foreach (Tween t in active) t.KillAll();
            active.Clear();
        }

        internal static T Add<T>(T t) where T : Tween
        {
            Hook();
            active.Add(t);
            return t;
        }

        internal static void Detach(Tween t)
        {
            active.Remove(t);
        }

        // Subscribes exactly once, and again if the host dropped its subscribers.
        static void Hook()
        {
            Host.LateFrame -= Update;
            Host.LateFrame += Update;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a failing tween or callback is logged and killed.
                    t.KillAll();
                    Debug.LogError("DOTween: tween killed after an exception: " + e);
                }
            }
            active.RemoveAll(t => t.killed || t.parent != null);
        }

        internal static Tweener Make(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter,
            Vector3 endValue, float duration)
        {
            return Add(new ValueTweener<Vector3>(target, getter, setter, endValue, duration, LerpV3, AddV3));
        }

        internal static Tweener Make(UnityEngine.Object target, Func<float> getter, Action<float> setter,
            float endValue, float duration)
        {
            return Add(new ValueTweener<float>(target, getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b));
        }

        internal static Tweener Make(UnityEngine.Object target, Func<string> getter, Action<string> setter,
            string endValue, float duration)
        {
            return Add(new ValueTweener<string>(target, getter, setter, endValue ?? "", duration, Typed, (a, b) => a + b));
        }

        internal static Vector3 LerpV3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Vector3 AddV3(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        // The new text typed over the old one: its first part, then the rest of the old text.
        static string Typed(string from, string to, float t)
        {
            from = from ?? "";
            int n = Math.Max(0, Math.Min(to.Length, (int)Math.Round(to.Length * (double)t)));
            return to.Substring(0, n) + (from.Length > n ? from.Substring(n) : "");
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delay = Math.Max(0f, delay);
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t == null || t.started) return t;
            t.isRelative = isRelative;
            Tweener tw = t as Tweener;
            if (tw != null && tw.isFrom && isRelative) tw.MakeFrom(true);
            return t;
        }

        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            if (t != null && !t.started) t.MakeFrom(isRelative || t.isRelative);
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }
}
