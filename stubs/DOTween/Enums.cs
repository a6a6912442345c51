// Replaces DOTween (DG.Tweening) for this project's stand-in engine: the enums, the
// callback delegate and the ease curves.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    // The eases the scripts use; Unset means the default ease (OutQuad).
    public enum Ease { Unset, Linear, OutQuad, OutQuint, InExpo }

    internal static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - t, 5);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
