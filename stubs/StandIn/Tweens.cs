// Stand-in for LeanTween and iTween: tweens interpolate over simulated time (easing is accepted and
// eases linearly) and call their completion at the end; ShakePosition jitters and restores.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace StandIn
{
    internal static class Tweens
    {
        private static readonly List<LTDescr> running = new List<LTDescr>();

        internal static LTDescr Start(UnityEngine.Object target, float time, Action<float> step)
        {
            var tween = new LTDescr { target = target, duration = time, step = step };
            running.Add(tween);
            return tween;
        }

        internal static void Tick()
        {
            foreach (var tween in running.ToArray())
            {
                if (tween.target == null) { running.Remove(tween); continue; }
                tween.elapsed += Time.deltaTime;
                float t = tween.duration <= 0 ? 1 : Mathf.Clamp01(tween.elapsed / tween.duration);
                Host.Guard(() => tween.step(t));
                if (t < 1) continue;
                running.Remove(tween);
                if (tween.onComplete != null) Host.Guard(tween.onComplete);
            }
        }

        internal static void Clear() => running.Clear();
    }
}

public enum LeanTweenType { notUsed, linear, easeInOutCirc }

public class LTDescr
{
    internal UnityEngine.Object target;
    internal float duration, elapsed;
    internal Action<float> step;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType) => this;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var from = gameObject.transform.localScale;
        return Tweens.Start(gameObject, time, t => gameObject.transform.localScale = Vector3.Lerp(from, to, t));
    }
}

public static class LeanTweenExtensions
{
    public static LTDescr LeanMove(this Transform transform, Vector3 to, float time)
    {
        var from = transform.position;
        return Tweens.Start(transform, time, t => transform.position = Vector3.Lerp(from, to, t));
    }

    public static LTDescr LeanMoveLocalX(this Transform transform, float to, float time)
    {
        var from = transform.localPosition;
        return Tweens.Start(transform, time, t => transform.localPosition = new Vector3(from.x + (to - from.x) * t, transform.localPosition.y, transform.localPosition.z));
    }

    public static LTDescr LeanMoveLocalY(this Transform transform, float to, float time)
    {
        var from = transform.localPosition;
        return Tweens.Start(transform, time, t => transform.localPosition = new Vector3(transform.localPosition.x, from.y + (to - from.y) * t, transform.localPosition.z));
    }

    public static LTDescr LeanAlpha(this CanvasGroup group, float to, float time)
    {
        float from = group.alpha;
        return Tweens.Start(group, time, t => group.alpha = from + (to - from) * t);
    }
}

public static class iTween
{
    private static readonly System.Random random = new System.Random(1);

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        var home = target.transform.localPosition;
        // Jitters x and y only, drawing from a fixed-seed generator so runs repeat, while iTween
        // shakes all three axes with Unity's random values.
        Tweens.Start(target, time, t => target.transform.localPosition = t >= 1 ? home
            : home + new Vector3(amount.x * (float)(random.NextDouble() * 2 - 1), amount.y * (float)(random.NextDouble() * 2 - 1), 0));
    }
}
