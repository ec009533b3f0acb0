using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Rotation gizmo for an editor object. A long touch enables it. A one-finger drag on the gizmo
/// turns the object toward the touch, and a two-finger twist turns it by the change in finger
/// angle. It hides itself after DelayBeforeAutoDisable seconds without input.
/// </summary>
public class EditorRotationComponent : MonoBehaviour 
{
    #region variables

    public enum RotationMode { Clamped, Fluid }
	
	#region Gizmo variables
	/// <summary>
	/// The delay before auto disable.
	/// </summary>
	public static float DelayBeforeAutoDisable = 7f;
	/// <summary>
	/// The to whom the method is to be invoked.
	/// </summary>
	public static Transform RotationTargetTransform;
	/// <summary>
	/// The interactive part of the gizoom.
	/// </summary>
	protected FreemodeGizmo gizmoInputObject;
	/// <summary>
	/// The is gizmo selected.
	/// </summary>
	protected bool isGizmoSelected = false;
	/// <summary>
	/// The time being enabled.
	/// </summary>
	protected float timeBeingEnable;
	#endregion
	/// <summary>
	/// Handlers and inputManager are only set in Start, so OnDestroy unsubscribes only when this is
	/// true.
	/// </summary>
	protected bool startCalled = false;
	protected Quaternion initialRotation;
	protected bool gesturesEnabled = false;
	protected float initialAngle;
	protected bool isInitialRotationSet = false;
	/// <summary>
	/// Rotate forces the collider to trigger while dragging, and OnTouchEnd puts back the value
	/// read in Start.
	/// </summary>
	protected bool initialTriggerState;
	protected Collider2D selfCollider;
	#region references variables
	protected InputManager inputManager;
	/// <summary>
	/// The gizmo prefab.
	/// </summary>
	[Header("References")]
	public GameObject rotationPrefab;
	public Transform longTouchDetectionTransform;
	public EditorDraggable positionDetector;
	[HideInInspector]
	public Transform rotateTransform;
	
	/// <summary>
	/// The size of gizmo.
	/// </summary>
	[Header("Gizmo")]
	[Range(1f,3f)]
	public float sizeOfGizmo = 1f;
	public Vector3 gizmoPositionDelta;
	[Header("General setup")]
	public bool usingGestures = true;
	public bool returnToValidRotation = true;
	#endregion
	public RotationMode rotationMode = RotationMode.Fluid;
	/// <summary>
	/// Vector3.zero means no sample has been taken yet in this drag. OnTouchEnd resets it.
	/// </summary>
	protected UnityEngine.Vector3 firstNewRot = Vector3.zero;
	
	[Header("Gestures")]
	public float rotationCoefficient = 3;
	#endregion

	/// <summary>
	/// Start reads isTrigger through this, so a Collider2D must be on this object.
	/// </summary>
	protected Collider2D SelfCollider
	{
		get
		{
			if (selfCollider == null)
			{
				return selfCollider = GetComponent<Collider2D>();
			}
			return selfCollider;
		}
		private set
		{
			selfCollider = value;
		}
	}
	
	#region monobehaviks
	
	void Awake()
	{
		// Each reference falls back to this object. positionDetector stays null if there is no
		// EditorDraggable.
		if(rotateTransform == null) rotateTransform = transform;
		if(longTouchDetectionTransform == null) longTouchDetectionTransform = transform;
		if(positionDetector == null) positionDetector = gameObject.GetComponent <EditorDraggable>(); 
	}
	/// <summary>
	/// Start is called once before the start of first Update
	/// </summary>
	void Start () 
	{
		startCalled = true;
		inputManager = MainReferences.InputManager;
		initialTriggerState = SelfCollider.isTrigger;
        //Subscribes to InputManager's events.
        inputManager.OnSecondFingerTouchStart += OnSecondFingerTouchStart;
		inputManager.OnSecondFingerTouch += OnSecondFingerTouch;
		inputManager.OnSecondFingerTouchEnd += OnSecondFingerTouchEnd;
		inputManager.OnTouchStart += OnTouchStart;
		inputManager.OnTouch += OnTouch;
		inputManager.OnTouchEnd += OnTouchEnd;
		inputManager.OnLongTouch += OnLongTouch;
		inputManager.OnTap += OnTap;
		isGizmoSelected = false;
        //Create gizmo object
		CreateRotationObject ();
        // This must come after CreateRotationObject, because Disable dereferences
        // gizmoInputObject. The gizmo starts hidden.
        Disable();
	}
	void Update()
	{
        //Disable the gizmo after ... seconds.
		if(timeBeingEnable > DelayBeforeAutoDisable) 
		{
			Disable();
		}
		timeBeingEnable += Time.deltaTime;
	}
	#endregion
	#region Enable/Disable gizmo and call back methods
	/// <summary>
	/// Disable the instance of gizmo.
	/// </summary>
	private void Disable()
	{
		timeBeingEnable = DelayBeforeAutoDisable;
		// The target is static and shared by all instances. It is cleared only if this instance
		// still owns it.
		RotationTargetTransform = RotationTargetTransform == transform ? null : RotationTargetTransform;
		gesturesEnabled = false;
		gizmoInputObject.gameObject.SetActive(false);
	}
	/// <summary>
	/// Enable the instance of gizmo.
	/// </summary>
	private void Enable()
	{
		// Whichever gizmo was enabled last becomes the one target that the gesture and drag code
		// rotate.
		RotationTargetTransform = transform;
		gesturesEnabled = true;
		timeBeingEnable = 0;
		gizmoInputObject.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Raises the tap event.
	/// </summary>
	/// <param name="touchPosition">Touch position.</param>
    protected virtual void OnTap(Vector3 touchPosition)
    {
        // A tap outside the gizmo's interactive area hides it.
        if (!inputManager.IsInteractingWithSelf(touchPosition, gizmoInputObject.interactiveArea.transform))
		{
			Disable();
		}
    }

    /// <summary>
    /// Raises the second finger touch start event.
    /// </summary>
    /// <param name="touchPositionFinger1">Finger 1's touch position.</param>
    /// <param name="touchPositionFinger2">Finger 2's touch position.</param>
    protected virtual void OnSecondFingerTouchStart(Vector3 touchPositionFinger1, Vector3 touchPositionFinger2)
    {
		if(!gesturesEnabled) return;
        // Holds the gizmo area as the dragged object for the whole gesture. OnSecondFingerTouchEnd
        // releases it.
        inputManager.ForceDraggingObject(gizmoInputObject.interactiveArea.gameObject);
        initialTouchPositionFinger1 = new Vector2(touchPositionFinger1.x, touchPositionFinger1.y);
        initialTouchPositionFinger2 = new Vector2(touchPositionFinger2.x, touchPositionFinger2.y);
        // These baselines stay fixed for the gesture. Each move is applied to them rather than to
        // the previous frame, so error does not accumulate.
        initialAngle = GetAngle(initialTouchPositionFinger1, initialTouchPositionFinger2, true);
        initialRotation = RotationTargetTransform.rotation;
    }

    protected Vector2 initialTouchPositionFinger1;
    protected Vector2 initialTouchPositionFinger2;
	
    /// <summary>
    /// Raises the second finger touch event.
    /// </summary>
    /// <param name="touchPositionFinger1">Touch position finger1.</param>
    /// <param name="touchPositionFinger2">Touch position finger2.</param>
    protected virtual void OnSecondFingerTouch(Vector3 touchPositionFinger1, Vector3 touchPositionFinger2)
    {
		if(!gesturesEnabled) return;
		timeBeingEnable = 0;
        var currentTouchPositionPoint1 = new Vector2(touchPositionFinger1.x, touchPositionFinger1.y);
        var currentTouchPositionPoint2 = new Vector2(touchPositionFinger2.x, touchPositionFinger2.y);

        var currentAngle = GetAngle(currentTouchPositionPoint1, currentTouchPositionPoint2, true);

        // With rotationCoefficient 3, fingers turning 10° give a deltaAngle of 30.
        var deltaAngle = currentAngle - initialAngle;
        var targetRotationFrame = new Vector3(0, 0, deltaAngle);
        // These three steps build a pure z turn of deltaAngle and compose its inverse with the
        // baseline. The net result is initialRotation turned by -deltaAngle about z.
        RotationTargetTransform.rotation = Quaternion.EulerAngles(Vector3.zero); //Need to restart the rotation
        RotationTargetTransform.Rotate(targetRotationFrame);
        RotationTargetTransform.rotation = initialRotation * Quaternion.Inverse(RotationTargetTransform.rotation);
        
    }
    /// <summary>
    /// Gets the angle.
    /// </summary>
    /// <returns>The angle.</returns>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    private float GetAngle(Vector2 from, Vector2 to, bool useCoefficient)
    {
        var v2 = to - from;
        // The arguments are (x, y), so the angle is measured from +y. For example, (1,0) gives 90
        // and (0,1) gives 0, in the range -180..180 before the coefficient.
        var angle = Mathf.Atan2(v2.x, v2.y)*Mathf.Rad2Deg;
		
        if (useCoefficient)
        {
            return angle * rotationCoefficient;
        }

        return angle;
    }


    /// <summary>
    /// Raises the second finger touch end event.
    /// </summary>
    /// <param name="touchPositionFinger1">Finger 1's touch position.</param>
    /// <param name="touchPositionFinger2">Finger 2's touch position.</param>
    protected virtual void OnSecondFingerTouchEnd(Vector3 touchPositionFinger1, Vector3 touchPositionFinger2)
    {
		if(!gesturesEnabled) return;
		inputManager.ForceDraggingObject(null);
        if (positionDetector != null && returnToValidRotation)
        {
        }
    }
	/// <summary>
	/// Raises the long touch event.
	/// </summary>
	/// <param name="touchPosition">Touch position.</param>
	protected virtual void OnLongTouch(Vector3 touchPosition)
	{
		// Only a long touch on longTouchDetectionTransform enables the gizmo.
		if (inputManager.IsInteractingWithSelf(touchPosition, longTouchDetectionTransform))
		{
			Enable();
		}
	}
	/// <summary>
	/// Raises the touch start event.
	/// </summary>
	/// <param name="touchPosition">Touch position.</param>
	protected virtual void OnTouchStart(Vector3 touchPosition)
    {
        timeBeingEnable = 0;
        // The baseline is taken once per touch, and only while the gizmo is visible. OnTouchEnd
        // clears the flag.
        if (!isInitialRotationSet && gizmoInputObject.gameObject.activeInHierarchy)
        {
            initialRotation = RotationTargetTransform.rotation;
            isInitialRotationSet = true;
        }
		// Dragging any object other than the gizmo area or the long-touch transform closes the
		// gizmo.
		if (inputManager.isDraggingObject != null && inputManager.isDraggingObject.GetInstanceID() != gizmoInputObject.interactiveArea.GetInstanceID() && inputManager.isDraggingObject.GetInstanceID() != longTouchDetectionTransform.GetInstanceID())
		{
			Disable();
		}
    }
	/// <summary>
	/// Raises the touch event.
	/// </summary>
	/// <param name="touchPosition">Touch position.</param>
	protected virtual void OnTouch(Vector3 touchPosition)
    {
        //Check if the user is touching/clicking the area that the gizmo objects that interacts with the object
        if (inputManager.IsInteractingWithSelf(touchPosition, gizmoInputObject.interactiveArea.transform))
        {
            Rotate(touchPosition);
        }//Check if the gizmo for the object being manipulated is active ready for rotations and is not using gestures
        else if (isGizmoSelected)
        {
            Rotate(touchPosition);
        }
    }
    /// <summary>
    /// Rotate the object towards the touch position.
    /// </summary>
    /// <param name="touchPosition">Touch position.</param>
    private void Rotate(Vector3 touchPosition)
    {
        timeBeingEnable = 0;
        // Once set, rotation continues even after the finger leaves the gizmo area, until
        // OnTouchEnd.
        isGizmoSelected = true;
        RotateTowardsTouch(touchPosition);
		if(SelfCollider.isTrigger == false)
		{
        	SelfCollider.isTrigger = true;
		}
    }
	/// <summary>
	/// Raises the touch end event.
	/// </summary>
	/// <param name="touchPosition">Touch position.</param>
	protected virtual void OnTouchEnd(Vector3 touchPosition)
    {
        isGizmoSelected = false;
        if (positionDetector != null && returnToValidRotation)
        {
        }
		firstNewRot = Vector3.zero;
        isInitialRotationSet = false;
		SelfCollider.isTrigger = initialTriggerState;
	}
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
        if (startCalled)
        {
            inputManager.OnSecondFingerTouchStart -= OnSecondFingerTouchStart;
            inputManager.OnSecondFingerTouch -= OnSecondFingerTouch;
            inputManager.OnSecondFingerTouchEnd -= OnSecondFingerTouchEnd;
            inputManager.OnTouchStart -= OnTouchStart; 
            inputManager.OnTouch -= OnTouch;
            inputManager.OnTouchEnd -= OnTouchEnd;
            inputManager.OnLongTouch -= OnLongTouch;
            inputManager.OnTap -= OnTap;
        }
	}
	#endregion
	/// <summary>
	/// Creates the rotation object.
	/// </summary>
    private void CreateRotationObject()
    {
		// Removes leftover children whose names contain the prefab name, such as its "(Clone)"
		// instances. This runs only in play mode.
		if(Application.isPlaying)
		DestroyChildren(transform);	
		
		if(gizmoInputObject == null)
		{
			// The prefab needs FreemodeGizmo on its root and a CircleLineRenderer in its children.
			gizmoInputObject = Instantiate<GameObject>(rotationPrefab, Vector3.zero, Quaternion.identity).GetComponent <FreemodeGizmo>();
			CircleLineRenderer circleRenderer = gizmoInputObject.transform.GetComponentInChildren <CircleLineRenderer>();
			circleRenderer.xradius = sizeOfGizmo;
			circleRenderer.yradius = sizeOfGizmo;
			circleRenderer.Draw();
			gizmoInputObject.transform.SetParent(transform);
			gizmoInputObject.transform.localPosition = gizmoPositionDelta;
			// The drawn radius and the touch area both use sizeOfGizmo. For example, 2 gives
			// radius 2 and an area scaled 2×.
			gizmoInputObject.interactiveArea.transform.localScale = new Vector3(sizeOfGizmo, sizeOfGizmo, sizeOfGizmo);
		}else
		{
			gizmoInputObject.transform.localPosition = gizmoPositionDelta;
		}
		
    }
    /// <summary>
    /// Destroys the rotation object.
    /// </summary>
    private void DestroyRotationObject()
    {
		if(gizmoInputObject != null)
		{
			DestroyImmediate(gizmoInputObject.gameObject);
		}
    }

    /// <summary>
    /// Rotates the object based on the touch position.
    /// </summary>
    /// <param name="touchPosition">Touch position.</param>
    private void RotateTowardsTouch(Vector3 touchPosition)
    {
        // Direction from the object to the touch. It is negated before mapping, and AdjustRotation
        // renormalizes it after z is dropped.
        touchPosition -= transform.position;
		touchPosition = touchPosition.normalized;
        Vector2 relativePoint = new Vector2(touchPosition.x, touchPosition.y);
        AdjustRotation(-relativePoint);
    }
    /// <summary>
    /// Adjusts the rotation to one of the 4 often used directions and stores within the relative touchPosition2D parameter.
    /// </summary>
    /// <param name="relativeTouchPosition">Relative touch position.</param>
    private void AdjustRotation(Vector2 relativeTouchPosition)
    {
        // Fluid mapping examples: (0,1) gives -90, (1,0) gives -180, and (0,-1) gives 90. Clamped
        // snaps to 45, 135, 225 or 315.
        var angle = 0f;
        var normalized = relativeTouchPosition.normalized;
        if (rotationMode == EditorRotationComponent.RotationMode.Fluid)
        {
            
            if (normalized.x < 0 && normalized.y >= 0)
            {
                angle = Vector2.Angle(normalized, new Vector2(-1f, 0f));
                angle = -angle;
            }
            else if (normalized.x >= 0 && normalized.y >= 0)
            {
                angle = Vector2.Angle(normalized, new Vector2(1f, 0f));
                angle = -(90 + (90 - angle));
            }
            else if (normalized.x >= 0 && normalized.y < 0)
            {
                angle = Vector2.Angle(normalized, new Vector2(1f, 0f));
                angle = 180 - angle;
            }
            else if (normalized.x < 0 && normalized.y < 0)
            {
                angle = Vector2.Angle(normalized, new Vector2(-1f, 0f));
            }
        }
        else if (rotationMode == RotationMode.Clamped)
        {
            if (normalized.x < 0 && normalized.y >= 0)
            {
                angle = Mathf.Abs(Vector2.Angle(normalized, new Vector2(-1f, 0f)));
                angle = angle > 45 ? 225 : 315;
            }
            else if (normalized.x >= 0 && normalized.y >= 0)
            {
                angle = Mathf.Abs(Vector2.Angle(normalized, new Vector2(1f, 0f)));
                angle = angle > 45 ? 225 : 135;
            }
            else if (normalized.x >= 0 && normalized.y < 0)
            {
                angle = Mathf.Abs(Vector2.Angle(normalized, new Vector2(1f, 0f)));
                angle = angle > 45 ? 45 : 135;
            }
            else if (normalized.x < 0 && normalized.y < 0)
            {
                angle = Mathf.Abs(Vector2.Angle(normalized, new Vector2(-1f, 0f)));
                angle = angle > 45 ? 45 : 315;
            }
        }

        var testRot = new Vector3(0, 0, angle - 45);
        firstNewRot = firstNewRot == Vector3.zero ? testRot : firstNewRot;
        // For z-only turns, the result is initialRotation turned by testRot minus the first
        // sample, so a drag starts without a jump. For example, a first sample of 90 and a later
        // one of 120 turn the object 30°.
        var newrot = Quaternion.Euler(initialRotation.eulerAngles - firstNewRot);
        RotationTargetTransform.rotation = newrot; //Need to restart the rotation
        RotationTargetTransform.Rotate(testRot);
    }
	/// <summary>
	/// Starts the physical movement mode.
	/// </summary>
    protected void StartPhysicalMovementMode()
    {
		// Unlike Rotate, this sets every Collider2D on the object to trigger, not just the first.
		Collider2D[] colliders = gameObject.GetComponents<Collider2D>();
		foreach(Collider2D collider in colliders)
		{
        	collider.isTrigger = true;
        }
    }
	void DestroyChildren(Transform father)
	{
		// Children are collected first so the hierarchy does not change while it is being
		// enumerated.
		List<GameObject> toDestroy = new List<GameObject>();
		foreach(Transform child in father)
		{
			if(child.name.Contains(rotationPrefab.name))
			{
				toDestroy.Add(child.gameObject);
			}
		}
		toDestroy.ForEach(delegate(GameObject child)
		{
			DestroyImmediate(child);
		});
	}
}
