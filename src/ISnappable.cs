/*
 * The contract for an object that others can be validated against, snapped to and unsnapped from.
 */
using UnityEngine;

public interface ISnappable
{
    bool IsPositionValid(Vector3 position);
    bool CanSnap(GameObject snappable);
    void Snap(GameObject snappable);
    void Unsnap(GameObject snappable);
}
