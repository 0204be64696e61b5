// A small replacement for DOTween, which no registry serves: the scale tween that the game uses,
// run by the engine stand-in's frames.
using System;
using UnityEngine;

namespace DG.Tweening;

public delegate void TweenCallback();

public enum Ease
{
    Linear,
    InElastic
}

public class Tweener
{
    Ease ease = Ease.Linear;
    internal TweenCallback onComplete;

    public Tweener SetEase(Ease ease)
    {
        this.ease = ease;
        return this;
    }

    public Tweener OnComplete(TweenCallback action)
    {
        onComplete = action;
        return this;
    }

    /// <summary>
    /// InElastic winds up, overshooting below the start, before it snaps to the end.
    /// </summary>
    internal float Eased(float t)
    {
        if (ease == Ease.Linear || t <= 0 || t >= 1)
            return t;
        return -MathF.Pow(2, 10 * t - 10) * MathF.Sin((t * 10 - 10.75f) * 2 * MathF.PI / 3);
    }
}

public static class ShortcutExtensions
{
    /// <summary>
    /// Scales to endValue over duration seconds as frames pass, then calls OnComplete once.
    /// </summary>
    public static Tweener DOScale(this Transform target, float endValue, float duration)
    {
        Tweener tween = new Tweener();
        Vector3 start = target.localScale;
        float elapsed = 0;
        Engine.tweens.Add(() =>
        {
            elapsed = Math.Min(elapsed + Time.deltaTime, duration);
            target.localScale = start + (Vector3.one * endValue - start) * tween.Eased(elapsed / duration);
            if (elapsed < duration)
                return true;
            tween.onComplete?.Invoke();
            return false;
        });
        return tween;
    }
}
