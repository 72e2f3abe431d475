// Stand-in for DOTween (tween library, not served by any registry): tweens, sequences and their runner.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public object id;
        internal TweenCallback onComplete;
        internal int loops = 1, loopsDone;
        internal bool killed;
        internal float time;
        internal abstract float Duration { get; }
        internal abstract bool Goto(float t);
        internal virtual void Rewind() { }
        internal Tween() { TweenRunner.Active.Add(this); }

        internal void Step(float dt)
        {
            time += dt;
            while (!killed)
            {
                if (!Goto(Math.Min(time, Duration))) { killed = true; return; }
                if (killed || time < Duration) return;
                if (loops > 0 && ++loopsDone >= loops) { killed = true; onComplete?.Invoke(); return; }
                time -= Duration;
                Rewind();
                if (Duration <= 0) return;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly object target;
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;
        internal Tweener(object target, float duration, Func<Action<float>> setup) { this.target = target; this.duration = duration; this.setup = setup; }
        internal override float Duration => duration;

        internal override bool Goto(float t)
        {
            if (target is UnityEngine.Object o && o == null) return false;
            apply ??= setup();
            float p = duration <= 0 ? 1 : t / duration;
            // Every tween here uses OutQuad, DOTween's default ease, and this stub offers no
            // SetEase to change it.
            apply(1 - (1 - p) * (1 - p));
            return true;
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback cb)> steps = new();
        float length;
        int cursor;
        internal override float Duration => length;
        internal override void Rewind() => cursor = 0;

        public Sequence Append(Tween t)
        {
            TweenRunner.Active.Remove(t);
            steps.Add((length, t, null));
            length += t.Duration;
            return this;
        }
        public Sequence AppendInterval(float d) { length += d; return this; }
        public Sequence AppendCallback(TweenCallback cb) { steps.Add((length, null, cb)); return this; }

        internal override bool Goto(float t)
        {
            for (; cursor < steps.Count && !killed; cursor++)
            {
                var s = steps[cursor];
                if (t < s.at) break;
                if (s.tween == null) { s.cb?.Invoke(); continue; }
                if (!s.tween.Goto(Math.Min(t - s.at, s.tween.Duration))) return false;
                if (t < s.at + s.tween.Duration) break;
            }
            return true;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
        /// <summary>
        /// Only tweens whose id matches are killed, not tweens on a matching target as DOTween's
        /// Kill also does, and there is no complete argument, so onComplete never fires.
        /// </summary>
        public static void Kill(object id)
        {
            foreach (var t in TweenRunner.Active)
                if (ReferenceEquals(t.id, id) || (id != null && id is not UnityEngine.Object && id.Equals(t.id))) t.killed = true;
            if (!TweenRunner.Advancing) TweenRunner.Active.RemoveAll(t => t.killed);
        }
    }

    internal static class TweenRunner
    {
        internal static readonly List<Tween> Active = new();
        internal static bool Advancing;

        internal static void Advance(float dt)
        {
            Advancing = true;
            try { foreach (var t in Active.ToArray()) if (!t.killed) t.Step(dt); }
            finally { Advancing = false; Active.RemoveAll(t => t.killed); }
        }

        internal static void Clear() { Active.ForEach(t => t.killed = true); Active.Clear(); }
    }
}
