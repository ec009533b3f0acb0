/*
 * Forwards each drag start, move and end of the rigidbody draggable to the snap-to helper on the
 * same object, after the base Start has run.
 */
using UnityEngine;

public class EditorComponentCrate : EditorComponent
{
    private EditorDraggableRigidbody	draggable;
    private EditorSnapTo				snapto;

    protected override void Start()
    {
        base.Start();
        draggable = GetComponent<EditorDraggableRigidbody>();
        snapto = GetComponent<EditorSnapTo>();
        draggable.OnDragStart += snapto.DragStart;
        draggable.OnDragMove += snapto.DragMove;
        draggable.OnDragEnd += snapto.DragEnd;
    }
}
