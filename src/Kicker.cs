/*
 * Listens to the InputManager's touch events. A touch grabs the paddle only if it begins on it
 * after Init, while the component is enabled. Each move then points the paddle at the finger.
 * Reset releases it and restores the rotation stored in Awake.
 */
using UnityEngine;

// The player's paddle: a touch that starts on it swings it around its axis towards the finger.
public class Kicker : MonoBehaviour
{
    public Transform axis;
    public bool touchedTheBall;

    private bool initialized;
    private bool grabbed;
    private Quaternion initialRotation;

    void Awake()
    {
        initialRotation = transform.rotation;
    }

    void Start()
    {
        MainReferences.InputManager.OnTouchStart += OnTouchStart;
        MainReferences.InputManager.OnTouch += OnTouch;
        MainReferences.InputManager.OnTouchEnd += OnTouchEnd;
    }

    void OnDestroy()
    {
        // The manager may already be gone during teardown, and unsubscribing from it would then
        // throw.
        if (MainReferences.InputManager == null)
            return;

        MainReferences.InputManager.OnTouchStart -= OnTouchStart;
        MainReferences.InputManager.OnTouch -= OnTouch;
        MainReferences.InputManager.OnTouchEnd -= OnTouchEnd;
    }

    public void Init()
    {
        initialized = true;
        touchedTheBall = false;
    }

    public void Reset()
    {
        initialized = false;
        grabbed = false;
        touchedTheBall = false;
        transform.rotation = initialRotation;
    }

    void OnTouchStart(Vector3 touchPosition)
    {
        grabbed = initialized && enabled && MainReferences.InputManager.IsInteractingWithSelf(touchPosition, transform);
    }

    void OnTouch(Vector3 touchPosition)
    {
        if (!grabbed || !enabled)
            return;

        Vector3 direction = touchPosition - axis.position;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // The rotation is set outright, not added, so the paddle's local x axis faces the finger.
        // For example, a finger straight above the axis gives 90 degrees.
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    void OnTouchEnd(Vector3 touchPosition)
    {
        // Any touch end releases the paddle, wherever the finger is.
        grabbed = false;
    }
}
