// Stand-in for DOTween (DG.Tweening): tweens advanced each frame by scaled time. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        InOutSine,
        OutQuad,
        InCubic,
        OutCubic,
        OutExpo
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public class Tween
    {
        internal UnityEngine.Object Target;
        internal Ease Ease = Ease.OutQuad;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal TweenCallback Completed;
        private readonly float _duration;
        private readonly Action _startup;
        private readonly Action<float> _apply;
        private float _elapsed;
        private bool _started;
        internal bool Killed;

        internal Tween(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            Target = target;
            _duration = duration;
            _startup = startup;
            _apply = apply;
            Engine.Ticked += Update;
        }

        private void Update()
        {
            bool done = true;
            try
            {
                // A killed tween, or one whose target was destroyed, is dropped silently.
                done = Killed || ((object)Target != null && Target == null) || Step(Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween was taken care of: " + e);
            }
            if (done)
                Engine.Ticked -= Update;
        }

        private bool Step(float deltaTime)
        {
            if (!_started)
            {
                _started = true;
                _startup?.Invoke();
            }
            _elapsed += deltaTime;
            int loop = _duration > 0 ? (int)(_elapsed / _duration) : Math.Max(Loops, 1);
            bool finished = Loops >= 0 && loop >= Loops;
            float t = finished ? 1f : (_elapsed - loop * _duration) / _duration;
            if (finished && LoopType == LoopType.Yoyo && Loops % 2 == 0)
                t = 0f;
            else if (!finished && LoopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1f - t;
            _apply(Evaluate(Ease, t));
            if (finished)
                Completed?.Invoke();
            return finished;
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
            : base(target, duration, startup, apply)
        {
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        /// <summary>loops -1 repeats for ever.</summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.Loops = loops;
            tween.LoopType = loopType;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Completed = action;
            return tween;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is; its OnComplete does not run.</summary>
        public static void Kill(this Tween tween)
        {
            tween.Killed = true;
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
            => new(null, duration, null, t => onVirtualUpdate(Mathf.LerpUnclamped(from, to, t)));

        public static Tweener Vector3(Vector3 from, Vector3 to, float duration, TweenCallback<Vector3> onVirtualUpdate)
            => new(null, duration, null, t => onVirtualUpdate(UnityEngine.Vector3.LerpUnclamped(from, to, t)));
    }

    /// <summary>Shortcuts; start values are taken when the tween starts, on its first frame.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.alpha,
                t => target.alpha = Mathf.LerpUnclamped(from, endValue, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(target, duration, () => from = target.position,
                t => target.position = Vector3.LerpUnclamped(from, endValue, t));
        }

        /// <summary>Euler angles are interpolated, so FastBeyond360 turns (0,0,0)→(0,360,0) a full circle.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = default;
            // The RotateMode argument is ignored in this stub: Euler angles are always
            // interpolated component by component, unlike DOTween, whose Fast mode turns the
            // shortest way and never past 360 degrees. For example, a turn from 350 to 10 degrees
            // on one axis sweeps 340 degrees back here, not 20 forward.
            return new Tweener(target, duration, () => from = target.eulerAngles,
                t => target.rotation = Quaternion.Euler(Vector3.LerpUnclamped(from, endValue, t)));
        }

        /// <summary>Runs from the current position through the waypoints at even speed along the chords.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            var points = new List<Vector3>();
            var lengths = new List<float>();
            float total = 0f;
            return new Tweener(target, duration, () =>
            {
                points.Add(target.position);
                points.AddRange(path);
                for (int i = 0; i < points.Count - 1; i++)
                {
                    lengths.Add(Vector3.Distance(points[i], points[i + 1]));
                    total += lengths[i];
                }
            }, t =>
            {
                if (lengths.Count == 0)
                    return;
                // The eased progress is spread over the segments by their straight chord lengths.
                // For CatmullRom, u then runs evenly within each segment, so speed changes along
                // the curve. DOTween instead measures the curved path itself to keep the speed
                // even.
                float distance = Mathf.Clamp01(t) * total;
                int i = 0;
                while (i < lengths.Count - 1 && distance > lengths[i])
                    distance -= lengths[i++];
                float u = lengths[i] > 0f ? Mathf.Clamp01(distance / lengths[i]) : 1f;
                Vector3 p1 = points[i], p2 = points[i + 1];
                if (pathType == PathType.Linear)
                {
                    target.position = Vector3.Lerp(p1, p2, u);
                    return;
                }
                Vector3 p0 = i > 0 ? points[i - 1] : p1, p3 = i + 2 < points.Count ? points[i + 2] : p2;
                target.position = 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u * u
                    + (3f * p1 - p0 - 3f * p2 + p3) * u * u * u);
            });
        }
    }
}
