using UnityEngine;

/// <summary>
/// Lets the player drag an editor object with a finger. Subclasses move moveTransform; this base follows the touch and raises the drag events
/// </summary>
public class EditorDraggable : MonoBehaviour
{
    public delegate void Drag(Vector3 position);
    public Drag OnDragStart;
    public Drag OnDragMove;
    public Drag OnDragEnd;

    public Transform moveTransform;

    /// <summary>
    /// Offset from the object's centre to the grabbing touch, so the object does not jump to centre
    /// under the finger. Its z is 0, so the object's z is kept.
    /// </summary>
    protected Vector3 touchStartToDraggableCenterDelta = Vector3.zero;
    protected InputManager inputManager;
    protected bool dragging = false;

    protected virtual void Awake()
    {
        if (moveTransform == null)
            moveTransform = transform;
    }

    void Start()
    {
        // The InputManager's dragging object (see ComponentsInstantiatorButton.ForceDraggingObject) decides who is dragged
        inputManager = MainReferences.InputManager;
        inputManager.OnTouchStart += OnTouchStart;
        inputManager.OnTouch += OnTouch;
        inputManager.OnTouchEnd += OnTouchEnd;
    }

    void OnTouchStart(Vector3 touchPosition)
    {
        // A drag starts here only when the touch begins on this object.
        if (inputManager.IsInteractingWithSelf(touchPosition, moveTransform))
            StartMove(touchPosition);
    }

    void OnTouch(Vector3 touchPosition)
    {
        // mid-touch only when handed the drag (a new instance following the finger), not when a finger slides over it
        if (!dragging && inputManager.isDraggingObject == moveTransform.gameObject && inputManager.IsInteractingWithSelf(touchPosition, moveTransform))
            StartMove(touchPosition);

        if (dragging)
            Move(touchPosition);
    }

    void OnTouchEnd(Vector3 touchPosition)
    {
        if (dragging)
        {
            // dragging is cleared before the end is reported.
            dragging = false;
            EndMove(touchPosition);
        }
    }

    void StartMove(Vector3 touchPosition)
    {
        dragging = true;
        touchStartToDraggableCenterDelta = new Vector3(touchPosition.x - moveTransform.position.x, touchPosition.y - moveTransform.position.y, 0);
        NotifyDragStart(moveTransform.position);
    }

    protected virtual void Move(Vector3 touchPosition)
    {
        // The base only reports the position and does not move moveTransform; subclasses or
        // OnDragMove listeners do.
        NotifyDragMove(DraggedPosition(touchPosition));
    }

    protected virtual void EndMove(Vector3 endPosition)
    {
        NotifyDragEnd(DraggedPosition(endPosition));
    }

    /// <summary>
    /// Where the touch puts the dragged object
    /// </summary>
    Vector3 DraggedPosition(Vector3 touchPosition)
    {
        // Example: grabbed 1 to the right of centre with the touch at x 5, the object goes to x 4,
        // keeping its z.
        return new Vector3(touchPosition.x, touchPosition.y, moveTransform.position.z) - touchStartToDraggableCenterDelta;
    }

    void NotifyDragStart(Vector3 position)
    {
        if (OnDragStart != null)
            OnDragStart(position);
    }

    void NotifyDragMove(Vector3 position)
    {
        if (OnDragMove != null)
            OnDragMove(position);
    }

    void NotifyDragEnd(Vector3 position)
    {
        if (OnDragEnd != null)
            OnDragEnd(position);
    }

    void OnDestroy()
    {
        // inputManager is still null if the object is destroyed before Start ran.
        if (inputManager != null)
        {
            inputManager.OnTouchStart -= OnTouchStart;
            inputManager.OnTouch -= OnTouch;
            inputManager.OnTouchEnd -= OnTouchEnd;
        }
    }
}
