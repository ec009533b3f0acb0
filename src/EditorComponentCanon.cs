/*
 * Redraws the force controller's line renderer while the cannon is dragged and when it is dropped,
 * and asks for a deferred redraw when the position validator reports an invalid position.
 */
using UnityEngine;

public class EditorComponentCanon : EditorComponent
{
	public CannonForceController	forceController;
	private EditorDraggable			draggable;
	private EditorPositionValidator	positionValidator;

	private void		Awake()
	{
		draggable = GetComponent<EditorDraggable>();
		positionValidator = GetComponent<EditorPositionValidator>();
		draggable.OnDragMove += forceController.UpdateLineRendererPositions;
		draggable.OnDragEnd += forceController.UpdateLineRendererPositions;
		positionValidator.OnPositionInvalid += forceController.DeferedLineRendererUpdate;
	}
}
