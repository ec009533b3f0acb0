/*
 * Tracks which editor objects overlap the hook head, but only between StartDetectingElements and
 * StopDetectingElements. A collider with an EditorComponent that is not tagged Undeletable adds
 * its own transform. A collider tagged Ground or Rope adds its parent, so touching a part selects
 * the whole object. Exits remove the same transforms, and the list never holds duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class HookHead : MonoBehaviour {

    bool isDetectingElements;

    public List<Transform> currentInteractablesTouchingHook = new List<Transform>();

	void OnTriggerEnter2D(Collider2D coll)
    {
        // Outside detection, neither enters nor exits change the list, so it keeps what it held
        // when detection stopped.
        if (!isDetectingElements)
            return;

        if(coll.GetComponent<EditorComponent>() != null && coll.tag != "Undeletable")
            AddToList(coll.transform);

        // A Ground or Rope collider that also has an EditorComponent adds both itself and its
        // parent.
        if (coll.tag == "Ground")
            AddToList(coll.transform.parent);

        if (coll.tag == "Rope")
            AddToList(coll.transform.parent);
    }

    void AddToList(Transform transformToAdd)
    {
        if (currentInteractablesTouchingHook.Contains(transformToAdd))
            return;

        currentInteractablesTouchingHook.Add(transformToAdd);
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (!isDetectingElements)
            return;

        if (currentInteractablesTouchingHook.Contains(coll.transform))
            currentInteractablesTouchingHook.Remove(coll.transform);

        if (coll.tag == "Ground")
            if (currentInteractablesTouchingHook.Contains(coll.transform.parent))
                currentInteractablesTouchingHook.Remove(coll.transform.parent);
        
        if (coll.tag == "Rope")
            if (currentInteractablesTouchingHook.Contains(coll.transform.parent))
                currentInteractablesTouchingHook.Remove(coll.transform.parent);
    }

    public void ClearHook()
    {
        currentInteractablesTouchingHook.Clear();
    }

    public List<Transform> GetObjectsToBeDeleted()
    {
        // Returns the live list, not a copy, so a later ClearHook also empties what the caller
        // holds.
        return currentInteractablesTouchingHook;
    }

    public void StartDetectingElements()
    {
        isDetectingElements = true;
    }

    public void StopDetectingElements()
    {
        isDetectingElements = false;
    }

}
