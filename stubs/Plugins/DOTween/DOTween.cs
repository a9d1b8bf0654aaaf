// Stand-in for the DOTween plug-in: the tweens the program calls (DOFade, DOScale, DOSizeDelta, DOAnchorPos,
// DOAnchorPosX), run linearly over the engine's frames by one hidden runner object, with OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback onComplete;

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal abstract bool Alive();
        internal abstract void Begin();
        internal abstract void Apply(float t);
        internal float duration, elapsed;
        internal bool started;
    }

    public sealed class Tweener : Tween
    {
        private readonly UnityEngine.Object _target;
        private readonly Func<Vector3> _get;
        private readonly Action<Vector3> _set;
        private readonly Vector3 _end;
        private Vector3 _start;

        internal Tweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            _target = target; _get = get; _set = set; _end = end; this.duration = duration;
        }

        internal override bool Alive() { return _target != null; }
        internal override void Begin() { _start = _get(); }
        internal override void Apply(float t) { _set(Vector3.LerpUnclamped(_start, _end, t)); }
    }

    // Drives every tween from the Update of a hidden "[DOTween]" scene object, made on demand (again after
    // the loop's Reset has destroyed it). The loop counts as busy while a tween runs.
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static TweenRunner _runner;
        private static bool _checkAdded;

        internal static Tweener Add(Tweener tween)
        {
            if (!_checkAdded) { _checkAdded = true; EngineHost.Loop.AddBusyCheck(() => Tweens.Count > 0); }
            if (_runner == null)
            {
                Tweens.Clear();
                _runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            Tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (var tween in Tweens.ToArray())
            {
                if (!Tweens.Contains(tween)) continue; // killed by an earlier callback this frame
                if (!tween.Alive()) { Tweens.Remove(tween); continue; } // target destroyed: killed silently
                if (!tween.started) { tween.started = true; tween.Begin(); }
                tween.elapsed += Time.deltaTime;
                // Progress is elapsed time over duration, capped at 1, with no easing. Real
                // DOTween eases by default with Ease.OutQuad, so here motion is even where the
                // plug-in would start fast and slow down.
                float t = tween.duration <= 0 ? 1 : Math.Min(1f, tween.elapsed / tween.duration);
                tween.Apply(t);
                if (t >= 1)
                {
                    Tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }

        private void OnDestroy()
        {
            if (_runner == this) { _runner = null; Tweens.Clear(); }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(target, () => new Vector3(target.alpha, 0, 0),
                v => target.alpha = v.x, new Vector3(endValue, 0, 0), duration));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(target, () => new Vector3(target.anchoredPosition.x, 0, 0),
                v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y), new Vector3(endValue, 0, 0), duration));
        }
    }
}
