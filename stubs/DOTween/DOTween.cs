// Stand-in for the DOTween library (DG.Tweening: DOTween.Sequence, Sequence, Tween, SetEase, Ease, LoopType,
// and the Image.DOColor / Material.DOFloat shortcuts), written from the scripts' calls, not from the
// library's sources. Tweens advance by Time.deltaTime on UnityEngine.Host.FrameUpdate, once per frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutExpo, OutBounce }

    public enum LoopType { Restart }

    /// <summary>Something that runs over time: a value tween or a sequence of them. Playing on creation.</summary>
    public abstract class Tween
    {
        // Frame times (0.02 s) are not exact in floats: times this close to a boundary count as on it.
        internal const float Eps = 1e-4f;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal bool killed, playing = true, started;
        internal Sequence owner;

        protected Tween() { DOTween.Register(this); }

        public abstract float Duration();

        /// <summary>Stops the tween for good; with complete, it first jumps to its end.</summary>
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) { Begin(); GoTo(Duration()); }
            killed = true;
            playing = false;
        }

        public Tween Play() { if (!killed) playing = true; return this; }

        public bool IsActive() => !killed;

        public bool IsPlaying() => !killed && playing;

        internal void Begin()
        {
            if (started) return;
            started = true;
            Startup();
        }

        /// <summary>Captures the start value, the first time the tween runs.</summary>
        protected virtual void Startup() { }

        /// <summary>Shows the tween at local time t (0..Duration()).</summary>
        internal abstract void GoTo(float t);

        /// <summary>The target was destroyed: nothing left to move.</summary>
        internal virtual bool TargetGone => false;

        /// <summary>Advances a tween playing on its own; false once it is finished.</summary>
        internal bool Tick(float dt)
        {
            if (killed) return false;
            if (TargetGone) { Kill(); return false; }
            if (!playing) return true;
            Begin();
            float d = Duration();
            elapsed += dt;
            while (elapsed >= d - Eps)
            {
                GoTo(d);
                if (loops > 0 && --loops == 0) { killed = true; playing = false; return false; }
                if (d <= 0f) return true;
                elapsed = Math.Max(0f, elapsed - d);
                if (elapsed < Eps) elapsed = 0f;
            }
            GoTo(elapsed);
            return true;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1f / d) return n * t * t;
                    if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                    if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                    t -= 2.625f / d; return n * t * t + 0.984375f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    /// <summary>Moves one value from where it is when the tween starts to an end value.</summary>
    public class Tweener : Tween
    {
        readonly float _duration;
        readonly Func<Action<float>> _startup;
        readonly UnityEngine.Object _target;
        Action<float> _apply;

        /// <param name="startup">Called once when the tween starts; reads the start value and returns the
        /// setter for an eased progress (0 = start, 1 = end).</param>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            _target = target; _duration = Math.Max(0f, duration); _startup = startup;
        }

        public override float Duration() => _duration;
        protected override void Startup() { _apply = _startup(); }
        internal override bool TargetGone => _target == null;

        internal override void GoTo(float t)
        {
            if (_apply == null || _target == null) return;
            _apply(t >= _duration - Eps ? 1f : Evaluate(ease, t / _duration));
        }
    }

    /// <summary>Tweens and intervals played one after another.</summary>
    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();
        float _duration;

        internal Sequence() { }

        public override float Duration() => _duration;

        /// <summary>Adds t after everything already in the sequence; t no longer plays on its own.</summary>
        public Sequence Append(Tween t)
        {
            if (t == null || t.killed) return this;
            t.owner = this;
            _items.Add(new KeyValuePair<float, Tween>(_duration, t));
            _duration += t.Duration();
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _duration += Math.Max(0f, interval);
            return this;
        }

        internal override void GoTo(float t)
        {
            foreach (var item in _items)
            {
                if (t < item.Key - Eps || item.Value.killed) continue;
                item.Value.Begin();
                item.Value.GoTo(Math.Max(0f, Math.Min(t - item.Key, item.Value.Duration())));
            }
        }

        internal override bool TargetGone
        {
            get
            {
                foreach (var item in _items) if (!item.Value.killed && item.Value.TargetGone) return true;
                return false;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        /// <summary>loops = -1 repeats forever; Restart starts each loop over from the beginning.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills every tween (the host can call it between scenes).</summary>
        public static void KillAll()
        {
            foreach (var t in s_tweens.ToArray()) t.Kill();
            s_tweens.Clear();
        }

        internal static void Register(Tween t)
        {
            s_tweens.Add(t);
            Host.FrameUpdate -= Update;
            Host.FrameUpdate += Update;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in s_tweens.ToArray())
            {
                if (t.owner != null && !t.owner.killed) continue;
                if (t.owner != null || !t.Tick(dt)) s_tweens.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return p => target.color = new Color(from.r + (endValue.r - from.r) * p, from.g + (endValue.g - from.g) * p,
                    from.b + (endValue.b - from.b) * p, from.a + (endValue.a - from.a) * p);
            });

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
            => new Tweener(target, duration, () =>
            {
                float from = target.GetFloat(property);
                return p => target.SetFloat(property, from + (endValue - from) * p);
            });
    }
}
