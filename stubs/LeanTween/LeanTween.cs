// Stand-in for LeanTween: tweens of values, positions, scales, alpha and rotations over frame time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeOutQuad, easeInSine, easeOutSine, easeInOutSine, easeInOutCubic, easeOutQuint, easeOutBack, easeOutBounce, easeOutElastic, easeInOutElastic }

public class LTDescr
{
    internal GameObject target;
    internal Func<Vector3> read;
    internal Action<Vector3> write;
    internal Vector3 from, to;
    internal bool hasFrom, begun, ignoreTimeScale;
    internal float time, delay, passed;
    internal int loops = 1;
    internal bool pingPong;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;

    public int uniqueId { get; internal set; }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
    public LTDescr setEaseInOutCubic() { return setEase(LeanTweenType.easeInOutCubic); }
    public LTDescr setEaseInOutElastic() { return setEase(LeanTweenType.easeInOutElastic); }
    public LTDescr setEaseInOutSine() { return setEase(LeanTweenType.easeInOutSine); }
    public LTDescr setEaseInSine() { return setEase(LeanTweenType.easeInSine); }
    public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
    public LTDescr setEaseOutBounce() { return setEase(LeanTweenType.easeOutBounce); }
    public LTDescr setEaseOutQuad() { return setEase(LeanTweenType.easeOutQuad); }
    public LTDescr setEaseOutQuint() { return setEase(LeanTweenType.easeOutQuint); }
    public LTDescr setEaseOutSine() { return setEase(LeanTweenType.easeOutSine); }
    public LTDescr setFrom(float from) { return setFrom(new Vector3(from, from, from)); }
    public LTDescr setFrom(Vector3 from) { this.from = from; hasFrom = true; return this; }
    public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }

    /// <summary>Back and forth; loops below 1 repeat for ever.</summary>
    public LTDescr setLoopPingPong(int loops) { pingPong = true; this.loops = loops < 1 ? -1 : loops * 2; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    /// <summary>Moves the tween on by dt; false once it has finished.</summary>
    internal bool Update(float dt)
    {
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0) return true;
            dt = -delay;
        }
        if (!begun)
        {
            begun = true;
            if (!hasFrom) from = read();
        }
        passed += dt;
        float t = time <= 0 ? 1f : Mathf.Min(passed / time, 1f);
        float e = LeanTween.Ease(ease, t);
        write(from + (to - from) * e);
        if (t < 1f) return true;
        if (loops > 0) loops--;
        if (loops != 0)
        {
            passed = 0;
            if (pingPong)
            {
                Vector3 swap = from;
                from = to;
                to = swap;
            }
            return true;
        }
        onComplete?.Invoke();
        return false;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int nextId = 1;
    static bool paused;

    static LeanTween()
    {
        Engine.Step += Update;
        Engine.SceneUnloading += () => { tweens.Clear(); paused = false; };
    }

    static void Update()
    {
        if (paused) return;
        foreach (var tween in tweens.ToList())
        {
            if (!tweens.Contains(tween)) continue;
            if (tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            bool running;
            try
            {
                running = tween.Update(tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            catch (Exception e)
            {
                Engine.Errors.Add(e);
                Console.WriteLine("Exception in tween: " + e);
                running = false;
            }
            if (!running) tweens.Remove(tween);
        }
    }

    static LTDescr Add(GameObject target, Func<Vector3> read, Action<Vector3> write, Vector3 to, float time)
    {
        var tween = new LTDescr { target = target, read = read, write = write, to = to, time = time, uniqueId = nextId++ };
        // The list has no cap here; LeanTween holds 400 tweens unless init sets another size, and
        // logs an error once they are all in use.
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, () => new Vector3(from, 0, 0), v => callOnUpdate(v.x), new Vector3(to, 0, 0), time).setFrom(from);
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(rectTransform.gameObject, () => rectTransform.anchoredPosition, v => rectTransform.anchoredPosition = v, to, time);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => t.localPosition, v => t.localPosition = v, to, time);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => new Vector3(t.localPosition.y, 0, 0), v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z), new Vector3(to, 0, 0), time);
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => new Vector3(t.position.x, 0, 0), v => t.position = new Vector3(v.x, t.position.y, t.position.z), new Vector3(to, 0, 0), time);
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => new Vector3(t.position.y, 0, 0), v => t.position = new Vector3(t.position.x, v.x, t.position.z), new Vector3(to, 0, 0), time);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => t.localScale, v => t.localScale = v, to, time);
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) { return scale(rectTransform.gameObject, to, time); }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => new Vector3(t.localScale.y, 0, 0), v => t.localScale = new Vector3(t.localScale.x, v.x, t.localScale.z), new Vector3(to, 0, 0), time);
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v.x, v.y, v.z), to, time);
    }

    /// <summary>The alpha of the object's canvas group, or else of its graphic.</summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        var group = rectTransform.GetComponent<CanvasGroup>();
        var graphic = rectTransform.GetComponent<Graphic>();
        return Add(rectTransform.gameObject,
            () => new Vector3(group != null ? group.alpha : graphic != null ? graphic.color.a : 1f, 0, 0),
            v =>
            {
                if (group != null) group.alpha = v.x;
                else if (graphic != null) graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, v.x);
            },
            new Vector3(to, 0, 0), time);
    }

    public static void cancel(GameObject gameObject) { tweens.RemoveAll(t => t.target == gameObject); }
    public static void cancel(RectTransform rectTransform) { cancel(rectTransform.gameObject); }
    public static void cancel(int uniqueId) { tweens.RemoveAll(t => t.uniqueId == uniqueId); }
    public static void cancelAll() { tweens.Clear(); }
    /// <summary>
    /// One flag stops every tween here, even those added after the call; LeanTween's pauseAll
    /// pauses only the tweens that exist at that moment, so tweens made later still run.
    /// </summary>
    public static void pauseAll() { paused = true; }
    public static void resumeAll() { paused = false; }

    internal static float Ease(LeanTweenType ease, float t)
    {
        const float c1 = 1.70158f, c3 = c1 + 1f, c4 = 2f * Mathf.PI / 3f, c5 = 2f * Mathf.PI / 4.5f;
        switch (ease)
        {
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
            case LeanTweenType.easeOutQuint: return 1f - (float)Math.Pow(1f - t, 5);
            case LeanTweenType.easeOutBack: return 1f + c3 * (float)Math.Pow(t - 1f, 3) + c1 * (float)Math.Pow(t - 1f, 2);
            case LeanTweenType.easeOutBounce: return Bounce(t);
            case LeanTweenType.easeOutElastic: return t <= 0 || t >= 1 ? t : (float)Math.Pow(2, -10 * t) * Mathf.Sin((t * 10f - 0.75f) * c4) + 1f;
            case LeanTweenType.easeInOutElastic:
                if (t <= 0 || t >= 1) return t;
                return t < 0.5f ? -((float)Math.Pow(2, 20 * t - 10) * Mathf.Sin((20f * t - 11.125f) * c5)) / 2f
                                : (float)Math.Pow(2, -20 * t + 10) * Mathf.Sin((20f * t - 11.125f) * c5) / 2f + 1f;
            default: return t;
        }
    }

    static float Bounce(float t)
    {
        const float n1 = 7.5625f, d1 = 2.75f;
        if (t < 1f / d1) return n1 * t * t;
        if (t < 2f / d1) return n1 * (t -= 1.5f / d1) * t + 0.75f;
        if (t < 2.5f / d1) return n1 * (t -= 2.25f / d1) * t + 0.9375f;
        return n1 * (t -= 2.625f / d1) * t + 0.984375f;
    }
}
