/*
 * Connects drag start, move and end from a draggable on this object or its children to the
 * position validator on this object; nothing is wired if either is missing.
 */
using UnityEngine;

public class EditorComponentCage : EditorComponent
{
    protected override void Start()
    {
        EditorPositionValidator validator = GetComponent<EditorPositionValidator>();
        EditorDraggable draggable = GetComponentInChildren<EditorDraggable>();

        if (validator != null && draggable != null)
        {
            draggable.OnDragStart += validator.MoveStart;
            draggable.OnDragMove += validator.Move;
            draggable.OnDragEnd += validator.MoveEnd;
        }
    }
}
