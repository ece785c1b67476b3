// Replacement for DOTween (Demigiant), not served by any registry: tweens run over the engine's frames with
// ease, loops, delay and OnComplete; called members only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A small tween engine: tweens made by the shortcuts and DOTween.To register with a hidden
    /// DOTweenComponent, which advances each one by Time.deltaTime every frame. A tween reads its
    /// start value on its first update after any delay, then eases and loops its time before
    /// handing it to its setter. It covers only the members listed here, and some options are
    /// accepted but handled differently from DOTween, as noted where they apply.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true, started;

        internal abstract void Begin();
        internal abstract void Apply(float easedTime, int loop);

        /// <summary>Advances the tween; false once it has ended.</summary>
        internal bool Update(float dt)
        {
            if (!active) return false;
            if (target is UnityEngine.Object o && o == null) return active = false;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return true;
                dt = -delay;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += dt;
            bool ended = loops >= 0 && (duration <= 0 || elapsed >= duration * loops);
            float t = ended ? duration * Math.Max(loops, 1) : elapsed;
            int loop = duration <= 0 ? Math.Max(loops - 1, 0) : Math.Min((int)(t / duration), loops < 0 ? int.MaxValue : loops - 1);
            float local = duration <= 0 ? 1 : Mathf.Clamp01((t - loop * duration) / duration);
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = 1 - local;
            // Only DOTween.To's setters use the loop index. The Transform, sprite and image
            // shortcuts ignore it, so Incremental replays them like Restart, where DOTween adds
            // each loop's change on top of the last.
            Apply(Easing.Evaluate(ease, local), loopType == LoopType.Incremental ? loop : 0);
            if (!ended) return true;
            active = false;
            onComplete?.Invoke();
            return false;
        }
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float, int> apply;
        internal Tweener(Action begin, Action<float, int> apply) { this.begin = begin; this.apply = apply; }
        internal override void Begin() => begin();
        internal override void Apply(float easedTime, int loop) => apply(easedTime, loop);
    }

    public static class DOTween
    {
        internal static Tweener Add(Tweener t, float duration, object target = null)
        {
            t.duration = duration;
            t.target = target;
            DOTweenComponent.Instance.tweens.Add(t);
            return t;
        }

        static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, int, T> step)
        {
            T start = default;
            return Add(new Tweener(() => start = getter(), (t, loop) =>
            {
                T from = step(start, endValue, loop), to = step(start, endValue, loop + 1);
                setter(lerp(from, to, t));
            }), duration);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            To(getter, setter, endValue, duration, Mathf.LerpUnclamped, (s, e, n) => s + (e - s) * n);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            To(getter, setter, endValue, duration, Vector3.LerpUnclamped, (s, e, n) => s + (e - s) * n);
    }

    /// <summary>The hidden object that updates the tweens each frame, as DOTween's own does.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        internal readonly List<Tween> tweens = new List<Tween>();

        internal static DOTweenComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<DOTweenComponent>();
                }
                return instance;
            }
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.Update(Time.deltaTime)) tweens.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// A loop count of 0 is kept as given, unlike DOTween, which treats it as 1. Here the tween
        /// ends on its first update after the delay: with duration 1, loop becomes min(1, -1) = -1,
        /// local clamps to 1, and the end value is set at once.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active) return;
            if (complete)
            {
                if (!t.started) { t.started = true; t.Begin(); }
                // This sets eased time 1 with no Yoyo flip, so a Yoyo tween with 2 loops completes
                // at its end value. Update would bring it back to the start, and DOTween's
                // Complete also ends where the last loop ends.
                t.Apply(1f, Math.Max(t.loops, 1) - 1);
                t.active = false;
                t.onComplete?.Invoke();
            }
            t.active = false;
        }
        public static bool IsActive(this Tween t) => t.active;
        public static bool IsPlaying(this Tween t) => t.active && t.delay <= 0;
    }

    public static class ShortcutExtensions
    {
        /// <summary>Kills the tweens running on the target; how many there were.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> running = DOTweenComponent.Instance.tweens.FindAll(t => t.active && t.target == (object)target);
            foreach (Tween t in running) t.Kill(complete);
            return running.Count;
        }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.localEulerAngles, q => target.localRotation = q, endValue, duration, mode);
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.eulerAngles, q => target.rotation = q, endValue, duration, mode);

        // Fast takes the shortest way to the end angles; FastBeyond360 turns through the whole difference.
        static Tweener Rotate(Transform target, Func<Vector3> get, Action<Quaternion> set, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 start = default, end = endValue;
            return DOTween.Add(new Tweener(() =>
            {
                start = get();
                // Only Fast rewrites the end angles. WorldAxisAdd and LocalAxisAdd aim at endValue
                // itself, like FastBeyond360, whereas DOTween adds endValue to the current
                // rotation for those modes.
                if (mode == RotateMode.Fast)
                    end = start + new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
            }, (t, loop) => set(Quaternion.Euler(Vector3.LerpUnclamped(start, end, t)))), duration, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) => DOScale(target, Vector3.one * endValue, duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.position, v => target.position = v, 0, endValue, duration);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.position, v => target.position = v, 1, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.position, v => target.position = v, endValue, duration);

        // Shakes the local position about where it starts, vibrato times a second, by up to strength (less and less
        // with fadeOut), back where it started at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = default, offset = default;
            int shake = -1;
            float angle = UnityEngine.Random.Range(0f, 360f);
            return DOTween.Add(new Tweener(() => start = target.localPosition, (t, loop) =>
            {
                if (t >= 1f) { target.localPosition = start; return; }
                int now = (int)(t * duration * vibrato);
                if (now != shake)
                {
                    shake = now;
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                    float power = fadeOut ? strength * (1f - t) : strength;
                    offset = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0) * power;
                    if (snapping) offset = new Vector3(Mathf.Round(offset.x), Mathf.Round(offset.y), 0);
                }
                target.localPosition = start + offset;
            }), duration, target).SetEase(Ease.Linear);
        }

        /// <summary>
        /// The snapping flag is ignored here, so positions are not rounded to whole numbers as
        /// DOTween does when snapping is true.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = default;
            return DOTween.Add(new Tweener(() => start = target.rotation,
                (t, loop) => target.rotation = Quaternion.Slerp(start, endValue, t)), duration, target);
        }

        // Moves to endValue in numJumps arcs, each jumpPower high.
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // As with DOLocalMoveX, snapping is accepted but never applied.
            Vector3 start = default;
            return DOTween.Add(new Tweener(() => start = target.localPosition, (t, loop) =>
            {
                float f = t * numJumps % 1f;
                target.localPosition = Vector3.LerpUnclamped(start, endValue, t) + Vector3.up * (jumpPower * 4f * f * (1f - f));
            }), duration, target);
        }

        // Moves through the waypoints from where the target is, at an even speed; CatmullRom goes through them on a
        // smooth curve (each segment measured in resolution steps). The path modes (how the target faces) are not applied.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] waypoints = (Vector3[])path.Clone();
            Vector3[] points = null;
            float[] lengths = null;
            return DOTween.Add(new Tweener(() =>
            {
                points = new Vector3[waypoints.Length + 1];
                points[0] = target.position;
                waypoints.CopyTo(points, 1);
                lengths = new float[points.Length - 1];
                int steps = pathType == PathType.CatmullRom ? Math.Max(resolution, 1) : 1;
                for (int i = 0; i < lengths.Length; i++)
                {
                    Vector3 last = points[i];
                    for (int k = 1; k <= steps; k++)
                    {
                        Vector3 next = PathPoint(points, i, (float)k / steps, pathType);
                        lengths[i] += Vector3.Distance(last, next);
                        last = next;
                    }
                }
            }, (t, loop) =>
            {
                if (lengths.Length == 0) return;
                float total = 0;
                foreach (float l in lengths) total += l;
                float at = t * total;
                int i = 0;
                while (i < lengths.Length - 1 && at > lengths[i])
                {
                    at -= lengths[i];
                    i++;
                }
                target.position = PathPoint(points, i, lengths[i] > 0 ? Mathf.Clamp01(at / lengths[i]) : 1f, pathType);
            }), duration, target);
        }

        static Vector3 PathPoint(Vector3[] points, int segment, float t, PathType pathType)
        {
            Vector3 p1 = points[segment], p2 = points[segment + 1];
            if (pathType == PathType.Linear) return Vector3.LerpUnclamped(p1, p2, t);
            Vector3 p0 = segment > 0 ? points[segment - 1] : p1;
            Vector3 p3 = segment + 2 < points.Length ? points[segment + 2] : p2;
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        static Tweener Vector(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 start = default;
            return DOTween.Add(new Tweener(() => start = get(), (t, loop) => set(Vector3.LerpUnclamped(start, end, t))), duration, target);
        }

        // Tweens one axis of a vector property, leaving the others as they are.
        static Tweener Axis(Transform target, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration)
        {
            float start = 0;
            return DOTween.Add(new Tweener(() => start = get()[axis], (t, loop) =>
            {
                Vector3 v = get();
                v[axis] = Mathf.LerpUnclamped(start, end, t);
                set(v);
            }), duration, target);
        }
    }

    static class Easing
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return Mathf.Pow(t, 4);
                case Ease.OutQuart: return 1 - Mathf.Pow(1 - t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return Mathf.Pow(t, 5);
                case Ease.OutQuint: return 1 - Mathf.Pow(1 - t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t == 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
                case Ease.InOutExpo: return t == 0 || t == 1 ? t : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - Mathf.Pow(-2 * t + 2, 2)) + 1) / 2;
                case Ease.InBack: return (Back + 1) * t * t * t - Back * t * t;
                case Ease.OutBack: return 1 + (Back + 1) * Mathf.Pow(t - 1, 3) + Back * Mathf.Pow(t - 1, 2);
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2 * t) / 2 : (1 + Evaluate(Ease.OutBack, 2 * t - 1)) / 2;
                case Ease.InElastic: return 1 - Evaluate(Ease.OutElastic, 1 - t);
                case Ease.OutElastic: return t == 0 || t == 1 ? t : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * 2 * Mathf.PI / 3) + 1;
                case Ease.InOutElastic: return t < 0.5f ? Evaluate(Ease.InElastic, 2 * t) / 2 : (1 + Evaluate(Ease.OutElastic, 2 * t - 1)) / 2;
                case Ease.InBounce: return 1 - Evaluate(Ease.OutBounce, 1 - t);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                case Ease.InOutBounce: return t < 0.5f ? Evaluate(Ease.InBounce, 2 * t) / 2 : (1 + Evaluate(Ease.OutBounce, 2 * t - 1)) / 2;
                default: return Evaluate(Ease.OutQuad, t);
            }
        }

        static float InOut(float t, float p) => t < 0.5f ? Mathf.Pow(2, p - 1) * Mathf.Pow(t, p) : 1 - Mathf.Pow(-2 * t + 2, p) / 2;
    }
}
