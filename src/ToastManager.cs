/*
 * Shows a short message by tweening a label in and out. The first instance to wake becomes the
 * static instance that Show uses. Each call restarts the ShowToastNow coroutine, so a new toast
 * cancels a pending one.
 */
using UnityEngine;
using System.Collections;

public class ToastManager : MonoBehaviour
{
    public UILabel label;
    public UIPlayTween tweener;

    public static float DefaultDuration = 1.5f;

    private string message;
    private float duration;
    private float initialDelay;
    private static ToastManager toastSingleton;

    void Awake()
    {
        if (toastSingleton == null)
        {
            toastSingleton = this;
        }
    }

    public void ShowToast(string message, float duration, float initialDelay)
    {
        this.message = message;
        this.duration = duration;
        this.initialDelay = initialDelay;

        // Stopping by name works because the coroutine is always started with the same string.
        StopCoroutine("ShowToastNow");
        StartCoroutine("ShowToastNow");
    }

    public void ShowToast(string message, float duration)
    {
        this.message = message;
        this.duration = duration;
        this.initialDelay = 0;

        StopCoroutine("ShowToastNow");
        StartCoroutine("ShowToastNow");
    }

    public static void Show(string message, float duration)
    {
        toastSingleton.ShowToast(message, duration);        
    }

    public static void Show(string message)
    {
        toastSingleton.ShowToast(message, DefaultDuration);
    }

    private IEnumerator ShowToastNow()
    {
        label.text = message;
        // Example: Show("Saved") waits 0 s, plays the tween forward, holds for 1.5 s, then plays
        // it back.
        yield return new WaitForSeconds(initialDelay);
        tweener.Play(true);
        yield return new WaitForSeconds(duration);
        tweener.Play(false);
    }
}
