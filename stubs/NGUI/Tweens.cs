// Stand-in for NGUI's tweens: UITweener, the tweens the game uses and EventDelegate, run by the engine stand-in's frames.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;
    public EventDelegate(Callback call) { callback = call; }
    internal void Execute() { callback(); }
    // Equal when the callbacks have the same target and method, so a new EventDelegate can remove an old one.
    public override bool Equals(object o) { return o is EventDelegate d && Equals(d.callback, callback); }
    public override int GetHashCode() { return callback.GetHashCode(); }
}

/// <summary>
/// While enabled, moves a factor 0..1 in its direction by the unscaled frame time over duration (after delay),
/// and applies from→to at animationCurve(factor). Once ends, disables itself and calls onFinished;
/// Loop wraps around; PingPong turns back at each end.
/// </summary>
public class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public AnimationCurve animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float duration = 1f, delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor, delayLeft = -1;
    bool forward = true;

    void Update()
    {
        float dt = Time.unscaledDeltaTime;
        if (delayLeft < 0) delayLeft = delay;
        if (delayLeft > 0)
        {
            delayLeft -= dt;
            if (delayLeft > 0) return;
            dt = -delayLeft;
            delayLeft = 0;
        }
        float step = duration > 0 ? dt / duration : 1f;
        factor += forward ? step : -step;
        bool end = style == Style.Once && (forward ? factor >= 1 : factor <= 0);
        if (style == Style.Loop && (factor > 1 || factor < 0)) factor -= (float)System.Math.Floor(factor);
        if (style == Style.PingPong && (factor > 1 || factor < 0))
        {
            factor = factor > 1 ? 2 - factor : -factor;
            forward = !forward;
        }
        factor = Mathf.Clamp01(factor);
        Apply(animationCurve.Evaluate(factor));
        if (!end) return;
        enabled = false;
        foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
    }

    protected virtual void Apply(float t) { }

    /// <summary>Back to the start of the current direction, applied at once; the delay starts again.</summary>
    public void ResetToBeginning()
    {
        factor = forward ? 0 : 1;
        delayLeft = -1;
        Apply(animationCurve.Evaluate(factor));
    }

    public void PlayForward() { forward = true; enabled = true; }
    public void PlayReverse() { forward = false; enabled = true; }

    public void SetOnFinished(EventDelegate.Callback del) { SetOnFinished(new EventDelegate(del)); }
    public void SetOnFinished(EventDelegate del) { onFinished.Clear(); onFinished.Add(del); }
    public void AddOnFinished(EventDelegate.Callback del) { onFinished.Add(new EventDelegate(del)); }
    public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float t) { transform.localPosition = Vector3.LerpUnclamped(from, to, t); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Apply(float t) { transform.localScale = Vector3.LerpUnclamped(from, to, t); }
}

/// <summary>Lerps the Euler angles, so 0→360 is a full turn.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float t) { transform.localEulerAngles = Vector3.LerpUnclamped(from, to, t); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void Apply(float t) { GetComponent<UIWidget>().color.a = Mathf.Lerp(from, to, t); }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void Apply(float t) { GetComponent<UIWidget>().color = Color.Lerp(from, to, t); }
}

/// <summary>Plays for its duration; no letters are drawn here.</summary>
public class TweenLetters : UITweener { }
