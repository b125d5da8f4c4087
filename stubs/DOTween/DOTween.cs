// Stands in for DOTween (namespace DG.Tweening), the tween library: tweens, sequences, eases, their settings
// as extension methods that accept a null tween, and the Transform shortcuts. Tweens advance once a frame
// by Time.deltaTime, from UnityEngine.Engine.Tick.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening;

public delegate T DOGetter<out T>();
public delegate void DOSetter<in T>(T value);
public delegate void TweenCallback();

public enum Ease { Linear, OutQuad }

public abstract class Tween
{
    internal TweenCallback onComplete, onStepComplete;
    internal int loops = 1, doneLoops;
    internal bool started, complete, killed, nested;
    internal UnityEngine.Object target; // a shortcut's transform: the tween dies with it

    internal bool Active => !complete && !killed;
    // Starts a loop cycle; the first one reads the start values.
    internal abstract void CycleStart(bool first);
    // Moves the cycle on by dt; once it ends (end values set) gives the time left over, else -1.
    internal abstract float StepCycle(float dt);

    // Moves on by dt; gives the time left over once the last loop ended, else -1.
    internal float Advance(float dt)
    {
        if (!Active) return dt;
        if (target is not null && target == null) { killed = true; return dt; }
        if (!started) { started = true; CycleStart(true); }
        while (true)
        {
            float left = StepCycle(dt);
            if (left < 0) return -1;
            doneLoops++;
            onStepComplete?.Invoke();
            if (!Active) return -1;
            if (loops >= 0 && doneLoops >= loops) { complete = true; onComplete?.Invoke(); return left; }
            if (loops < 0 && left >= dt) return -1; // an endless loop of zero length: one cycle a frame
            CycleStart(false);
            dt = left;
        }
    }

    internal void Stop(bool toEnd)
    {
        if (!Active) return;
        if (toEnd)
        {
            if (!started) { started = true; CycleStart(true); }
            StepCycle(float.PositiveInfinity);
            complete = true;
            onComplete?.Invoke();
        }
        killed = true;
        if (this is Sequence s) foreach (Tween t in s.items) t.killed = true;
    }
}

public class Tweener : Tween
{
    internal float duration;
    double elapsed;
    internal Ease ease = Ease.OutQuad;
    internal AnimationCurve curve;
    internal Action begin, finish; // read the start value; set the end value exactly
    internal Action<float> set;    // set start + (end - start) * k

    internal override void CycleStart(bool first)
    {
        elapsed = 0;
        if (first) begin?.Invoke();
    }

    internal override float StepCycle(float dt)
    {
        elapsed += dt;
        // The tolerance lets n frames of duration / n end the tween despite float rounding.
        if (elapsed + 1e-5 * Math.Max(1, duration) < duration) { set(Ratio((float)(elapsed / duration))); return -1; }
        if (curve != null && curve.Evaluate(1) != 1) set(curve.Evaluate(1)); else finish();
        return (float)Math.Max(0, elapsed - duration);
    }

    float Ratio(float t) => curve != null ? curve.Evaluate(t) : ease == Ease.Linear ? t : t * (2 - t); // else OutQuad
}

// Plays its tweens one after another; each loop restarts them, and each reads its start value again.
public class Sequence : Tween
{
    internal readonly List<Tween> items = new List<Tween>();
    int current;

    internal override void CycleStart(bool first)
    {
        current = 0;
        if (!first) foreach (Tween t in items) { t.started = t.complete = false; t.doneLoops = 0; }
    }

    internal override float StepCycle(float dt)
    {
        for (; current < items.Count; current++)
            if ((dt = items[current].Advance(dt)) < 0) return -1;
        return dt;
    }
}

public static class DOTween
{
    static readonly List<Tween> running = new List<Tween>();

    static DOTween() { Engine.Tick += Update; }

    // A tween whose setter or callback throws is killed; the others still run, then the error goes
    // on to the engine, which logs it.
    static void Update()
    {
        float dt = Time.deltaTime;
        List<Exception> errors = null;
        foreach (Tween t in running.ToArray())
        {
            try { t.Advance(dt); }
            catch (Exception e) { t.killed = true; (errors ??= new List<Exception>()).Add(e); }
        }
        running.RemoveAll(t => !t.Active);
        if (errors?.Count == 1) ExceptionDispatchInfo.Capture(errors[0]).Throw();
        if (errors != null) throw new AggregateException(errors);
    }

    internal static T Add<T>(T t) where T : Tween { running.Add(t); return t; }
    internal static void Remove(Tween t) => running.Remove(t);

    public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
        Make(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
    public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
        Make(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
    public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
        Make(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
    public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
        Make(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);

    internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
    {
        T start = default;
        return Add(new Tweener
        {
            duration = duration,
            begin = () => start = getter(),
            set = k => setter(lerp(start, endValue, k)),
            finish = () => setter(endValue),
        });
    }

    public static Sequence Sequence() => Add(new Sequence());

    public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
}

public static class TweenSettingsExtensions
{
    public static T SetEase<T>(this T t, Ease ease) where T : Tween
    {
        if (t is Tweener w) { w.ease = ease; w.curve = null; }
        return t;
    }

    // value = start + (end - start) * curve(t), unclamped.
    public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
    {
        if (t is Tweener w) w.curve = curve;
        return t;
    }

    // -1 loops forever (not inside a sequence, where it plays once).
    public static T SetLoops<T>(this T t, int loops) where T : Tween
    {
        if (t != null) t.loops = loops < 0 && !t.nested ? -1 : Math.Max(1, loops);
        return t;
    }

    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
    {
        if (t != null) t.onComplete = action;
        return t;
    }

    // Called at the end of each loop cycle, the last one included (before OnComplete).
    public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
    {
        if (t != null) t.onStepComplete = action;
        return t;
    }

    // The sequence takes the tween over and plays it after the ones appended before.
    public static Sequence Append(this Sequence s, Tween t)
    {
        if (s == null || t == null || t == s || t.nested) return s;
        DOTween.Remove(t);
        t.nested = true;
        if (t.loops < 0) t.loops = 1;
        s.items.Add(t);
        return s;
    }
}

public static class TweenExtensions
{
    // complete = true jumps to the end first and fires OnComplete.
    public static void Kill(this Tween t, bool complete = false) => t?.Stop(complete);

    public static CustomYieldInstruction WaitForCompletion(this Tween t) => t == null ? null : new WaitForTween(t);

    class WaitForTween : CustomYieldInstruction
    {
        readonly Tween tween;
        public WaitForTween(Tween t) { tween = t; }
        public override bool keepWaiting => tween.Active;
    }
}

public static class ShortcutExtensions
{
    public static Tweener DOMoveX(this Transform t, float endValue, float duration) => On(t,
        DOTween.To(() => t.position.x, v => { Vector3 p = t.position; p.x = v; t.position = p; }, endValue, duration));
    public static Tweener DOMoveY(this Transform t, float endValue, float duration) => On(t,
        DOTween.To(() => t.position.y, v => { Vector3 p = t.position; p.y = v; t.position = p; }, endValue, duration));
    public static Tweener DOMoveZ(this Transform t, float endValue, float duration) => On(t,
        DOTween.To(() => t.position.z, v => { Vector3 p = t.position; p.z = v; t.position = p; }, endValue, duration));

    public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => On(t,
        DOTween.To(() => t.localScale, v => t.localScale = v, endValue, duration));

    // Slerps from the rotation at the start to Quaternion.Euler(endValue), the shorter way round.
    public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
    {
        Quaternion from = Quaternion.identity, to = Quaternion.Euler(endValue);
        return On(t, DOTween.Add(new Tweener
        {
            duration = duration,
            begin = () => from = t.rotation,
            set = k => t.rotation = Quaternion.SlerpUnclamped(from, to, k),
            finish = () => t.rotation = to,
        }));
    }

    // Turns to a new random offset of `strength` degrees (less and less when fadeOut) vibrato times a
    // second, linearly, and ends at the rotation it started from. randomness is accepted and not used.
    public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10,
        float randomness = 90, bool fadeOut = true)
    {
        int n = Math.Max(2, (int)Math.Round(vibrato * duration));
        Vector3[] offsets = new Vector3[n + 1];
        Quaternion from = Quaternion.identity;
        return On(t, DOTween.Add(new Tweener
        {
            duration = duration,
            ease = Ease.Linear,
            begin = () =>
            {
                from = t.rotation;
                for (int i = 1; i < n; i++) offsets[i] = RandomDirection() * strength * (fadeOut ? 1 - (float)i / n : 1);
            },
            set = k =>
            {
                float s = Mathf.Clamp01(k) * n;
                int i = Math.Min((int)s, n - 1);
                t.rotation = from * Quaternion.Euler(Vector3.LerpUnclamped(offsets[i], offsets[i + 1], s - i));
            },
            finish = () => t.rotation = from,
        }));
    }

    static Vector3 RandomDirection()
    {
        Vector3 v;
        do v = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
        while (v.sqrMagnitude < 0.01f || v.sqrMagnitude > 1f);
        return v.normalized;
    }

    static Tweener On(Transform t, Tweener w)
    {
        w.target = t;
        return w;
    }
}
