// Stand-in for DOTween (DG.Tweening): sequences, value tweens and the transform tweens that the
// project calls. Values move with the engine's frame clock and the callback runs at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T value);

    public class Tween
    {
        internal float delay;
        internal float duration;
        internal float elapsed;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool started;
    }

    public class Tweener : Tween
    {
    }

    public class Sequence : Tween
    {
        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            // The inserted tween keeps running on its own with a delay set from the insert
            // position; in DOTween the sequence takes control of the tween instead.
            t.delay = delay + atPosition;
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            EngineLoop.AfterFrame += Update;
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            Tweener t = Add(new Tweener { duration = duration });
            // The value moves linearly from a startValue fixed at the call. DOTween instead reads
            // a getter when the tween starts and uses OutQuad easing by default.
            t.apply = k => setter(startValue + (endValue - startValue) * k);
            return t;
        }

        /// <summary>Moves a transform's position (world) or local position to a place.</summary>
        public static Tweener Move(Transform trans, Vector3 to, float duration, bool world)
        {
            Vector3 from = Vector3.zero;
            Tweener t = Add(new Tweener { duration = duration });
            t.begin = () => from = world ? trans.position : trans.localPosition;
            t.apply = k =>
            {
                if (world) trans.position = Vector3.Lerp(from, to, k);
                else trans.localPosition = Vector3.Lerp(from, to, k);
            };
            if (duration <= 0) Run(t, 0);
            return t;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            running.Add(t);
            return t;
        }

        private static void Update(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                Run(t, dt);
            }
        }

        private static void Run(Tween t, float dt)
        {
            t.elapsed += dt;
            if (t.elapsed < t.delay) return;
            if (!t.started)
            {
                t.started = true;
                if (t.begin != null) t.begin();
            }
            float k = t.duration <= 0 ? 1 : Math.Min(1, (t.elapsed - t.delay) / t.duration);
            if (t.apply != null) t.apply(k);
            if (k >= 1)
            {
                running.Remove(t);
                if (t.onComplete != null) t.onComplete();
            }
        }
    }

    public static class TweenExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Tweener DOScale(this Transform trans, float endValue, float duration)
        {
            Vector3 from = Vector3.one;
            Tweener t = DOTween.Add(new Tweener { duration = duration });
            t.begin = () => from = trans.localScale;
            t.apply = k => trans.localScale = Vector3.Lerp(from, Vector3.one * endValue, k);
            return t;
        }

        public static Tweener DORotate(this Transform trans, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            Tweener t = DOTween.Add(new Tweener { duration = duration });
            t.begin = () => from = trans.localRotation.eulerAngles;
            // This stub tweens localRotation by lerping Euler angles component by component.
            // DOTween's DORotate turns the world rotation and by default takes the shortest way.
            t.apply = k => trans.localRotation = Quaternion.Euler(Vector3.Lerp(from, endValue, k));
            return t;
        }

        public static Tweener DOLocalMove(this Transform trans, Vector3 endValue, float duration)
        {
            return DOTween.Move(trans, endValue, duration, false);
        }

        public static Tweener DOMove(this Transform trans, Vector3 endValue, float duration)
        {
            return DOTween.Move(trans, endValue, duration, true);
        }
    }
}
