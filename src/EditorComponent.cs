/*
 * Base for editor objects: on Start, if the same object has both an EditorPositionValidator and an
 * EditorDraggable, the draggable's start, move and end events are forwarded to the validator.
 * Subclasses call NotifyComponentMoved to raise OnEditorComponentMove.
 */
using UnityEngine;

public class EditorComponent : MonoBehaviour
{
    public EDITOR_COMPONENT_TYPE type;
    public INTERACTABLE_TYPE interactableType;
    public delegate void EditorComponentMove(EditorComponent component);

    public EditorComponentMove OnEditorComponentMove;

    protected virtual void Start()
    {
        var validator = GetComponent<EditorPositionValidator>();
        var draggable = GetComponent<EditorDraggable>();
        if (validator != null && draggable != null)
        {
            draggable.OnDragStart += validator.MoveStart;
            draggable.OnDragMove += validator.Move;
            draggable.OnDragEnd += validator.MoveEnd;
        }
    }

    protected virtual void Destroy()
    {
        Object.Destroy(gameObject);
    }

    public virtual void Initialize()
    {

    }

    protected void NotifyComponentMoved()
    {
        // With no subscribers the notification does nothing.
        if (OnEditorComponentMove != null)
        {
            OnEditorComponentMove(this);
        }
    }

}
