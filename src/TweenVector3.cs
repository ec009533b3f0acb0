using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tweens a Vector3 of the transform (local position, local rotation in euler angles or local scale)
/// from 'from' to 'to' in 'duration' seconds, or back from 'to' to 'from', and runs onTweenEnd when it arrives or is stopped.
/// </summary>
public class TweenVector3 : MonoBehaviour
{
    public enum TweenedValue { LocalPosition, LocalEulerAngles, LocalScale }

    public TweenedValue tweenedValue = TweenedValue.LocalPosition;
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;

    public List<EventDelegate> onTweenEnd = new List<EventDelegate>();

    private bool playing = false;
    private bool forward = true;
    private float elapsed = 0f;

    /// <summary>
    /// Restarts from the start of the chosen direction, even mid-tween, and applies the start value
    /// at once.
    /// </summary>
    public void Play(bool forward)
    {
        this.forward = forward;
        elapsed = 0f;
        playing = true;
        Apply(0f);
    }

    /// <summary>
    /// Leaves the value where it is and still runs onTweenEnd. When not playing it returns early,
    /// so callbacks never run twice.
    /// </summary>
    public void Stop()
    {
        if (!playing) return;
        playing = false;
        EventDelegate.Execute(onTweenEnd);
    }

    void Update()
    {
        if (!playing) return;

        elapsed += Time.deltaTime;
        // A duration of zero or less finishes on the first Update. For example, duration 2 after
        // 0.5 s gives a factor of 0.25.
        float factor = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Apply(factor);

        if (factor >= 1f)
        {
            playing = false;
            EventDelegate.Execute(onTweenEnd);
        }
    }

    private void Apply(float factor)
    {
        // Backward uses the same factor, moving from "to" towards "from".
        Vector3 value = forward ? Vector3.Lerp(from, to, factor) : Vector3.Lerp(to, from, factor);

        switch (tweenedValue)
        {
            case TweenedValue.LocalPosition:    transform.localPosition = value; break;
            case TweenedValue.LocalEulerAngles: transform.localEulerAngles = value; break;
            case TweenedValue.LocalScale:       transform.localScale = value; break;
        }
    }
}
