using UnityEngine;

/// <summary>
/// Manages an end of a rope in edit mode: the player drags it and drops it on an anchorable object, which then carries it
/// </summary>
public class RopeNodesEditor : MonoBehaviour, InputHandling.ITouch
{
    /// <summary>
    /// Delegate prototype to express node was anchored
    /// </summary>
    public delegate void NodeAnchored(RopeNodesEditor node, GameObject anchor);
    public NodeAnchored OnNodeAnchored;

    /// <summary>
    /// Delegate prototype to express node starts moving from a position
    /// </summary>
    public delegate void NodeStartMoving(RopeNodesEditor node, Vector3 startingPosition);
    public NodeStartMoving OnNodeStartMoving;

    /// <summary>
    /// The object this node is tied to, null when loose
    /// </summary>
    public GameObject anchored;

    private Transform looseParent;

    void Awake()
    {
        // The parent at Awake is where the node returns whenever it is unanchored.
        looseParent = transform.parent;
    }

    void Start()
    {
        MainReferences.InputManagerEvolution.RegisterForTouch(this.transform, this);
    }

    public void SetAnchor(GameObject anchor)
    {
        // Anchors at the node's current position.
        SetAnchor(anchor, transform.position);
    }

    /// <summary>
    /// Ties the node to the anchor at a position; the node becomes the anchor's child so it follows and dies with it
    /// </summary>
    public void SetAnchor(GameObject anchor, Vector3 position)
    {
        anchored = anchor;
        // Only x and y are taken; the node keeps its own depth.
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        transform.SetParent(anchor.transform);

        EditorAnchorableComponent anchorable = anchor.GetComponent<EditorAnchorableComponent>();
        if (anchorable != null)
            anchorable.Anchor();

        // Listeners run after the node is parented and may undo the anchor through UnsetAnchor.
        NotifyNodeAnchored(anchor);
    }

    public void UnsetAnchor()
    {
        if (anchored != null)
        {
            EditorAnchorableComponent anchorable = anchored.GetComponent<EditorAnchorableComponent>();
            if (anchorable != null)
                anchorable.Unachor();
        }

        anchored = null;
        transform.SetParent(looseParent);
    }

    /// <summary>
    /// The start position is reported before detaching, so listeners can later put the node back
    /// there.
    /// </summary>
    public void TouchStart(InputHandling.Touch touch)
    {
        NotifyNodeStartMoving(transform.position);
        UnsetAnchor();
    }

    public void TouchMove(InputHandling.Touch touch)
    {
        transform.position = new Vector3(touch.currentPosition.x, touch.currentPosition.y, transform.position.z);
    }

    public void TouchEnd(InputHandling.Touch touch)
    {
        transform.position = new Vector3(touch.currentPosition.x, touch.currentPosition.y, transform.position.z);

        EditorAnchorableComponent anchorable = AnchorableAt(transform.position);
        // Dropped away from any anchorable, the node stays loose where it was released.
        if (anchorable != null)
            SetAnchor(anchorable.gameObject, anchorable.AnchorPoint(AtDepthOf(anchorable)));
    }

    /// <summary>
    /// The anchorable object whose anchor points are under the given position
    /// </summary>
    private EditorAnchorableComponent AnchorableAt(Vector3 position)
    {
        // Converts the world position to screen space and back to a ray from the camera; needs a
        // camera tagged MainCamera.
        Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(position));

        foreach (RaycastHit2D hit in Physics2D.GetRayIntersectionAll(ray, Mathf.Infinity))
        {
            // Walks up from each hit collider, so a hit on a child finds the anchorable on an
            // ancestor. The first one that accepts the position wins.
            for (Transform t = hit.collider.transform; t != null; t = t.parent)
            {
                EditorAnchorableComponent anchorable = t.GetComponent<EditorAnchorableComponent>();
                if (anchorable != null && anchorable.CanAnchor(AtDepthOf(anchorable)))
                    return anchorable;
            }
        }

        return null;
    }

    /// <summary>
    /// The node's position at the anchor's depth, as anchor points are flat 2D colliders
    /// </summary>
    private Vector3 AtDepthOf(EditorAnchorableComponent anchorable)
    {
        return new Vector3(transform.position.x, transform.position.y, anchorable.anchorPointsContainer.position.z);
    }

    private void NotifyNodeAnchored(GameObject anchor)
    {
        if (OnNodeAnchored != null)
            OnNodeAnchored(this, anchor);
    }

    private void NotifyNodeStartMoving(Vector3 startingPosition)
    {
        if (OnNodeStartMoving != null)
            OnNodeStartMoving(this, startingPosition);
    }
}
