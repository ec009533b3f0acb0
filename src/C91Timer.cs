using UnityEngine;

// Counts the seconds of the level being played (reset by its users).
public class C91Timer : MonoBehaviour
{
    public float seconds;

    void Update()
    {
        // Scaled time, so it stops counting while Time.timeScale is zero.
        seconds += Time.deltaTime;
    }
}
