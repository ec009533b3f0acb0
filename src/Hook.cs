/*
 * Drives a hook that is grabbed by touch, collects the editor objects it touches and deletes them
 * when its head reaches a deletion zone. A touch that starts on the hook clears the HookHead's
 * list and starts its detection; releasing parents every detected object to the hook and stops
 * detection. From then on Update moves those children onto the hook every frame until the head
 * touches deletionZone. There each child is reported through OnDeletionCalledEvents and sent a
 * Destroy message.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hook : MonoBehaviour
{
    public delegate void OnDeletionCalled(INTERACTABLE_TYPE type);
    /// <summary>
    /// Called once for each deleted child with its interactable type, before that child is sent
    /// Destroy.
    /// </summary>
    public OnDeletionCalled OnDeletionCalledEvents;

    public Transform hook;
    public Transform connector;
    /// <summary>
    /// Added to the hook position only for the line's end point; it does not move the children.
    /// </summary>
    public Vector3 hookHeadOffset;
    public Collider2D deletionZone;

    private HookHead hookHead;
    private LineRenderer lRend;
    private Collider2D hookHeadCollider;

    private InputManager inputManager;

    private bool makeChildFollowHook;

    /// <summary>
    /// Set only when a touch starts on the hook, so a release elsewhere picks nothing up.
    /// </summary>
    private bool hookIsSelected;

    void Start()
    {
        inputManager = MainReferences.InputManager;

        lRend = GetComponent<LineRenderer>();
        hookHeadCollider = hook.GetComponent<Collider2D>();
        hookHead = hook.GetComponent<HookHead>();

        inputManager.OnTouchStart += OnTouchStart;
        inputManager.OnTouchEnd += OnTouchEnd;
    }

    void Update()
    {
        lRend.SetPosition(0, connector.position);
        lRend.SetPosition(1, hook.position + hookHeadOffset);

        DeleteObjectsWhenReachingDeletionPosition();

        if (makeChildFollowHook)
        {
            MakeChildrenFollowHookHead();
        }       
    }

    private void MakeChildrenFollowHookHead()
    {
        foreach (Transform children in hook)
        {
            // Each child is placed exactly at the hook's position, dropping any offset it had.
            children.position = hook.position;
        }
    }

    private void OnTouchStart(Vector3 touchPosition)
    {
        if (inputManager.IsInteractingWithSelf(touchPosition, hook))
        {
            hookHead.ClearHook();
            hookHead.StartDetectingElements();
            hookIsSelected = true;
        }
    }

    private void OnTouchEnd(Vector3 touchPosition)
    {
        if (hookIsSelected)
        {
            hookIsSelected = false;
            List<Transform> interactablesTouchingHook = hookHead.GetObjectsToBeDeleted();
            foreach (Transform transfom in interactablesTouchingHook)
            {
                // Reparenting to the hook is what marks an object as carried, since the deletion
                // step iterates over the hook's children.
                transfom.SetParent(hook);
            }

            hookHead.StopDetectingElements();

            makeChildFollowHook = true;
        }

        
    }

    void DeleteObjectsWhenReachingDeletionPosition()
    {
        // Checked every frame; while the head touches the zone, every current child is deleted and
        // following stops.
        if (hookHeadCollider.IsTouching(deletionZone))
        {
            foreach (Transform children in hook)
            {
                if (OnDeletionCalledEvents != null)
                {
                    OnDeletionCalledEvents(children.GetComponent<EditorComponent>().interactableType);
                }

                children.SendMessage("Destroy");
            }

            makeChildFollowHook = false;
        }
    }
}
