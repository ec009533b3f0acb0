/*
 * Offsets the transform's local position by a new random amount every frame until the timer runs
 * out, then puts it back exactly.
 */
using UnityEngine;

// On the camera: Rumble shakes it for a moment around where it stood.
public class ScreenShakeController : MonoBehaviour
{
    public bool enabler = true;
    public float duration = 0.2f;
    public float magnitude = 0.15f;

    private float timeLeft;
    private Vector3 restPosition;

    public void Rumble()
    {
        if (!enabler)
            return;

        // A Rumble during a shake only restarts the timer, because capturing the position now
        // would save a shaken offset as the rest position and drift the camera.
        if (timeLeft <= 0)
            restPosition = transform.localPosition;

        timeLeft = duration;
    }

    void LateUpdate()
    {
        if (timeLeft <= 0)
            return;

        timeLeft -= Time.deltaTime;

        if (timeLeft > 0)
            transform.localPosition = restPosition + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
        else
            transform.localPosition = restPosition;
    }
}
