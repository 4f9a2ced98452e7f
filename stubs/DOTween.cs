// Replaces DOTween (DG.Tweening), which cannot be had here: a small tween engine written from the
// game's calls. Each tween moves its value from where it starts to its end over its duration in
// scaled time, along its ease (linear unless set), then calls its OnComplete. A hidden behaviour,
// made on first use in each scene, advances the tweens once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine }

    public class Tweener
    {
        internal object target;
        internal Action<float> setter;
        internal float start, end, duration, elapsed;
        internal Ease ease;
        internal Action onComplete;

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        // Moves the value on by deltaTime; true once the tween has ended.
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            float t = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
            setter?.Invoke(start + (end - start) * (ease == Ease.InSine ? 1f - MathF.Cos(t * MathF.PI / 2f) : t));
            return t >= 1f;
        }
    }

    public static class DOTween
    {
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return TweenRunner.Add(new Tweener { setter = setter, start = getter(), end = endValue, duration = duration });
        }

        public static bool IsTweening(object target) => TweenRunner.runner && TweenRunner.runner.tweens.Exists(t => t.target == target);
    }

    public static class DOVirtual
    {
        public static Tweener DelayedCall(float delay, Action callback)
        {
            return TweenRunner.Add(new Tweener { duration = delay, onComplete = callback });
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Stops the target's tweens where they are; returns how many.</summary>
        public static int DOKill(this Component target)
        {
            return TweenRunner.runner ? TweenRunner.runner.tweens.RemoveAll(t => ReferenceEquals(t.target, target)) : 0;
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            Tweener tween = DOTween.To(() => target.value, value => target.value = value, endValue, duration);
            tween.target = target;
            return tween;
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        internal static TweenRunner runner;
        internal readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(Tweener tween)
        {
            if (!runner)
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            runner.tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
                if (tweens.Contains(tween) && tween.Advance(Time.deltaTime))
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
        }
    }
}
