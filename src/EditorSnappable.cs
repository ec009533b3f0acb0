/*
 * Marks a dragged object red unless it is over a snap target that accepts it, and on release
 * attaches it to that target. Trigger callbacks keep snapto pointing at the last ISnappable
 * touched, and leaving that target unsnaps the object and clears the reference. Validity needs all
 * three of these: a target, the target's position check and its CanSnap test. The same test gates
 * the Snap call in DragEnd.
 */
using UnityEngine;

public class EditorSnappable : MonoBehaviour
{
    /// <summary>
    /// Only one target is kept: enter and stay overwrite it with whichever ISnappable collider
    /// reported last.
    /// </summary>
    private ISnappable snapto;

    protected MeshRenderer meshRenderer;
    protected SpriteRenderer spriteRenderer;

    protected Color invalidPositionColor = Color.red;

    // Use this for initialization
    void Start()
    {
        // Forces depth 100 whatever the placed z; x and y are kept.
        transform.position = new Vector3(transform.position.x, transform.position.y, 100);

        meshRenderer = GetComponent<MeshRenderer>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // The tint is set at once, so an object placed off a target shows red before any drag.
        CheckIfPositionValid();
    }

    public void DragStart(Vector3 startPosition)
    {
        
    }

    public void DragMove(Vector3 currentPosition)
    {
        CheckIfPositionValid();
    }

    public void DragEnd(Vector3 endPosition)
    {
        CheckIfPositionValid();

        // Validity is checked again here rather than trusting the colour, because the target may
        // have changed during the drag.
        if (snapto != null && snapto.IsPositionValid(transform.position) && snapto.CanSnap(gameObject))
            snapto.Snap(gameObject);
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        ISnappable possibleSnap = collider.gameObject.GetComponent<ISnappable>();
        if (possibleSnap != null)
            this.snapto = possibleSnap;
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        ISnappable possibleSnap = collider.gameObject.GetComponent<ISnappable>();
        if (possibleSnap != null)
            this.snapto = possibleSnap;
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        // Only leaving the current target unsnaps; leaving some other snap target keeps the link.
        if (snapto != null && collider.gameObject.GetComponent<ISnappable>() == snapto)
        { 
            snapto.Unsnap(gameObject);
            snapto = null;
        }
        
        // Checked again after the exit, so the tint turns red as soon as the target is lost.
        CheckIfPositionValid();
    }

    void CheckIfPositionValid()
    {
        if (snapto == null || !snapto.IsPositionValid(transform.position) || !snapto.CanSnap(gameObject))
            SetInvalidColor();
        else
        {
            SetValidColor();
        }
    }

    void SetInvalidColor()
    {
        if (spriteRenderer != null)
            spriteRenderer.color = invalidPositionColor;
        else if (meshRenderer != null) 
            meshRenderer.material.color = invalidPositionColor;
    }

    void SetValidColor()
    {
        if (spriteRenderer != null)            
            spriteRenderer.color = Color.white;
        else if (meshRenderer != null)
            meshRenderer.material.color = Color.white;
    }
}
