/*
 * Lets an editor object be dragged by touch in edit mode, and removes a linked object once its
 * deletion triggerer is gone. Initialize or the Inspector supplies the transforms, Start
 * subscribes to the scene's InputManager, and OnDestroy unsubscribes. A touch that hits
 * touchDetectorTransform in EDIT mode starts a drag, storing each moved transform's offset from
 * the finger. Later touch events move every listed transform by that offset until OnTouchEnd
 * clears the drag.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditorModeController : MonoBehaviour 
{

	#region Constsructors
	
	public void Initialize(Transform touchDetectorTransform, Transform deletionTriggererTransform, Transform movementTransform, GameObject deletionTarget, InputManager inputManager)
	{
		this.touchDetectorTransform = touchDetectorTransform;
		this.deletionTriggererTransform = deletionTriggererTransform;
		// The transform is appended rather than replacing the list, so each Initialize call adds
		// another transform to move.
		this.movementTransform.Add(movementTransform);
		this.deletionTarget = deletionTarget;
		this.inputManager = inputManager;
			
	}
	public void Initialize(Transform touchDetectorTransform, Transform deletionTriggererTransform, Transform movementTransform, GameObject deletionTarget)
	{
		this.touchDetectorTransform = touchDetectorTransform;
		this.deletionTriggererTransform = deletionTriggererTransform;
		this.movementTransform.Add(movementTransform);
		this.deletionTarget = deletionTarget;			
	}

	#endregion
	
	#region References
	
	[Header("Custom references")]
	public TypeOfTriggerer typeOfCollider;
	public List<Transform> movementTransform = new List<Transform>() ;
	public Transform touchDetectorTransform;
	public Transform deletionTriggererTransform;
	public float maxYpositionValue;
	public GameObject deletionTarget;
	public int framesDelay;
	
	[Header("Global references")]
	public InputManager inputManager;
	
	private Dictionary<Transform, Vector3> initialDeltaPosition = new Dictionary<Transform, Vector3>();
	private bool isTouching = false;
	private float staticZ;
	private int framesCounter;
	
	#endregion
	#region MonoBehaviks
	
	void Start()
	{
		// Start looks up the InputManager in the scene, replacing any reference set by Initialize
		// or the Inspector.
		inputManager = FindObjectOfType<InputManager>();		
		inputManager.OnTouch += OnTouch;
		inputManager.OnTouchEnd += OnTouchEnd;
	}
	
	private void LateUpdate()
	{
        if (deletionTriggererTransform == null)
        {
            // Once the deletion triggerer has been destroyed, the deletion target is destroyed
            // immediately in this LateUpdate.
            DestroyImmediate(deletionTarget);
        }
	}
	
	#endregion
	
	#region private methods
	
	private void OnTouch(Vector3 touchPosition)
	{
		framesCounter++;
		// framesCounter is only ever incremented, so only the first framesDelay - 1 touch
		// callbacks are skipped; with framesDelay 3, calls one and two return early.
		if (framesCounter < framesDelay) return;
		foreach (var mTransform in movementTransform)
		{
			// A drag starts only in EDIT mode, when the touch hits the detector and no drag is
			// already running. The offsets are recorded once, so objects keep their relative
			// positions instead of snapping to the finger.
			if(IsInteractingWithSelf(touchPosition) && MainReferences.GameModeSelector.currentMode == GameModeSelector.MODE.EDIT && isTouching == false)
			{
				isTouching = true;
				foreach (var t in movementTransform)
					initialDeltaPosition[t] = t.position - touchPosition;
			}
			
			if(MainReferences.GameModeSelector.currentMode == GameModeSelector.MODE.EDIT && isTouching)
			{
				staticZ = mTransform.position.z;
				// Example: a transform at (2,1) grabbed at (1,1) has offset (1,0), so dragging to
				// (4,3) places it at (5,3).
				mTransform.position = new Vector3(touchPosition.x, touchPosition.y, staticZ) + initialDeltaPosition[mTransform];
				// Reapplying staticZ discards the z part of the stored offset, which also held the
				// touch position's z.
				mTransform.position = new Vector3(mTransform.position.x, mTransform.position.y, staticZ);	
			}
		}
	}

	private bool IsInteractingWithSelf(Vector3 touchPosition)
	{
		if(typeOfCollider == TypeOfTriggerer._2D) 
			return inputManager.IsInteractingWithSelf(touchPosition, touchDetectorTransform);
		else
			return inputManager.IsInteractingWithSelf3D(touchPosition, touchDetectorTransform);
	}

	/// <summary>
	/// Ending the touch ends the drag; the next hit recomputes the offsets.
	/// </summary>
	private void OnTouchEnd(Vector3 touchPosition)
	{
		isTouching = false;
	}
	
	public void OnDestroy()
	{
		// Unsubscribing is skipped when no input manager was ever assigned.
		if(inputManager == null) return;
		inputManager.OnTouch -= OnTouch;
		inputManager.OnTouchEnd -= OnTouchEnd;
	}

	#endregion
	
    public enum TypeOfTriggerer { _2D, _3D}
}
