/*
 * Forwards each drag start, move and end of the rigidbody draggable to the snappable component on
 * the same object, so it follows every drag step.
 */
using UnityEngine;

public class EditorComponentGlue : EditorComponent
{
    private EditorDraggableRigidbody	draggable;
    private EditorSnappable             snappable;

    protected override void Start()
    {
        draggable = GetComponent<EditorDraggableRigidbody>();
        snappable = GetComponent<EditorSnappable>();
        draggable.OnDragStart += snappable.DragStart;
        draggable.OnDragMove += snappable.DragMove;
        draggable.OnDragEnd += snappable.DragEnd;
    }
}
