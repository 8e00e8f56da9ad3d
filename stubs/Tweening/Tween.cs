// Stand-in for DOTween's tween types (DG.Tweening; no DOTween here): Tween, Tweener, Sequence, their callbacks and enums, played by the frame loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InCirc, OutBack, OutBounce }

    public enum LoopType { Restart }

    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>
    /// Something that plays over time: a Tweener (one value) or a Sequence (tweens one after another).
    /// A tween appended to a sequence is played by that sequence only.
    /// </summary>
    public abstract class Tween
    {
        public object target;
        public TweenCallback onComplete;

        internal float duration;                 // one loop, in seconds
        internal int loops = 1;                  // -1: forever
        internal Ease ease = Ease.OutQuad;
        internal float position;                 // seconds played, all loops together
        internal bool started;                   // start values captured
        internal bool completed;
        internal bool killed;
        internal Sequence sequenceParent;

        /// <summary>Frame times summed as floats fall a hair short: a 1 s tween ends on frame 60, not 61.</summary>
        internal const float TimeEpsilon = 1e-4f;

        internal bool Infinite => loops < 0;
        internal float FullDuration => Infinite ? float.PositiveInfinity : duration * loops;

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        /// <summary>Captures the start values, at the moment the tween first plays.</summary>
        internal abstract void Startup();

        /// <summary>Shows the point <paramref name="fraction"/> (0..1) of the current loop. False: a target is gone.</summary>
        internal abstract bool Render(float fraction);

        /// <summary>
        /// Moves the tween to <paramref name="time"/> seconds (at most its end) and marks it completed there.
        /// A nested tween's onComplete is called here; a top-level one's by DOTween once it is removed.
        /// False: its target (or a nested tween's) was destroyed, so it must stop quietly.
        /// </summary>
        internal bool Goto(float time)
        {
            if (TargetGone) return false;
            if (!started)
            {
                started = true;
                Startup();
            }

            float full = FullDuration;
            bool atEnd = time >= full - TimeEpsilon;
            if (atEnd) time = full;
            position = time;

            float fraction = 1f;
            if (!atEnd && duration > 0f)
            {
                int loop = (int)(time / duration);
                fraction = (time - loop * duration) / duration;
            }

            if (!Render(fraction)) return false;

            if (atEnd && !completed)
            {
                completed = true;
                if (sequenceParent != null) onComplete?.Invoke();
            }
            return true;
        }
    }

    /// <summary>A tween of one value: the shortcut captures its start and sets it from an eased progress.</summary>
    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> setter;   // progress: 0 = start value, 1 = end value

        internal Tweener(object target, float duration, Action startup, Action<float> setter)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.setter = setter;
        }

        internal override void Startup() => startup?.Invoke();

        internal override bool Render(float fraction)
        {
            setter(Eases.Evaluate(ease, fraction));
            return true;
        }
    }

    /// <summary>Tweens and intervals laid out on one time line.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float start;
            public Tween tween;
        }

        private readonly List<Item> items = new List<Item>();

        public Sequence Append(Tween t)
        {
            Adopt(t);
            items.Add(new Item { start = duration, tween = t });
            duration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (var item in items) item.start += interval;
            duration += interval;
            return this;
        }

        private void Adopt(Tween t)
        {
            if (t.sequenceParent != null || t.killed)
                throw new InvalidOperationException("This tween is already in a sequence or was killed");
            DOTween.Remove(t);
            t.sequenceParent = this;
            if (t.Infinite) t.loops = 1;   // a sequence can't hold a tween that never ends
        }

        internal override void Startup() { }

        internal override bool Render(float fraction)
        {
            float time = fraction * duration;
            foreach (var item in items)
            {
                if (item.tween.completed || time < item.start - TimeEpsilon) continue;
                if (!item.tween.Goto(Math.Max(0f, time - item.start))) return false;
            }
            return true;
        }
    }

    /// <summary>Ease curves: eased progress for a linear progress t in 0..1.</summary>
    internal static class Eases
    {
        private const float BackOvershoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f; }
                case Ease.OutBounce: return OutBounce(t);
                default: return t;   // Linear
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
