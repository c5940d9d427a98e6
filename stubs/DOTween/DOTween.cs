// Stand-in for DOTween (not its maker's code): tweens and sequences on game time with delay, ease, loops, callbacks and kill.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { InFlash, OutQuad, OutQuart, OutSine }

    public enum LoopType { Restart, Yoyo }

    /// <summary>A tween or sequence. It plays on its own once made (autoplay) and dies with its target.</summary>
    public abstract class Tween
    {
        internal float delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;
        internal bool alive = true, started, inSequence;
        internal UnityEngine.Object target;

        internal abstract float Duration { get; }
        internal virtual void Begin() { }
        /// <summary>Shows the state at a time inside one loop (0 to Duration).</summary>
        internal abstract void Render(float time);

        /// <summary>Moves to a time since the tween was made (delay included).</summary>
        internal void Goto(float time)
        {
            if (!alive)
                return;
            if (target is object && target == null)
            {
                alive = false;
                return;
            }
            elapsed = time;
            float t = time - delay;
            if (t < 0)
                return;
            if (!started)
            {
                started = true;
                Begin();
            }
            float d = Duration;
            bool done = d <= 0 || (loops >= 0 && t >= d * loops);
            int loop = done ? Math.Max(loops, 1) - 1 : (int)(t / d);
            float local = done ? d : t - loop * d;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                local = d - local;
            Render(local);
            if (!done)
                return;
            alive = false;
            onComplete?.Invoke();
        }
    }

    /// <summary>Moves one value from the value it has when the tween starts to an end value.</summary>
    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override float Duration => duration;

        internal override void Begin() => apply = begin();

        internal override void Render(float time) => apply(Eval(ease, duration > 0 ? time / duration : 1f));

        private static float Eval(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.InFlash: return x * x;
                case Ease.OutQuart: return 1 - (1 - x) * (1 - x) * (1 - x) * (1 - x);
                case Ease.OutSine: return MathF.Sin(x * MathF.PI / 2);
                default: return x * (2 - x);
            }
        }
    }

    /// <summary>Tweens and intervals played one after another.</summary>
    public class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        private float length;

        internal override float Duration => length;

        /// <summary>
        /// The Sequence's own ease is not applied here. A nested tween also stops for good once it
        /// ends, so later loops of a looping sequence leave it at its end. DOTween instead eases a
        /// sequence's whole timeline and replays its contents on each loop.
        /// </summary>
        internal override void Render(float time)
        {
            foreach (var (at, tween) in items)
                if (time >= at)
                    tween.Goto(time - at);
        }

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            items.Add((length, t));
            length += t.delay + t.Duration * Math.Max(t.loops, 1);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            length += interval;
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => DOTweenRunner.Add(new Sequence());

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return ShortcutExtensions.Make(null, duration, () =>
            {
                float start = getter();
                return e => setter(start + (endValue - start) * e);
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Tweens already play once made (autoplay), so this only hands the tween back.</summary>
        public static T Play<T>(this T t) where T : Tween => t;

        /// <summary>Stops the tween for good (its nested tweens stop with it); a null tween is ignored. The game
        /// only kills without completing.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            // The complete argument is ignored here. DOTween's Kill(true) first sends the tween to
            // its end and fires OnComplete, while this only stops it.
            if (t != null)
                t.alive = false;
        }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            return DOTweenRunner.Add(new Tweener(target, duration, begin));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float s = target.fillAmount;
                return e => target.fillAmount = s + (endValue - s) * e;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 s = target.localScale;
                return e => target.localScale = s + (endValue - s) * e;
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float s = target.localScale.y;
                return e =>
                {
                    Vector3 v = target.localScale;
                    v.y = s + (endValue - s) * e;
                    target.localScale = v;
                };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                float s = target.localPosition.y;
                return e =>
                {
                    Vector3 v = target.localPosition;
                    float y = s + (endValue - s) * e;
                    v.y = snapping ? MathF.Round(y) : y;
                    target.localPosition = v;
                };
            });
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float s = target.volume;
                return e => target.volume = s + (endValue - s) * e;
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Color s = target.color;
                return e => target.color = Color.Lerp(s, endValue, e);
            });
        }
    }

    /// <summary>The hidden object that moves every running tween each frame by Time.deltaTime. Made on first use and
    /// made again if destroyed (the tweens of a destroyed runner die with it).</summary>
    internal class DOTweenRunner : MonoBehaviour
    {
        private static DOTweenRunner runner;
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
                if (!t.inSequence)
                    t.Goto(t.elapsed + dt);
            tweens.RemoveAll(t => !t.alive || t.inSequence);
        }
    }
}
