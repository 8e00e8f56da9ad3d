// Stand-in for DOTween's static API and extension methods (DG.Tweening; no DOTween here): DOTween.Sequence, settings, control and Transform shortcuts, stepped by Engine.TweenStep.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Keeps the playing top-level tweens and advances them once per frame by Time.deltaTime.
    /// Tweens play as soon as they are made (DOTween's default autoplay) and are killed when they complete.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Engine.TweenStep += Step;
            Engine.OnReset += KillAllQuietly;
        }

        /// <summary>A new scene (Engine.Reset) starts without tweens.</summary>
        private static void KillAllQuietly()
        {
            foreach (var t in active) t.killed = true;
            active.Clear();
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        internal static void Add(Tween t) => active.Add(t);

        internal static void Remove(Tween t) => active.Remove(t);

        private static void Step()
        {
            float dt = Time.deltaTime;
            // A snapshot: tweens made by callbacks during this step start with the next frame.
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.sequenceParent != null) continue;
                if (!t.Goto(t.position + dt)) Kill(t);
                else if (t.completed) Finish(t);
            }
        }

        /// <summary>Removes a top-level tween without calling anything.</summary>
        internal static void Kill(Tween t)
        {
            t.killed = true;
            active.Remove(t);
        }

        /// <summary>Removes a completed top-level tween, then calls its onComplete.</summary>
        private static void Finish(Tween t)
        {
            Kill(t);
            t.onComplete?.Invoke();
        }

        /// <summary>Jumps a top-level tween to its end values and calls onComplete. A tween that loops forever has no end and is left alone.</summary>
        internal static bool Complete(Tween t)
        {
            if (t.killed || t.sequenceParent != null || t.Infinite) return false;
            if (!t.Goto(t.FullDuration)) { Kill(t); return false; }
            Finish(t);
            return true;
        }

        /// <summary>Playing top-level tweens whose target is <paramref name="target"/> (nested tweens belong to their sequence).</summary>
        internal static List<Tween> OfTarget(object target)
        {
            var found = new List<Tween>();
            foreach (var t in active)
            {
                if (!t.killed && t.sequenceParent == null && ReferenceEquals(t.target, target)) found.Add(t);
            }
            return found;
        }

        internal static Tweener To(object target, float duration, Action startup, Action<float> setter)
        {
            var t = new Tweener(target, duration, startup, setter);
            Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>-1 repeats forever; 0 counts as 1. No effect once the tween has started. Loops always restart.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.started) return t;
            if (loops == 0) loops = 1;
            if (loops < -1) loops = -1;
            if (t.sequenceParent != null && loops < 0) loops = 1;
            t.loops = loops;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Tweens already play from creation and nothing here pauses them, so this only has to leave them playing.</summary>
        public static void PlayForward(this Tween t) { }

        /// <summary>Stops the tween; with <paramref name="complete"/> it first jumps to its end and calls onComplete. A tween inside a sequence can't be killed alone.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed || t.sequenceParent != null) return;
            if (complete && DOTween.Complete(t)) return;
            DOTween.Kill(t);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) => DOMoveAxis(target, 1, endValue, duration);

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration) => DOMoveAxis(target, 2, endValue, duration);

        /// <summary>Moves the world position along one axis (1 = y, 2 = z); the other axes stay free.</summary>
        static Tweener DOMoveAxis(Transform target, int axis, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.To(target, duration,
                () => from = target.position[axis],
                p =>
                {
                    var pos = target.position;
                    pos[axis] = from + (endValue - from) * p;
                    target.position = pos;
                });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration,
                () => from = target.localScale,
                p => target.localScale = from + (endValue - from) * p);
        }

        /// <summary>
        /// Euler angles from the start's to <paramref name="endValue"/>: Fast takes the short way round on each axis,
        /// FastBeyond360 turns the full difference (0 to 360 is a whole turn).
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = Vector3.zero;
            Vector3 change = Vector3.zero;
            return DOTween.To(target, duration,
                () =>
                {
                    from = target.localEulerAngles;
                    change = endValue - from;
                    if (mode == RotateMode.Fast)
                        change = new Vector3(ShortAngle(change.x), ShortAngle(change.y), ShortAngle(change.z));
                },
                p => target.localRotation = Quaternion.Euler(from + change * p));
        }

        /// <summary>
        /// Moves to <paramref name="endValue"/> in a straight line while hopping <paramref name="numJumps"/> times,
        /// each hop <paramref name="jumpPower"/> high. A sequence whose target is the transform, as in DOTween.
        /// </summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = Vector3.zero;
            var hop = DOTween.To(target, duration,
                () => from = target.position,
                p =>
                {
                    var pos = from + (endValue - from) * p;
                    float h = p * numJumps;
                    h -= (float)Math.Floor(h);
                    if (p >= 1f) h = 0f;
                    pos.y += jumpPower * 4f * h * (1f - h);
                    target.position = pos;
                });
            hop.ease = Ease.Linear;

            var s = DOTween.Sequence();
            s.target = target;
            s.Append(hop);
            return s;
        }

        /// <summary>Kills the tweens of this target; with <paramref name="complete"/> they first jump to their end and call onComplete. Returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var found = DOTween.OfTarget(target);
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        /// <summary>Jumps the tweens of this target to their end values and calls their onComplete. Returns how many completed.</summary>
        public static int DOComplete(this Component target)
        {
            int count = 0;
            foreach (var t in DOTween.OfTarget(target))
            {
                if (DOTween.Complete(t)) count++;
            }
            return count;
        }

        private static float ShortAngle(float degrees)
        {
            float d = degrees % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
