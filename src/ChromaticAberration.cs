using UnityEngine;

// Camera effect: PlayTween raises the aberration to its peak, then it fades back to none.
public class ChromaticAberration : MonoBehaviour
{
    public float peakIntensity = 1f;
    public float duration = 0.3f;
    public float intensity;

    private float timeLeft;

    public void PlayTween()
    {
        timeLeft = duration;
        intensity = peakIntensity;
    }

    void Update()
    {
        if (timeLeft <= 0)
            return;

        timeLeft -= Time.deltaTime;
        // Fades linearly: with duration 0.3, 0.15 s left gives half of peakIntensity. It never
        // drops below zero.
        intensity = peakIntensity * Mathf.Max(timeLeft, 0) / duration;
    }
}
