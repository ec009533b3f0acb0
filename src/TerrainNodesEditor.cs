using UnityEngine;
using System;




/// <summary>
/// Manages a node used to model a terrain in edit mode
/// </summary>
public class TerrainNodesEditor : MonoBehaviour, InputHandling.ITouch, InputHandling.ITouchStart,InputHandling.ITouchMove,
    InputHandling.ITouchEnd
{
    /// <summary>
    /// Delegate prototype to express node can move request
    /// </summary>
    public delegate bool CanNodeMove(TerrainNodesEditor node);
    /// <summary>
    /// Instance of delegate used to listen to node can move event
    /// </summary>
    public CanNodeMove OnCanNodeMove;

    /// <summary>
    /// Delegate prototype to express node start move
    /// </summary>
    public delegate void NodeMoveStart(TerrainNodesEditor node);
    /// <summary>
    /// Instance of delegate used to listen to node start event
    /// </summary>
    public NodeMoveStart OnNodeMoveStart;

    /// <summary>
    /// Delegate prototype to express node is moving
    /// </summary>
    public delegate void NodeMove(TerrainNodesEditor node);
    /// <summary>
    /// Instance of delegate used to listen to node is moving event
    /// </summary>
    public NodeMove OnNodeMove;

    /// <summary>
    /// Delegate prototype to express node halt
    /// </summary>
    public delegate void NodeMoveEnd(TerrainNodesEditor node);
    /// <summary>
    /// Instance of delegate used to listen to node halt event
    /// </summary>
    public NodeMoveEnd OnNodeMoveEnd;
    
    /// <summary>
    /// Delegate prototype to express node taps
    /// </summary>
    public delegate void NodeTap(TerrainNodesEditor node);
    /// <summary>
    /// Instance of delegate used to listen to node taps event
    /// </summary>
	public NodeTap OnNodeTap;



    /// <summary>
    /// Node index
    /// </summary>
    public int index;

    /// <summary>
    /// Ui 9 sprite renderer owned by the node
    /// </summary>
    public UISprite spriteRendererUI;

    /// <summary>
    /// Denotes if this node can move currently. It can be modified by user tactile input
    /// </summary>
    private bool canMove = false;

    /// <summary>
    /// Registers for touches on this transform. OnDestroy unregisters it.
    /// </summary>
    void Start()
    {
        MainReferences.InputManagerEvolution.RegisterForTouch(this.transform, this);
        spriteRendererUI.enabled = true;
    }

	/// <summary>
	/// The three modes only swap the sprite. canMove is decided per touch by OnCanNodeMove.
	/// </summary>
	public void EnableDeletionMode()
	{
		spriteRendererUI.spriteName = "NodeEditorButton_Delete";
	}

	public void EnableAdditionMode()
	{
		spriteRendererUI.spriteName = "NodeEditorButton_Add";
	}

	public void EnableMoveMode()
	{
		spriteRendererUI.spriteName = "node";
	}

    /// <summary>
    /// The starting point of tactile input over this node
    /// </summary>
    public void TouchStart(InputHandling.Touch touch)
    {
        // Asked once per touch, and the answer holds for the whole drag.
        canMove = RequestCanNodeMove();

        if (canMove)
        {
            SetActive();
            NotifyNodeMoveStart();
        }
    }

    /// <summary>
    /// Active mode related drawing properties
    /// </summary>
    private void SetActive()
    {
        spriteRendererUI.spriteName = "node";
        spriteRendererUI.color = Color.white;
    }

    /// <summary>
    /// Over-the-node tactile finger drag
    /// </summary>
    public void TouchMove(InputHandling.Touch touch)
    {
        if (canMove)
        {
            // Keeps the node's own z, so only x and y follow the finger.
            transform.position = new Vector3(touch.currentPosition.x, touch.currentPosition.y, transform.position.z);
            NotifyNodeMove();
        }
    }

    /// <summary>
    /// Over-the-node tactile input's end
    /// </summary>
    public void TouchEnd(InputHandling.Touch touch)
    {
        if (canMove)
        {
            SetInactive();
            NotifyNodeMoveEnd();
        }

        // A tap is a touch that ends exactly where it began, checked even when the node could not
        // move. A drag that returns to its start also counts as a tap.
        if (touch.initialPosition == touch.currentPosition)
        {
            NotifyNodeTap();
        }
    }

    /// <summary>
    /// Inactive mode related drawing properties
    /// </summary>
    private void SetInactive()
    {
        // Only swaps the sprite. The colour set by SetActive stays.
        spriteRendererUI.spriteName = "simple_node";
    }

    /// <summary>
    /// Ask if terrain editor allows start touch on this node
    /// </summary>
    private bool RequestCanNodeMove()
    {
        // Defaults to true, so a node with no listener can always be dragged. With several
        // listeners, only the last one's answer counts.
        bool result = true;

        if (OnCanNodeMove != null)
        {
            result = OnCanNodeMove(this);
        }

        return result;
    }

    /// <summary>
    /// Notify node starts
    /// </summary>
    private void NotifyNodeMoveStart()
    {
        if (OnNodeMoveStart != null)
        {
            OnNodeMoveStart(this);
        }
    }

    /// <summary>
    /// Notify node is moving
    /// </summary>
    private void NotifyNodeMove()
    {
        if (OnNodeMove != null)
        {
            OnNodeMove(this);
        }
    }

    /// <summary>
    /// Notify node end movement
    /// </summary>
    private void NotifyNodeMoveEnd()
    {
        if (OnNodeMoveEnd != null)
        {
            OnNodeMoveEnd(this);
        }
    }

    /// <summary>
    /// Notify node if tapped
    /// </summary>
    private void NotifyNodeTap()
    {
		if (OnNodeTap != null)
        {
			OnNodeTap(this);
        }
    }

    private void OnDestroy()
    {
        // Skips unregistering when no input manager is left.
        if (MainReferences.InputManagerEvolution != null)
            MainReferences.InputManagerEvolution.UnregisterForTouch(this.transform);
    }
}
