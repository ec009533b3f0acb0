/*
 * Drags through a Rigidbody2D: while dragging, the body is kinematic and moved with MovePosition
 * to the touch point minus the offset taken at drag start, with colliders optionally switched to
 * triggers. On drag end the body becomes Dynamic again, and one frame later the colliders'
 * original trigger flags are restored from colliderMap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EditorDraggableRigidbody : EditorDraggable
{
    Rigidbody2D moveRigidbody;
    public bool disableCollidersTriggerOnDragEnd = true;

    Dictionary<Collider2D, bool> colliderMap = new Dictionary<Collider2D, bool>();


    protected override void Awake()
    {
        base.Awake();
        if (moveRigidbody == null)
        {
            // Falls back to the rigidbody on moveTransform when none was set.
            moveRigidbody = moveTransform.GetComponent<Rigidbody2D>();
        }
    }

    protected override void Move(Vector3 touchPosition)
    {
        // Runs on every move, not only the first.
        StartPhysicalMovementMode();

        moveRigidbody.MovePosition(new Vector2(touchPosition.x, touchPosition.y) - new Vector2(touchStartToDraggableCenterDelta.x, touchStartToDraggableCenterDelta.y));
        base.Move(touchPosition);
    }

    protected void StartPhysicalMovementMode()
    {
        moveRigidbody.bodyType = RigidbodyType2D.Kinematic;

        if (disableCollidersTriggerOnDragEnd)
        {
            DisableCollidersTrigger();
        }
    }

    private void DisableCollidersTrigger()
    {
        foreach (Collider2D collider2D in gameObject.GetComponents<Collider2D>())
        {
            // Only the first move records a collider's state; later moves would see the trigger
            // already forced on.
            if (!colliderMap.ContainsKey(collider2D))
            {
                colliderMap.Add(collider2D, collider2D.isTrigger);
            }

            collider2D.isTrigger = true;
        }
    }

    protected override void EndMove(Vector3 endPosition)
    {
        base.EndMove(endPosition);
        moveRigidbody.bodyType = RigidbodyType2D.Dynamic;
        // Trigger restoration is deferred one frame after the body turns Dynamic.
        StartCoroutine(WaitOneFrameAndMoveRigidbody());
    }

    IEnumerator WaitOneFrameAndMoveRigidbody()
    {
        yield return null;
        EndPhysicalMovementMode();
    }

    protected virtual void EndPhysicalMovementMode()
    {
        if (disableCollidersTriggerOnDragEnd)
        {
            EnableColliderTrigger();
        }
    }

    private void EnableColliderTrigger()
    {
        foreach (Collider2D collider2D in gameObject.GetComponents<Collider2D>())
        {
            // Colliders not recorded at drag start end up as non-triggers.
            if (colliderMap.ContainsKey(collider2D) && colliderMap[collider2D])
            {
                collider2D.isTrigger = true;
            }
            else
            {
                collider2D.isTrigger = false;
            }
        }

        // Clearing lets the next drag record fresh original states.
        colliderMap.Clear();
    }

}
