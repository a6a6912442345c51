// Replaces DOTween (DG.Tweening) for this project's stand-in engine: the tween types.
// A tween waits out its delay, then reads its start value (OnStart fires), plays its
// loops over scaled time and lands exactly on its end value (OnComplete fires).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal const double Eps = 1e-6;

        internal float duration, delay;
        internal double delayElapsed, position;
        internal Ease ease;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool isRelative, isFrom, playing = true, started, completed, killed;
        internal TweenCallback onStart, onComplete;
        internal UnityEngine.Object target;
        internal Sequence parent;
        internal float seqStart;
        int renderedLoop = -1;

        internal Tween(float duration, Ease ease)
        {
            this.duration = Math.Max(0f, duration);
            this.ease = ease;
        }

        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops || loops == 1) return duration;
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        public void Pause() { playing = false; }

        public void PlayForward() { if (!killed) playing = true; }

        internal double FullDuration
        {
            get { return duration <= 0f ? 0 : loops < 0 ? double.PositiveInfinity : (double)duration * loops; }
        }

        // Unity's == tells a destroyed object from a live one; tweens without target never go.
        internal bool TargetGone
        {
            get { return !ReferenceEquals(target, null) && target == null; }
        }

        internal abstract void Startup();

        internal abstract void Render(float easedT);

        internal virtual void KillAll() { killed = true; }

        // Reads the start values and fires OnStart; false if OnStart killed the tween.
        internal bool Begin()
        {
            if (started) return true;
            started = true;
            Startup();
            if (onStart != null) onStart();
            return !killed;
        }

        internal void Finish()
        {
            if (completed) return;
            completed = true;
            if (onComplete != null) onComplete();
        }

        // Advances a tween that is not inside a sequence by dt seconds of scaled time.
        internal void Advance(float dt)
        {
            if (killed || !playing) return;
            if (TargetGone) { killed = true; return; }
            if (delayElapsed < delay - Eps)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Eps) return;
                dt = (float)Math.Max(0, delayElapsed - delay);
            }
            if (!Begin()) return;
            position += dt;
            double full = FullDuration;
            bool done = position >= full - Eps;
            if (done) position = full;
            Goto(position, done);
            if (done && !killed)
            {
                killed = true;
                Finish();
            }
        }

        // Shows the tween at time pos of its loops (done: the last loop's end).
        internal void Goto(double pos, bool done)
        {
            if (duration <= 0f) { Render(1f); return; }
            int loop = done ? Math.Max(0, loops - 1) : (int)Math.Floor(pos / duration);
            double local = done ? duration : pos - loop * (double)duration;
            if (renderedLoop >= 0 && loop != renderedLoop) Render(LoopEnd(renderedLoop));
            renderedLoop = loop;
            float t = (float)(local / duration);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Render(Easing.Evaluate(ease, t));
        }

        float LoopEnd(int loop)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? 0f : 1f;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(float duration) : base(duration, Ease.OutQuad) { }

        internal virtual void MakeFrom(bool relative) { }
    }

    // A tween of one value reached through a getter and a setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly T by;
        internal Func<T, T, T> adjustEnd;
        T start, end;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp, Func<T, T, T> add) : base(duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.by = endValue;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            if (isFrom) return;
            start = getter();
            end = isRelative ? add(start, by) : by;
            if (adjustEnd != null) end = adjustEnd(start, end);
        }

        // From: jump to the given value now and tween back to the current one.
        internal override void MakeFrom(bool relative)
        {
            T current = isFrom ? end : getter();
            start = relative ? add(current, by) : by;
            end = current;
            isFrom = true;
            setter(start);
        }

        internal override void Render(float easedT)
        {
            setter(easedT == 0f ? start : easedT == 1f ? end : lerp(start, end, easedT));
        }
    }

    // Shakes a Vector3 around its start value through decaying random offsets,
    // ending exactly on the start value.
    internal sealed class ShakeTweener : Tweener
    {
        /// <summary>
        /// The fixed seed makes every run shake the same way, unlike DOTween, whose shakes draw
        /// from Unity's random generator and vary.
        /// </summary>
        static readonly System.Random rng = new System.Random(20240607);
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly float strength, randomness;
        readonly int vibrato;
        readonly bool flat, snapping, fadeOut;
        Vector3 origin;
        Vector3[] points;

        internal ShakeTweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, float duration,
            float strength, int vibrato, float randomness, bool flat, bool snapping, bool fadeOut) : base(duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.flat = flat;
            this.snapping = snapping;
            this.fadeOut = fadeOut;
            ease = Ease.Linear;
        }

        static float Rand(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        internal override void Startup()
        {
            origin = getter();
            int n = Math.Max(2, (int)(vibrato * duration));
            points = new Vector3[n + 1];
            points[0] = new Vector3(0, 0, 0);
            points[n] = new Vector3(0, 0, 0);
            float angle = Rand(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                float power = fadeOut ? strength * (n - i) / n : strength;
                if (flat)
                {
                    angle += 180f + Rand(-randomness, randomness);
                    double rad = angle * Math.PI / 180;
                    points[i] = new Vector3((float)Math.Cos(rad) * power, (float)Math.Sin(rad) * power, 0);
                }
                else
                {
                    float sign = i % 2 == 0 ? 1f : -1f;
                    points[i] = new Vector3(sign * Rand(0.2f, 1f) * power, -sign * Rand(0.2f, 1f) * power,
                        sign * Rand(0.2f, 1f) * power);
                }
            }
        }

        internal override void Render(float easedT)
        {
            if (easedT >= 1f || easedT <= 0f || points == null) { setter(origin); return; }
            int n = points.Length - 1;
            double s = easedT * n;
            int i = Math.Min(n - 1, (int)Math.Floor(s));
            float f = (float)(s - i);
            Vector3 a = points[i], b = points[i + 1];
            Vector3 v = new Vector3(origin.x + a.x + (b.x - a.x) * f, origin.y + a.y + (b.y - a.y) * f,
                origin.z + a.z + (b.z - a.z) * f);
            if (snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            setter(v);
        }
    }

    // Tweens placed on a timeline; the sequence drives them, they are not updated alone.
    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        float lastInsert;
        double lastTime;

        internal Sequence() : base(0f, Ease.Linear) { }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Join(Tween t) { return Insert(lastInsert, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.killed || t.parent != null || t == this || started || killed) return this;
            DOTween.Detach(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            t.seqStart = atPosition + t.delay;
            t.delay = 0f;
            t.delayElapsed = 0;
            lastInsert = t.seqStart;
            items.Add(t);
            duration = Math.Max(duration, (float)(t.seqStart + t.FullDuration));
            return this;
        }

        internal override void Startup() { lastTime = 0; }

        internal override void KillAll()
        {
            killed = true;
            foreach (Tween t in items) t.KillAll();
        }

        internal override void Render(float easedT)
        {
            double time = easedT * (double)duration;
            bool forward = time >= lastTime;
            lastTime = time;
            for (int k = 0; k < items.Count; k++)
            {
                Tween c = items[forward ? k : items.Count - 1 - k];
                if (c.killed || c.TargetGone) continue;
                double local = time - c.seqStart;
                if (!c.started && (local < 0 || !c.Begin())) continue;
                double full = c.FullDuration;
                bool done = local >= full - Eps;
                c.Goto(Math.Max(0, Math.Min(local, full)), done);
                if (done && forward && !killed) c.Finish();
                if (killed) return;
            }
        }
    }
}
