// Replaces the DOTween library (not its code): a small working replacement of the DG.Tweening
// calls that src/ makes, written from those calls. Tweens move and turn transforms over game time,
// sequences wait and play in turn, OnComplete runs once at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only OutQuad and Linear exist here, out of DOTween's many eases. OutQuad is the default here
    /// as in DOTween, computed as t × (2 - t).
    /// </summary>
    public enum Ease { OutQuad, Linear }

    public abstract class Tween
    {
        internal object target;
        internal TweenCallback onComplete;
        internal bool killed;

        /// <summary>Moves on by dt; returns the time left over once the tween has ended, else a negative number.</summary>
        internal abstract float Advance(float dt);

        public void Kill() => killed = true;

        internal float Finish(float left)
        {
            killed = true;
            onComplete?.Invoke();
            return left;
        }
    }

    public class Tweener : Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Func<Action<float>> begin;
        Action<float> apply;

        internal override float Advance(float dt)
        {
            if (apply == null) apply = begin();
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(ease == Ease.Linear ? t : t * (2 - t));
            return t < 1 ? -1 : Finish(elapsed - duration);
        }
    }

    public class Sequence : Tween
    {
        Queue<Tween> steps = new Queue<Tween>();

        public Sequence AppendInterval(float interval) => Append(new Tweener { duration = interval, begin = () => t => { } });

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            steps.Enqueue(t);
            return this;
        }

        internal override float Advance(float dt)
        {
            while (steps.Count > 0) {
                Tween step = steps.Peek();
                dt = step.killed ? dt : step.Advance(dt);
                if (dt < 0) return -1;
                steps.Dequeue();
            }
            return Finish(dt);
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Tweens advance once per frame, after coroutines, by the fixed 0.02 s step. DOTween by
        /// default updates them in its own Update by the frame's delta time.
        /// </summary>
        static DOTween() => Engine.afterCoroutines += Update;

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
                if (t.killed || t.Advance(dt) >= 0) tweens.Remove(t);
        }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Stops every tween of that target without completing it.</summary>
        public static void Kill(object target) => tweens.FindAll(t => t.target == target).ForEach(t => t.Kill());

        public static void KillAll() => tweens.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Transform target, float duration, Func<Action<float>> begin) =>
            DOTween.Add(new Tweener { target = target, duration = duration, begin = begin });

        static Func<Action<float>> Move(Transform t, bool local, Func<Vector3, Vector3> end) => () => {
            Vector3 from = local ? t.localPosition : t.position, to = end(from);
            return k => {
                Vector3 p = from + (to - from) * k;
                if (local) t.localPosition = p; else t.position = p;
            };
        };

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            To(t, duration, Move(t, false, p => new Vector3(endValue, p.y, p.z)));

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            To(t, duration, Move(t, true, p => new Vector3(endValue, p.y, p.z)));

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            To(t, duration, Move(t, true, p => new Vector3(p.x, endValue, p.z)));

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, Move(t, true, p => endValue));

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => {
                Quaternion from = t.rotation, to = Quaternion.Euler(endValue);
                return k => t.rotation = Quaternion.Lerp(from, to, k);
            });
    }
}
