// Stand-in for DOTween (DG.Tweening): sequences and Transform.DOLocalMove, advanced once per frame by a
// hidden driver object with Time.deltaTime; DOTween's default ease (OutQuad); a tween whose target is
// destroyed is killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool done;

        /// <summary>Moves the tween to the given time; false when its target is gone.</summary>
        internal bool Goto(float time)
        {
            if (done) return true;
            if (!Apply(Math.Min(time, duration))) return false;
            if (time >= duration) done = true;
            return true;
        }

        internal abstract bool Apply(float time);
    }

    public class Tweener : Tween
    {
        readonly Transform target;
        readonly Vector3 endValue;
        Vector3 startValue;
        bool started;

        internal Tweener(Transform target, Vector3 endValue, float duration)
        {
            this.target = target;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override bool Apply(float time)
        {
            if (target == null) return false;
            if (!started) { startValue = target.localPosition; started = true; }
            float t = duration > 0 ? time / duration : 1f;
            float eased = -t * (t - 2f);
            target.localPosition = startValue + (endValue - startValue) * eased;
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        public Sequence Append(Tween t)
        {
            TweenDriver.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(duration, t));
            duration += t.duration;
            return this;
        }

        internal override bool Apply(float time)
        {
            foreach (var item in items)
                if (time >= item.Key && !item.Value.Goto(time - item.Key)) return false;
            return true;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return TweenDriver.Add(new Sequence()); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenDriver.Add(new Tweener(target, endValue, duration));
        }
    }

    /// <summary>The hidden object that advances every live tween once per frame.</summary>
    internal class TweenDriver : MonoBehaviour
    {
        static TweenDriver instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenDriver>();
            }
            instance.tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            if (instance != null) instance.tweens.Remove(t);
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                t.elapsed += Time.deltaTime;
                if (!t.Goto(t.elapsed) || t.done) tweens.Remove(t);
            }
        }
    }
}
