/*
 * Editor object for a rope drawn between a tail node and a tip node, which the player can switch
 * between rope and wire by touch. Awake adds a trigger box and registers the child named Collider
 * for touch-end input; each tap on it swaps the line's material. Start listens to both nodes. When
 * a node starts moving, its position is recorded; if it then anchors to the object the other node
 * already holds, it is unanchored and sent back there. Update redraws the line between the two
 * nodes.
 */
using System.Collections.Generic;
using UnityEngine;
using InputHandling;

public class RopeEditorConnector : EditorComponent, ITouchEnd
{

    public LineRenderer lineRenderer;
    public Material rope;
    public Material wire;

    public RopeNodesEditor tail, tip;

    BoxCollider2D selfCollider;

    public bool TestRope;
    public bool TestWire;

    /// <summary>
    /// The position each node had when its last move began; OnNodeAnchored reads it, so a node must
    /// report starting to move before it anchors.
    /// </summary>
    Dictionary<RopeNodesEditor, Vector3> lastValidPositions = new Dictionary<RopeNodesEditor, Vector3>();

    bool isRope = true;

    void Awake()
    {
        selfCollider = gameObject.AddComponent<BoxCollider2D>();
        selfCollider.isTrigger = true;

        MainReferences.InputManagerEvolution.RegisterForTouchEnd(transform.Find("Collider"), this);
    }

    protected override void Start()
    {
        lineRenderer.enabled = true;

        tail.OnNodeAnchored += OnNodeAnchored;
        tail.OnNodeStartMoving += OnNodeStartMoving;
        tip.OnNodeAnchored += OnNodeAnchored;
        tip.OnNodeStartMoving += OnNodeStartMoving;
    }

    void Update()
    {
        if (tail != null && tip != null)
        {
            // Both ends use z -1 whatever the nodes' depth, and the sorting layer is set to
            // Overlay again every frame.
            lineRenderer.SetPositions(new Vector3[2]{
                new Vector3(tail.transform.position.x , tail.transform.position.y, -1),
                new Vector3(tip.transform.position.x, tip.transform.position.y, -1)
            });

            lineRenderer.sortingLayerName = "Overlay";
        }

        // Inspector test toggles: each applies its material once and then clears itself.
        if (TestRope)
        {
            EnableRope();
            TestRope = false;
        }

        if (TestWire)
        {
            EnableWire();
            TestWire = false;
        }
    }

    public override void Initialize()
    {
        // Only the scale is reset; position and anchors are left as they are.
        transform.localScale = new Vector3(1, 1, 1);
    }

    public void TouchEnd(InputHandling.Touch touch)
    {
        // Each tap flips between the two materials; isRope starts true, so the first tap gives
        // wire.
        if (isRope)
        {
            EnableWire();
        }
        else
        {
            EnableRope();
        }
    }

    /// <summary>
    /// Anchors the tail and tip nodes; the overload below also passes an explicit point on each
    /// anchor.
    /// </summary>
    public void Connect(GameObject tail, GameObject tip)
    {
        this.tail.SetAnchor(tail);
        this.tip.SetAnchor(tip);
    }

    public void Connect(GameObject tail, Vector3 tailPosition, GameObject tip, Vector3 tipPosition)
    {
        this.tail.SetAnchor(tail, tailPosition);
        this.tip.SetAnchor(tip, tipPosition);
    }

    public void EnableWire()
    {
        isRope = false;
        lineRenderer.material = wire;
    }

    public void EnableRope()
    {
        isRope = true;
        lineRenderer.material = rope;
    }

    void OnNodeAnchored(RopeNodesEditor ropeNodeEditor, GameObject anchor)
    {
        if (IsAnchoringToTheSameObject(ropeNodeEditor, anchor))
        {
            ropeNodeEditor.UnsetAnchor();
            // Moves the node back to the x and y it had when the move began, at the connector's
            // own z, so a rope cannot join an object to itself.
            ropeNodeEditor.transform.position = new Vector3(lastValidPositions[ropeNodeEditor].x, lastValidPositions[ropeNodeEditor].y, transform.position.z);
        }

    }

    bool IsAnchoringToTheSameObject(RopeNodesEditor ropeNodeEditor, GameObject anchor)
    {
        return (anchor == OppositeRopeNodeEditorSide(ropeNodeEditor).anchored);
    }

    RopeNodesEditor OppositeRopeNodeEditorSide(RopeNodesEditor ropeNodeEditor)
    {
        // Any node other than tail maps to tail.
        if (tail == ropeNodeEditor)
            return tip;

        return tail;
    }

    void OnNodeStartMoving(RopeNodesEditor ropeNodeEditor, Vector3 startingPosition)
    {
        lastValidPositions[ropeNodeEditor] = startingPosition;
    }
}
