// Stand-in for the DOTween tween library: anchored-position tweens on RectTransform, moved linearly
// over their duration on the stand-in engine's frames (Player.Step calls DOTween.Update).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Yoyo }

    public class Tweener
    {
        internal Action<float> setter;
        internal float from, to, duration, elapsed;
        int loops = 1, loopsDone;
        TweenCallback onStepComplete, onComplete;

        /// <summary>With Yoyo, each loop goes the other way: there, back, there… loops times in all.</summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }

        public Tweener OnStepComplete(TweenCallback action)
        {
            onStepComplete = action;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Advances the tween; returns false once it has completed.</summary>
        internal bool Update(float deltaTime)
        {
            elapsed += deltaTime;
            while (elapsed >= duration)
            {
                elapsed -= duration;
                loopsDone++;
                setter(loopsDone % 2 == 1 ? to : from);
                onStepComplete?.Invoke();
                if (loopsDone == loops)
                {
                    onComplete?.Invoke();
                    return false;
                }
            }
            float t = elapsed / duration;
            // Progress is linear for every tween, while DOTween's default ease is OutQuad, so
            // mid-tween positions differ from the real library.
            setter(loopsDone % 2 == 0 ? from + (to - from) * t : to + (from - to) * t);
            return true;
        }
    }

    public static class DOTween
    {
        internal static List<Tweener> tweens = new List<Tweener>();

        /// <summary>
        /// Does nothing in this stub, whereas DOTween's Init sets up its tween manager and
        /// settings.
        /// </summary>
        public static void Init() { }

        internal static Tweener Add(float from, float to, float duration, Action<float> setter)
        {
            var tween = new Tweener { from = from, to = to, duration = duration, setter = setter };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.Update(deltaTime))
                    tweens.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            DOTween.Add(target.anchoredPosition.x, endValue, duration, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y));

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            DOTween.Add(target.anchoredPosition.y, endValue, duration, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y));
    }
}
