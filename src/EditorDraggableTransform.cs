/*
 * Drags by setting moveTransform.position directly to the touch point minus the drag-start offset,
 * keeping the object's own z; EndMove adds nothing beyond the base.
 */
using UnityEngine;

public class EditorDraggableTransform : EditorDraggable
{
    protected override void Move(Vector3 touchPosition)
    {
        
        moveTransform.position = new Vector3(touchPosition.x, touchPosition.y, moveTransform.position.z)-touchStartToDraggableCenterDelta;
        base.Move(touchPosition);
    }

    protected override void EndMove(Vector3 endPosition)
    {
        base.EndMove(endPosition);
    }
}
