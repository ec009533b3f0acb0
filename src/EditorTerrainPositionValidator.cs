/*
 * Tracks 2D trigger colliders that overlap an editor object being moved, and tints the object red
 * while any overlap exists. When the object is dropped, it either snaps back to where the move
 * began and raises OnPositionInvalid, or raises OnPositionChanged. Callers call MoveStart, then
 * Move during the drag, then MoveEnd, because MoveStart records the position that MoveEnd
 * restores. Colliders tagged Hook, InteractableUI or Glue are ignored, so they never make a
 * position invalid.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorTerrainPositionValidator : MonoBehaviour 
{

    public delegate void PositionChanged(Vector3 position);
    public PositionChanged OnPositionChanged;

    public delegate void PositionInvalid(Vector3 restoredPosition);
    public PositionInvalid OnPositionInvalid;

    /// <summary>
    /// If unset, Awake defaults this to this object's transform, and the renderers are read from it
    /// rather than from this object.
    /// </summary>
    public Transform moveTransform;

	
    protected MeshRenderer meshRenderer;
    protected SpriteRenderer spriteRenderer;
    
    protected Color invalidPositionColor = Color.red; 
    /// <summary>
    /// Stays zero until MoveStart runs, so an overlapping MoveEnd without a prior MoveStart moves
    /// the object to the world origin.
    /// </summary>
    private Vector3 startPosition = Vector3.zero;

	/// <summary>
	/// Holds the current overlaps; a position counts as valid only while this list is empty.
	/// </summary>
	public List<Collider2D> overlapping = new List<Collider2D>();

    /////////////////////////////////////////////////////////////////////////
    ///             PUBLIC METHODS
    /////////////////////////////////////////////////////////////////////////

    public bool IsPositionValid()
    {
        return !IsOverlapping();
    }

    /////////////////////////////////////////////////////////////////////////
    ///             PRIVATE METHODS
    /////////////////////////////////////////////////////////////////////////

    private void Awake()
    {
        if (moveTransform == null)
        {
            moveTransform = this.transform;
        }
        // The colour methods prefer the sprite renderer and fall back to the mesh material, so at
        // least one of the two must exist on moveTransform.
        meshRenderer = this.moveTransform.GetComponent<MeshRenderer>();
        spriteRenderer = this.moveTransform.GetComponent<SpriteRenderer>();
    }


    public void MoveStart(Vector3 startPositin)
    {
        // The parameter is ignored; the transform's own current position is recorded instead.
        startPosition = moveTransform.position;
    }

    public void Move(Vector3 currentPosition)
    {
        if (IsOverlapping())
        {
            SetInvalidColor();
        }
        else
        {
            SetValidColor();
        }
    }

    private void SetInvalidColor()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = invalidPositionColor;
        }
        else
        {
            // Renderer.material gives this renderer its own material instance, so only this object
            // is tinted.
            meshRenderer.material.color = invalidPositionColor;
        }
    }

    private void SetValidColor()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = Color.white;
        }
        else
        {
            meshRenderer.material.color = Color.white;
        }
    }

    public void MoveEnd(Vector3 endPosition)
    {
        if (IsOverlapping())
        {
            // The position is restored before listeners are notified, so they see the object
            // already back at its start.
            moveTransform.position = startPosition;
            NotifyInvalidPosition(startPosition);
        }
        else
        {
            NotifyPositionChanged(endPosition);
        }
        // The tint is reset to white on both paths, because after a drop the object is no longer
        // being dragged.
        SetValidColor();
    }

    private bool IsOverlapping()
    {
        return overlapping.Count != 0;
    }

    private void OnTriggerEnter2D(Collider2D collider)
	{
		if( collider.tag == "Hook") return;
		if( collider.tag == "InteractableUI") return;
        if (collider.tag == "Glue")
        {
            return;
        }
		// Because of the Contains check, each collider is stored at most once.
		if( !overlapping.Contains( collider ) )
		{
			overlapping.Add( collider );
		}
	}
	/// <summary>
	/// Stay repeats Enter's logic every physics step, so an overlap is recorded even if Enter did
	/// not add it.
	/// </summary>
	private void OnTriggerStay2D(Collider2D collider)
	{
		if( collider.tag == "Hook") return;
		if( collider.tag == "InteractableUI") return;
        if (collider.tag == "Glue")
        {
            return;
        }
        if (!overlapping.Contains( collider ) )
		{
			overlapping.Add( collider );
		}
	}
	private void OnTriggerExit2D(Collider2D collider)
	{
		if( collider.tag == "Hook") return;
		if( collider.tag == "InteractableUI") return;
        if (collider.tag == "Glue") return;

		if( overlapping.Contains( collider ) )
		{
			overlapping.Remove( collider );
		}
	}

    /////////////////////////////////////////////////////////////////////////
    ///             OBSERVERS METHODS
    /////////////////////////////////////////////////////////////////////////

    private void NotifyPositionChanged(Vector3 position)
    {
        if (OnPositionChanged != null)
        {
            OnPositionChanged(position);
        }
    }

    private void NotifyInvalidPosition(Vector3 position)
    {
        if (OnPositionInvalid != null)
        {
            OnPositionInvalid(position);
        }
    }

}
