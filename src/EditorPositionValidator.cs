/*
 * Tints an object while it is dragged in the level editor and, on release, either reports the new
 * position or snaps it back to where the drag began. A drag runs MoveStart, then Move on each
 * step, then MoveEnd; MoveStart must come first because MoveEnd restores the position it saved.
 * Whether a position is allowed comes from IsPositionValid. The base version returns true, and the
 * subclasses shown override it by reading the overlapping list that the 2D trigger callbacks keep
 * current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Defines visual behavior when moving objects in the level editor.
/// </summary>
public class EditorPositionValidator : MonoBehaviour
{

    public delegate void PositionChanged(Vector3 position);
    public delegate void PositionInvalid(Vector3 restoredPosition);

    /// <summary>
    /// Raised from MoveEnd with the release position when the drop is accepted; when left null, no
    /// listener is called.
    /// </summary>
    public PositionChanged OnPositionChanged;
    /// <summary>
    /// Raised from MoveEnd with the restored start position when the drop is rejected.
    /// </summary>
    public PositionInvalid OnPositionInvalid;
    
    /// <summary>
    /// The object that is moved and tinted; Awake falls back to this component's own transform when
    /// it is unset.
    /// </summary>
    public Transform moveTransform;
    protected MeshRenderer meshRenderer;
    protected SpriteRenderer spriteRenderer;
    protected InteractableDecorable decorable;
    public Color invalidPositionColor = Color.red;

    private Vector3 startPosition = Vector3.zero;

    /// <summary>
    /// Other validators whose triggers currently touch this one, with no duplicates; enter and stay
    /// add to it, exit removes from it.
    /// </summary>
    public List<EditorPositionValidator> overlapping = new List<EditorPositionValidator>();

    void Awake()
    {
        if (moveTransform == null)
            moveTransform = transform;

        meshRenderer = moveTransform.GetComponent<MeshRenderer>();
        spriteRenderer = moveTransform.GetComponent<SpriteRenderer>();
        decorable = moveTransform.GetComponent<InteractableDecorable>();
    }

    /// <summary>
    /// Saves the transform's current position, not the argument, as the point MoveEnd returns to on
    /// a rejected drop.
    /// </summary>
    public void MoveStart(Vector3 startPositin)
    {
        startPosition = moveTransform.position;
    }

    /// <summary>
    /// Recolours on every drag step, so the tint follows validity live; the argument is not used.
    /// </summary>
    public void Move(Vector3 currentPosition)
    {
        if (IsPositionValid())
            SetValidColor();
        else
            SetInvalidColor();
    }

    void SetInvalidColor()
    {
        // A sprite renderer takes priority; a mesh renderer is tinted only when there is no sprite
        // renderer, and with neither present nothing changes.
        if (spriteRenderer != null)
            spriteRenderer.color = invalidPositionColor;
        else if (meshRenderer != null) 
            meshRenderer.material.color = invalidPositionColor;
    }

    void SetValidColor()
    {
        if (spriteRenderer != null)
            spriteRenderer.color = ValidColor();
        else if (meshRenderer != null) 
            meshRenderer.material.color = Color.white;
    }

    /// <summary>
    /// For sprites the valid tint is the active decoration's colour when the object has
    /// decorations, so a dragged sprite returns to its chosen look rather than plain white.
    /// </summary>
    Color ValidColor()
    {
        if (decorable == null)
            return Color.white;

        return decorable.decorations[decorable.activeDecorationIndex].color;
    }

    public void MoveEnd(Vector3 endPosition)
    {
        if (IsPositionValid())
        {
            NotifyPositionChanged(endPosition);
        }
        else
        {
            // The position is restored before listeners are told, so they see the object already
            // back at its start.
            moveTransform.position = startPosition;
            NotifyInvalidPosition(startPosition);
        }

        // Clears any red tint left by the last Move on both branches.
        SetValidColor();

    }

    public virtual bool IsPositionValid()
    {
        return true;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        EditorPositionValidator validator = collider.GetComponent<EditorPositionValidator>();
        if (validator != null && !overlapping.Contains(validator))
            overlapping.Add(validator);
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        // Stay repeats the enter check so a validator that was already touching still gets
        // recorded; the Contains check keeps duplicates out.
        EditorPositionValidator validator = collider.GetComponent<EditorPositionValidator>();
        if (validator != null && !overlapping.Contains(validator))
            overlapping.Add(validator);
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        EditorPositionValidator validator = collider.GetComponent<EditorPositionValidator>();
        if (validator != null && overlapping.Contains(validator))
            overlapping.Remove(validator);
    }

    void NotifyPositionChanged(Vector3 position)
    {
        if (OnPositionChanged != null)
            OnPositionChanged(position);
    }

    void NotifyInvalidPosition(Vector3 position)
    {
        if (OnPositionInvalid != null)
            OnPositionInvalid(position);
    }
}
