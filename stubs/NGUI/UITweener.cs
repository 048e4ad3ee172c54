// Stand-in for NGUI (the UI library is not here): tweens and the spring that scrolls a panel. They run over the
// engine's frames on real time, as NGUI's IgnoreTimeScale does, and finish on their own. Only TweenColor has values to
// move (its Begin sets them): no file sets another tween's from or to, so the others only keep time.
using System;
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
    float mTimeStart;

    protected virtual void OnEnable() { mTimeStart = Time.realtimeSinceStartup; }

    /// <summary>Real time since the last call (or since enabled), at most one second.</summary>
    protected float UpdateRealTimeDelta()
    {
        float now = Time.realtimeSinceStartup, delta = now - mTimeStart;
        mTimeStart = now;
        return delta < 0f ? 0f : delta > 1f ? 1f : delta;
    }
}

public abstract class UITweener : IgnoreTimeScale
{
    public enum Style { Once, Loop, PingPong }

    /// <summary>Set by the game when a screen starts and when it puts Time.timeScale back to 1. Tweens here run on
    /// real time whatever the time scale, so they need no re-basing then.</summary>
    public static bool hasInit, virgin;

    public Style tweenStyle = Style.Once;
    public float delay, duration = 1f;
    /// <summary>The screen whose UI this tween belongs to (the game's own member); it gets callWhenFinished(this tween)
    /// when a one-shot tween ends.</summary>
    public GameObject tweenGroup;
    public string callWhenFinished;
    float mFactor, mDirection = 1f, mStartTime;
    bool mStarted;

    public float fDurationTime { get { return duration; } set { duration = value; } }

    void Update()
    {
        float delta = UpdateRealTimeDelta(), time = Time.realtimeSinceStartup;
        if (!mStarted) { mStarted = true; mStartTime = time + delay; }
        if (time < mStartTime) return;
        mFactor += mDirection * (duration > 0f ? delta / duration : 1f);
        if (tweenStyle == Style.Loop && mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
        else if (tweenStyle == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 1f - (mFactor - (float)Math.Floor(mFactor)) : -mFactor - (float)Math.Floor(-mFactor);
            mDirection = -mDirection;
        }
        if (tweenStyle == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 1f : 0f;
            OnUpdate(mFactor);
            if (tweenGroup != null && !string.IsNullOrEmpty(callWhenFinished))
                tweenGroup.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            // The receiver may have played the tween again.
            if (mFactor == 1f && mDirection > 0f || mFactor == 0f && mDirection < 0f) enabled = false;
        }
        else OnUpdate(mFactor);
    }

    /// <summary>Applies the value at the factor (0 is from, 1 is to).</summary>
    protected abstract void OnUpdate(float factor);

    /// <summary>Plays forward (from to to) or back, from where the tween stands.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    /// <summary>Back to the beginning, the delay counted again; with sample the from value is applied at once.</summary>
    public void Reset(bool sample)
    {
        mStarted = false;
        mFactor = 0f;
        if (sample) OnUpdate(0f);
    }

    internal static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
    internal static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f)); }
}

public class TweenAlpha : UITweener { protected override void OnUpdate(float factor) { } }
public class TweenFOV : UITweener { protected override void OnUpdate(float factor) { } }
public class TweenOrthoSize : UITweener { protected override void OnUpdate(float factor) { } }
public class TweenPosition : UITweener { protected override void OnUpdate(float factor) { } }
public class TweenRotation : UITweener { protected override void OnUpdate(float factor) { } }
public class TweenScale : UITweener { protected override void OnUpdate(float factor) { } }
public class TweenTransform : UITweener { protected override void OnUpdate(float factor) { } }
public class TweenVolume : UITweener { protected override void OnUpdate(float factor) { } }

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    protected override void OnUpdate(float factor)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = new Color(Lerp(from.r, to.r, factor), Lerp(from.g, to.g, factor), Lerp(from.b, to.b, factor), Lerp(from.a, to.a, factor));
    }

    /// <summary>Fades the object's widget from its color to the given one over the duration.</summary>
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tc = go.GetComponent<TweenColor>();
        if (tc == null) tc = go.AddComponent<TweenColor>();
        UIWidget w = go.GetComponent<UIWidget>();
        tc.from = w != null ? w.color : color;
        tc.to = color;
        tc.duration = duration;
        tc.tweenStyle = Style.Once;
        tc.Reset(false);
        tc.Play(true);
        if (duration <= 0f) { tc.OnUpdate(1f); tc.enabled = false; }
        return tc;
    }
}

/// <summary>Eases a panel to a position, scrolling its clip region with it, and disables itself there.</summary>
public class SpringPanel : IgnoreTimeScale
{
    public Vector3 target;
    public float strength = 10f;
    float mThreshold;

    void Update()
    {
        float delta = UpdateRealTimeDelta();
        Vector3 before = transform.localPosition;
        if (mThreshold == 0f) mThreshold = Vector3.Distance(target, before) * 0.005f;
        // NGUI's spring: each millisecond covers strength/1000 of the way left.
        Vector3 after = UITweener.Lerp(before, target, 1f - (float)Math.Pow(1f - 0.001f * strength, Math.Round(delta * 1000f)));
        if (Vector3.Distance(after, target) <= mThreshold) { after = target; enabled = false; }
        UIDraggablePanel.Move(transform, after);
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.mThreshold = 0f;
        sp.enabled = true;
        return sp;
    }
}
