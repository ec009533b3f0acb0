/*
 * Snap target that carries attached objects along when it is dragged, and can put them back where
 * they were when the drag began. CanSnap and Snap accept an object only if the type derived from
 * its tag is in snappables. A drag runs DragStart, which records each attached object's position
 * and the pointer position. DragMove and DragEnd then shift every attached object by the pointer
 * delta since the previous call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EditorSnapTo : MonoBehaviour, ISnappable {

    public List<GameObject> snapped = new List<GameObject>();
    public List<INTERACTABLE_TYPE> snappables = new List<INTERACTABLE_TYPE>();
    /// <summary>
    /// Parallel to snapped: entry i is the start position of snapped[i] at the last DragStart.
    /// </summary>
    private List<Vector3> lastValidPositions = new List<Vector3>();
    private Vector3 lastKnownPosition = Vector3.zero;

    public void DragStart(Vector3 position)
    {
        lastValidPositions.Clear();
        foreach (GameObject snappedObject in snapped)
        {
            lastValidPositions.Add(snappedObject.transform.position);
        }

        lastKnownPosition.Set(position.x, position.y, position.z);
    }

    public void DragMove(Vector3 position)
    {
        foreach (GameObject snappedObject in snapped)
        {
            // Example: with the last pointer at (1,1,0) and the current one at (3,2,0), every
            // attached object moves by (2,1,0) and keeps its offset from the pointer.
            snappedObject.transform.position += (position - lastKnownPosition); ;
        }

        lastKnownPosition = position;
    }

    public void DragEnd(Vector3 position)
    {        
        foreach (GameObject snappedObject in snapped)
        {
            snappedObject.transform.position += (position - lastKnownPosition);;

        }

        lastKnownPosition = position;
    }

    public void ResetLastPosition()
    {
        // The restore is delayed to the end of the frame, so it lands after other position changes
        // made in this frame.
        StartCoroutine(WaitAndReset());
    }
    
    IEnumerator WaitAndReset()
    {
        yield return new WaitForEndOfFrame(); 

        foreach (GameObject snappedObject in snapped)
        {
            // Looks up each object by its index in snapped, which relies on the list still
            // matching the order saved in DragStart.
            snappedObject.transform.position = lastValidPositions[(snapped.IndexOf(snappedObject))]; 
        }
    }

    public bool IsPositionValid(Vector3 position)
    {
        return true;
    }

    public bool CanSnap(GameObject snappable)
    {
        return snappables.Contains(Interactable.TypeFromTag(snappable.gameObject.tag));
    }

    public void Snap(GameObject snappable)
    {
        if (!snapped.Contains(snappable) && snappables.Contains(Interactable.TypeFromTag(snappable.gameObject.tag)))
            snapped.Add(snappable);
    }

    public void Unsnap(GameObject snappable)
    {
        if (snapped.Contains(snappable))
            snapped.Remove(snappable);
    }
}
