/*
 * Lets one map section be dragged by touch within limits taken from its background tiles and the
 * main camera. When the touch ends it eases back toward its starting x, and it slides off screen
 * to change section horizontally. A physics-step check of interactableArea against selfCollider
 * decides which instance is active, raises the activation delegates and sets the shared static
 * ActiveMap. Only that instance reacts to touches, arrows and per-frame movement. The static
 * TransitionTakingPlace pauses every instance during a slide, and tweenRunning pauses one instance
 * while it recenters. During a drag the recorded siblings are nested under this transform so they
 * move with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class MapScroller : MonoBehaviour
{
    public enum VerticalAlignmentOnActive
    {
        Top,
        Bottom,
        Center,
        LastPosition
    }

    public enum MapPosition
    {
        OwnCircuses,
        Local,
        Remote
    }

    public enum TypeOfMapMovement
    {
        Free,
        OnlyVertical,
        OnlyHorizontal,
        LockedAll,
        FirstDetected
    }

    public enum MainDirection
    {
        Horizontal,
        Vertical,
        None,
        NotSet,
    }

    private enum ExcludedAxis
    {
        X,
        Y,
        Z,
        NONE
    }

    /// <summary>
    /// Parameterless callback type for the two section toggles below; each field is a multicast
    /// delegate that other components may add handlers to.
    /// </summary>
    public delegate void MapSectionToggle();
    /// <summary>
    /// Raised from FixedUpdate when selfCollider starts touching interactableArea; Awake adds the
    /// location toast and the arrow flags to it.
    /// </summary>
    public MapSectionToggle OnMapSectionActivated;
    /// <summary>
    /// Raised from FixedUpdate when selfCollider stops touching interactableArea; nothing in this
    /// class subscribes to it.
    /// </summary>
    public MapSectionToggle OnMapSectionDeactivated;

    /// <summary>
    /// Shared by all instances. MoveLeft and MoveRight set it and TransitionEnded clears it; while
    /// it is true every instance ignores input and skips its activation checks.
    /// </summary>
    public static bool TransitionTakingPlace = false;
    /// <summary>
    /// Set to whichever active instance runs FixedUpdate last in a step. It is never reset to null
    /// here, so it keeps pointing at the previous map until another one becomes active.
    /// </summary>
    public static MapScroller ActiveMap = null;

    [Header("Functional")]
    public string mapLocationNameKeystring;
    public TypeOfMapMovement typeOfMovementLock;
    public Collider2D interactableArea;
    [Header("Transition")]
    public VerticalAlignmentOnActive verticalAlignment = VerticalAlignmentOnActive.LastPosition;
    /// <summary>
    /// Offset from the map position to the touch point after scaling by movementCoefficient, with z
    /// forced to 0. Subtracting it from the scaled touch keeps the grabbed point under the finger.
    /// It is zeroed when a drag or an arrow move ends.
    /// </summary>
    protected Vector3 touchDeltaToCenterOfDraggable = Vector3.zero;
    public bool useInertia = true;
    public float inertiaIntensifier = 10f;
    [Header("Camera Borders")]
    public Vector3 cameraUpperRightCorner;
    public Vector3 cameraLowerLeftCorner;
    [Header("Sprite Borders")]
    public Vector2 spriteUpperRightCorner;
    public Vector2 spriteLowerLeftCorner;
    [Range(0.1f, 2f)]
    public float movementCoefficient = 1;
    [Header("Reference")]
    public Transform mainParent;
    public Collider2D selfCollider;
    public Transform connector;
    public SpriteRenderer forestRenderer;
    public ActiveAt leftArrow;
    public ActiveAt rightArrow;
    public bool leftArrowActive = false;
    public bool rightArrowActive = false;
    public HorizontalTransition transitionDetectorLeft;
    public HorizontalTransition transitionDetectorRight;
    public TweenVector3 backToCenter;
    public TweenVector3 screenTransition;
    /// <summary>
    /// Other maps whose vertical position is realigned by SetFixedPositionIfArrivngOutOfBounds each
    /// time this map starts a slide.
    /// </summary>
    public List<MapScroller> notifierOfScreenChange;
    /// <summary>
    /// Extents of the background tiles relative to the map origin, filled by DefineMinAndMax. Added
    /// to a position, they give the sprite corners that the clamping compares with the camera
    /// corners.
    /// </summary>
    protected Vector2 minLocalPosition;
    protected Vector2 maxLocalPosition;
    protected InputManager inputManager;
    protected Vector3 touchPosition;
    protected bool isMapMoving = false;
    protected float maxVerticalPosition;
    /// <summary>
    /// Sentinel start value; GetActiveRenderersBoundsSize resets both vertical bounds before
    /// scanning tiles.
    /// </summary>
    protected float minVerticalPosition = 99999f;
    protected Vector3 halfOfTheSize;
    [Header("Debug")]
    public bool tweenRunning = false;
    /// <summary>
    /// Filled once in Awake from the parent's children at that moment; objects added to the parent
    /// later are never nested during drags.
    /// </summary>
    public List<Transform> siblings = new List<Transform>();

    /// <summary>
    /// The (-1,-1,-1) value marks "not recorded yet" for the check in OnEnable.
    /// </summary>
    protected Vector3 initialPosition = new Vector3(-1, -1, -1);
    /// <summary>
    /// Its x is the target of the recentering tween. It is refreshed whenever the parent changes,
    /// because a local position only has meaning relative to one parent.
    /// </summary>
    protected Vector3 initialLocalPosition = Vector3.zero;
    protected Transform currentParent;
    /// <summary>
    /// Chosen at most once per drag in FirstDetected mode and reset to NotSet after each drag or
    /// arrow move.
    /// </summary>
    public MainDirection mainDirection;
    protected Vector3 positionBeforeScreenTransition = Vector3.zero;

    [ReadOnly] public bool amIActive;

    /// <summary>
    /// The touch start point and time feed the 1-unit threshold in Move and the speed used for
    /// inertia in CenterMapInCamera.
    /// </summary>
    protected Vector3 initialTouchPosition;
    protected float initialTouchPositionTime;
    /// <summary>
    /// Once true, the rest of the drag goes through the movement-lock rules; OnTouchStart clears
    /// it.
    /// </summary>
    protected bool lockedDirection;
    protected bool underIntertia;

    /// <summary>
    /// Awake runs before Start subscribes to input, so the start position, the parent and the
    /// sibling list are captured before any drag can reparent objects.
    /// </summary>
    void Awake()
    {
        mainDirection = MainDirection.NotSet;
        initialPosition = transform.position;
        initialLocalPosition = transform.localPosition;
        currentParent = transform.parent;

        OnMapSectionActivated += ShowToastOfLocation;
        OnMapSectionActivated += ToggleArrowsControlBoolean;

        // Needs a parent and an assigned interactableArea, since FillSiblingsList reads both.
        FillSiblingsList();
    }

    void Start()
    {
        // Every instance subscribes; the ActiveMap checks inside the handlers decide which one
        // acts.
        inputManager = MainReferences.InputManager;
        inputManager.OnTouchStart += OnTouchStart;
        inputManager.OnTouch += OnTouch;
        inputManager.OnTouchEnd += OnTouchEnd;
    }

    void FillSiblingsList()
    {
        foreach (Transform sibling in transform.parent)
        {
            // Skips this map, the interactable area and the child named "Curtains", so these stay
            // under the original parent when the map is dragged.
            if (sibling != transform && sibling != interactableArea.transform && sibling.name != "Curtains")
            {
                siblings.Add(sibling);
            }
        }
    }

    void OnParentChange()
    {
        // Keeps the recenter target in the coordinate space of the new parent.
        initialLocalPosition = transform.localPosition;
    }

    private void OnEnable()
    {
        //I found no better way of doing this without inheriting from MapScroller
        if (initialPosition == new Vector3(-1, -1, -1))
        {
            initialPosition = transform.position;
        }


        // Tile extents and camera corners are measured again on every enable.
        DefineMinAndMax();
    }

    void FixedUpdate()
    {
        // Activation does not change while this map recenters or while any map slides.
        if (tweenRunning) return;
        if (TransitionTakingPlace) return;

        if (transform.parent != currentParent)
        {
            OnParentChange();
            currentParent = transform.parent;
        }

        // The events fire only on a change of state, because amIActive is updated only after both
        // comparisons. Touching on two steps in a row raises Activated once.
        if (!amIActive && interactableArea.IsTouching(selfCollider))
        {
            if (OnMapSectionActivated != null) OnMapSectionActivated();
        }

        if (amIActive && !interactableArea.IsTouching(selfCollider))
        {
            if (OnMapSectionDeactivated != null) OnMapSectionDeactivated();
        }

        amIActive = interactableArea.IsTouching(selfCollider);

        if (amIActive) ActiveMap = this;
    }

    private void LateUpdate()
    {
        // this is the only time the change must be analyezed during runtime
        // in edit perspective it doesn't matter cause the map is not centered.
        if (tweenRunning)
        {
            ClampPositionToBorders();
        }
    }

    void Update()
    {
        // The map follows the finger only while a drag on the active map is under way and no
        // pop-up, tween or slide is running.
        if (MainReferences.PopUpManager.hasPopUpActive) return;
        if (tweenRunning) return;
        if (ActiveMap != this) return;
        if (TransitionTakingPlace) return;
        if (isMapMoving)
        {
            Move();
        }
    }

    void ShowToastOfLocation()
    {
        // On activation, shows the localized location name for the default duration.
        ToastManager.Show(LabelLocalizationManager.GetLabel(mapLocationNameKeystring), ToastManager.DefaultDuration);
    }

    void ToggleArrowsControlBoolean()
    {
        // Applies the arrow visibility set in the inspector for this section.
        leftArrow.controlBoolean = leftArrowActive;
        rightArrow.controlBoolean = rightArrowActive;
    }

    void DisableArrowsControlBoolean()
    {
        // Hides both arrows while a slide is running.
        leftArrow.controlBoolean = false;
        rightArrow.controlBoolean = false;
    }

    void MakeAllSiblingsChildren()
    {
        // First moves this map and every sibling under mainParent, then nests the siblings under
        // this transform so moving the map carries them. RestoreSiblings undoes the nesting.
        // OnTouchStart and each OnTouch over the area call this.
        transform.SetParent(mainParent);

        foreach (var sibling in siblings)
        {
            sibling.SetParent(mainParent);
        }

        foreach (var sibling in siblings)
        {
            sibling.SetParent(transform);
        }
    }

    void ClampPositionToBorders()
    {
        // Checks the current position against the camera. Only a vertical overshoot stops the
        // tween and snaps the map to the matching vertical limit. A horizontal overshoot is left
        // to the tween, whose target x is the start x.
        bool clampExecuted = false;
        bool clampUpperSide = false;
        bool horizontalClamp = false;
        UpdateSpriteCornersPosition(transform.position);
        Vector3 positionClamped = ClampNewPositionWithMinAndMax(transform.position, out clampExecuted, out clampUpperSide, out horizontalClamp);

        if (clampExecuted)
        {
            if (!horizontalClamp)
            {
                backToCenter.Stop();
            }

            // The upper-side flag means the map went too far down, so it snaps to GetYMaxPoint.
            // Otherwise it went too far up and snaps to GetYMinPoint.
            if (clampUpperSide && !horizontalClamp)
            {
                SetVerticalPoint(GetYMaxPoint());
            }
            else
            if (!clampUpperSide && !horizontalClamp)
            {
                SetVerticalPoint(GetYMinPoint());
            }
        }
    }

    public void RestoreSiblings()
    {
        // Undoes MakeAllSiblingsChildren: this map and the siblings become direct children of
        // mainParent again.
        transform.SetParent(mainParent);

        foreach (var sibling in siblings)
        {
            sibling.SetParent(mainParent);
        }
    }

    public void TransitionEnded()
    {
        TransitionTakingPlace = false;
    }

    Vector3 GetActiveRenderersBoundsSize(out int numberOfTiles)
    {
        // Scans the children of the "BackgroundTiles" child and returns the widest tile width
        // together with the summed heights and depths. It also records the highest and lowest tile
        // local y. Example: three tiles 8 wide and 10 high at y 0, 10 and 20 give (8, 30, z), a
        // count of 3 and a y range of 0 to 20.
        Vector3 sumOfBothSides = Vector3.zero;
        maxVerticalPosition = -99999f;
        minVerticalPosition = 99999f;
        numberOfTiles = 0;
        float maxWith = 0;

        foreach (Transform tile in transform.Find("BackgroundTiles"))
        {
            SpriteRenderer spriteRenderer = tile.GetComponent<SpriteRenderer>();
            sumOfBothSides += spriteRenderer.bounds.size;

            if (spriteRenderer.bounds.size.x > maxWith) maxWith = spriteRenderer.bounds.size.x;

            maxVerticalPosition = tile.localPosition.y >= maxVerticalPosition ? tile.localPosition.y : maxVerticalPosition;
            minVerticalPosition = tile.localPosition.y <= minVerticalPosition ? tile.localPosition.y : minVerticalPosition;

            numberOfTiles++;
        }

        return new Vector3(maxWith, sumOfBothSides.y, sumOfBothSides.z);
    }

    public void DefineMinAndMax()
    {
        int numberOfTiles;
        // With the example above, half size is (4, 15). The y limits add half the average tile
        // height, 15/3 = 5, beyond the outer tile centres, so maxLocal is (4, 25) and minLocal is
        // (-4, -5): the outer tile edges.
        halfOfTheSize = GetActiveRenderersBoundsSize(out numberOfTiles) * 0.5f;
        // Viewport corners (0,0) and (1,1) become world-space camera corners and serve as the
        // clamping frame.
        cameraUpperRightCorner = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
        cameraLowerLeftCorner = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));

        maxLocalPosition = new Vector2(halfOfTheSize.x, maxVerticalPosition + halfOfTheSize.y / numberOfTiles);
        minLocalPosition = new Vector2(-halfOfTheSize.x, minVerticalPosition - halfOfTheSize.y / numberOfTiles);
    }

    protected Vector3 initialTouchDeltaVector;
    private void OnTouchStart(Vector3 touchPosition)
    {
        // Stored before the guards, so the field holds the latest touch even for a map that then
        // ignores it.
        this.touchPosition = touchPosition;

        if (MainReferences.PopUpManager.hasPopUpActive) return;
        if (ActiveMap != this) return;
        if (TransitionTakingPlace) return;

        if (inputManager.IsInteractingWithSelf(touchPosition, interactableArea.transform))
        {
            // Takes the full grab offset at the start of the drag, so the map does not jump to the
            // finger.
            UpdateInitialTouchDelta(touchPosition, ExcludedAxis.NONE);

            isMapMoving = true;
            lockedDirection = false;
            initialTouchPosition = touchPosition;
            initialTouchPositionTime = Time.time;
            MakeAllSiblingsChildren();

            // A new touch interrupts recentering; tweenRunning is left as it is here.
            if (tweenRunning)
            {
                backToCenter.Stop();
            }
        }
    }

    void UpdateInitialTouchDelta(Vector3 touchPosition, ExcludedAxis excludedAxis)
    {
        // Recomputes the grab offset from the current touch and the current transform position,
        // while the excluded axis keeps its old offset. The clamp passes Y after a horizontal
        // clamp and X after a vertical one, so only the clamped axis is re-based and dragging back
        // does not jump.
        float oldXDelta = touchDeltaToCenterOfDraggable.x;
        float oldYDelta = touchDeltaToCenterOfDraggable.y;
        float oldZDelta = touchDeltaToCenterOfDraggable.z;

        //need to convert to game world cause touch position is in screen coordenates
        touchDeltaToCenterOfDraggable = (touchPosition * movementCoefficient) - transform.position;
        // z is zeroed so the offset never shifts the map's depth.
        touchDeltaToCenterOfDraggable = new Vector3(touchDeltaToCenterOfDraggable.x, touchDeltaToCenterOfDraggable.y, 0);

        switch (excludedAxis)
        {
            case ExcludedAxis.X:
                touchDeltaToCenterOfDraggable = new Vector3(oldXDelta, touchDeltaToCenterOfDraggable.y, touchDeltaToCenterOfDraggable.z);
                break;
            case ExcludedAxis.Y:
                touchDeltaToCenterOfDraggable = new Vector3(touchDeltaToCenterOfDraggable.x, oldYDelta, touchDeltaToCenterOfDraggable.z);
                break;
            case ExcludedAxis.Z:
                touchDeltaToCenterOfDraggable = new Vector3(touchDeltaToCenterOfDraggable.x, touchDeltaToCenterOfDraggable.y, oldZDelta);
                break;
            default:
                break;
        }
    }

    private void OnTouch(Vector3 touchPosition)
    {
        this.touchPosition = touchPosition;
        if (MainReferences.PopUpManager.hasPopUpActive) return;
        if (tweenRunning) return;
        if (ActiveMap != this) return;
        if (TransitionTakingPlace) return;
        if (inputManager.IsInteractingWithSelf(touchPosition, interactableArea.transform))
        {
            isMapMoving = true;
            // Nests the siblings again on each touch frame over the area, so they stay attached
            // while the drag goes on.
            MakeAllSiblingsChildren();
        }
    }

    private void OnTouchEnd(Vector3 touchPosition)
    {
        if (MainReferences.PopUpManager.hasPopUpActive) return;
        if (tweenRunning) return;
        if (ActiveMap != this) return;
        if (TransitionTakingPlace) return;
        if (isMapMoving)
        {
            // The offset is cleared so the next drag starts from a fresh grab point.
            touchDeltaToCenterOfDraggable = Vector3.zero;

            // Both detectors are checked for both directions; any one reporting ToLeft or ToRight
            // starts a slide.
            if (transitionDetectorLeft.potentialTransitionDirection == HorizontalTransition.PossibleTransitionDetected.ToLeft)
            {
                MoveLeft();
            }

            if (transitionDetectorLeft.potentialTransitionDirection == HorizontalTransition.PossibleTransitionDetected.ToRight)
            {
                MoveRight();
            }

            if (transitionDetectorRight.potentialTransitionDirection == HorizontalTransition.PossibleTransitionDetected.ToLeft)
            {
                MoveLeft();
            }

            if (transitionDetectorRight.potentialTransitionDirection == HorizontalTransition.PossibleTransitionDetected.ToRight)
            {
                MoveRight();
            }

            // The map recenters only when neither detector reports a transition.
            if (transitionDetectorLeft.potentialTransitionDirection == HorizontalTransition.PossibleTransitionDetected.None && transitionDetectorRight.potentialTransitionDirection == HorizontalTransition.PossibleTransitionDetected.None)
            {
                CenterMapInCamera(touchPosition);
            }

            // Clearing these ends the drag, so Update stops calling Move and FirstDetected picks a
            // direction again next time.
            mainDirection = MainDirection.NotSet;
            isMapMoving = false;
        }
    }

    /// <summary>
    /// Assigns the position saved when the last slide started.
    /// </summary>
    public void ResetInitialPosition()
    {
        transform.position = positionBeforeScreenTransition;
    }

    public void ArrowMoveLeft()
    {
        if (MainReferences.PopUpManager.hasPopUpActive) return;
        if (tweenRunning) return;
        if (ActiveMap != this) return;
        if (TransitionTakingPlace) return;
        if (amIActive)
        {
            isMapMoving = true;
            touchDeltaToCenterOfDraggable = Vector3.zero;
            MakeAllSiblingsChildren();
            // The left arrow calls MoveRight and the right arrow calls MoveLeft, so the map slides
            // in the opposite direction to the arrow.
            MoveRight();
            mainDirection = MainDirection.NotSet;
            isMapMoving = false;
        }
    }

    public void ArrowMoveRight()
    {
        if (MainReferences.PopUpManager.hasPopUpActive) return;
        if (tweenRunning) return;
        if (ActiveMap != this) return;
        if (TransitionTakingPlace) return;
        if (amIActive)
        {
            isMapMoving = true;
            touchDeltaToCenterOfDraggable = Vector3.zero;
            MakeAllSiblingsChildren();
            MoveLeft();
            mainDirection = MainDirection.NotSet;
            isMapMoving = false;
        }
    }

    void MoveLeft()
    {
        // Raises the shared flag, which blocks input and activation checks on every map until
        // TransitionEnded runs, and saves the start position for ResetInitialPosition.
        DisableArrowsControlBoolean();

        TransitionTakingPlace = true;
        positionBeforeScreenTransition = transform.localPosition;
        screenTransition.from = positionBeforeScreenTransition;
        // The camera terms cancel, so the target x is -(forest width + 2 * halfOfTheSize.x).
        // Example: forest width 20 and half width 4 give -28.
        screenTransition.to = new Vector3(-(forestRenderer.bounds.size.x + (cameraLowerLeftCorner.x + (halfOfTheSize.x - cameraLowerLeftCorner.x)) * 2), transform.localPosition.y, screenTransition.from.z);
        screenTransition.Play(true);

        foreach (var map in notifierOfScreenChange)
        {
            // Each listed map realigns vertically at once, so it does not show up out of bounds
            // when it comes into view.
            map.SetFixedPositionIfArrivngOutOfBounds();
        }
    }

    private void MoveRight()
    {
        DisableArrowsControlBoolean();

        TransitionTakingPlace = true;
        positionBeforeScreenTransition = transform.localPosition;
        screenTransition.from = positionBeforeScreenTransition;
        // Mirror of MoveLeft: the target x is forest width + 2 * halfOfTheSize.x, so 20 and 4 give
        // +28.
        screenTransition.to = new Vector3(forestRenderer.bounds.size.x + (cameraUpperRightCorner.x + (halfOfTheSize.x - cameraUpperRightCorner.x)) * 2, transform.localPosition.y, screenTransition.from.z);
        screenTransition.Play(true);

        foreach (var map in notifierOfScreenChange)
        {
            map.SetFixedPositionIfArrivngOutOfBounds();
        }
    }

    private void CenterMapInCamera(Vector3 touchPosition)
    {
        // Without inertia, the tween lasts 0.25 and keeps the current y.
        float duration = 0.25f;
        float inertiaMagnitude = 0f;

        if (useInertia)
        {
            // The parameter is the release point and the field is the last OnTouch position, which
            // OnTouchEnd does not overwrite. The difference is therefore the final vertical flick.
            Vector3 difference = touchPosition - this.touchPosition;
            // Speed is the distance from the touch start to the last touch, divided by the time
            // since the touch began.
            float speed = Vector3.Distance(initialTouchPosition, this.touchPosition) / (Time.time - initialTouchPositionTime);
            inertiaMagnitude = inertiaIntensifier * (difference.y) * speed;
            // Example: intensifier 10, flick 0.2 and speed 20 give 40, which is kept. A result
            // beyond ±100 is capped to 100 times the value from Utilities.GetSign. The capped size
            // picks the duration from the 0–100 and 1–2 ranges.
            inertiaMagnitude = Mathf.Abs(inertiaMagnitude) > 100 ? 100 * Utilities.GetSign(inertiaMagnitude) : inertiaMagnitude;
            duration = Utilities.ConvertRange(0, 100, 1, 2, Mathf.Abs(inertiaMagnitude));
        }

        Vector3 bTCFrom = new Vector3(transform.localPosition.x, transform.localPosition.y, backToCenter.from.z);
        // Local x returns to the start x, and local y moves on by the inertia offset.
        Vector3 bTCTo = new Vector3(initialLocalPosition.x, transform.localPosition.y + inertiaMagnitude, backToCenter.to.z);
        float xDist = Vector2.Distance(new Vector2(bTCFrom.x, 0), new Vector2(bTCTo.x, 0));
        float yDist = Vector2.Distance(new Vector2(0, bTCFrom.y), new Vector2(0, bTCTo.y));
        // A mostly horizontal return always takes 0.25, whatever the inertia gives.
        float calculatedDuration = xDist > yDist ? 0.25f : duration;

        // Blocks input and activation for this map until TweenEnded clears the flag.
        tweenRunning = true;
        backToCenter.from = bTCFrom;
        backToCenter.to = bTCTo;
        backToCenter.duration = calculatedDuration;
        backToCenter.Play(true);
    }

    public void TweenEnded()
    {
        tweenRunning = false;
    }

    void Move()
    {
        Vector3 newPosition = transform.position;

        //define inital axis movement
        if (Vector3.Distance(initialTouchPosition, touchPosition) < 1f &&
            typeOfMovementLock != TypeOfMapMovement.LockedAll &&
            lockedDirection == false)
        {
            Vector3 adjustTouchPosition = touchPosition * movementCoefficient;
            newPosition = new Vector3(adjustTouchPosition.x, adjustTouchPosition.y, transform.position.z) - touchDeltaToCenterOfDraggable;
        }
        else
        {
            // Once the touch passes the threshold, the lock stays on until the next OnTouchStart.
            lockedDirection = true;
            newPosition = ApplyInputDetectionAndStateRules();
        }

        bool clampExecuted = false;
        bool upperSide = false;
        bool horizontalClamp = false;
        // Corners must be updated for the candidate position first, because the clamp reads them.
        UpdateSpriteCornersPosition(newPosition);
        newPosition = ClampNewPositionWithMinAndMax(newPosition, out clampExecuted, out upperSide, out horizontalClamp);

        transform.position = (newPosition);
    }


    /// <summary>
    /// Builds the target position from the scaled touch minus the grab offset. Restricted modes
    /// keep the current value on the blocked axis and drop that axis's offset.
    /// </summary>
    private Vector3 ApplyInputDetectionAndStateRules()
    {
        Vector3 adjustTouchPosition = touchPosition * movementCoefficient;

        switch (typeOfMovementLock)
        {
            case TypeOfMapMovement.Free:
                return new Vector3(adjustTouchPosition.x, adjustTouchPosition.y, transform.position.z) - touchDeltaToCenterOfDraggable;
            case TypeOfMapMovement.OnlyVertical:
                return new Vector3(transform.position.x, adjustTouchPosition.y, transform.position.z) - new Vector3(0, touchDeltaToCenterOfDraggable.y, touchDeltaToCenterOfDraggable.z);
            case TypeOfMapMovement.OnlyHorizontal:
                return new Vector3(adjustTouchPosition.x, transform.position.y, transform.position.z) - new Vector3(touchDeltaToCenterOfDraggable.x, 0, touchDeltaToCenterOfDraggable.z);
            case TypeOfMapMovement.LockedAll:
                return transform.position;
            case TypeOfMapMovement.FirstDetected:
                // FirstDetected picks its axis once per drag, from the first target after the lock
                // threshold.
                if (mainDirection == MainDirection.NotSet) mainDirection = GetMainDirection(new Vector2(adjustTouchPosition.x, adjustTouchPosition.y) - new Vector2(touchDeltaToCenterOfDraggable.x, touchDeltaToCenterOfDraggable.y));

                if (mainDirection == MainDirection.Horizontal)
                {
                    return new Vector3(adjustTouchPosition.x, transform.position.y, transform.position.z) - new Vector3(touchDeltaToCenterOfDraggable.x, 0, touchDeltaToCenterOfDraggable.z);
                }

                if (mainDirection == MainDirection.Vertical)
                {
                    return new Vector3(transform.position.x, adjustTouchPosition.y, transform.position.z) - new Vector3(0, touchDeltaToCenterOfDraggable.y, touchDeltaToCenterOfDraggable.z);
                }

                // A tie leaves the direction NotSet, so the map stays put this frame and tries
                // again next frame.
                return transform.position;

            default:
                return new Vector3(adjustTouchPosition.x, adjustTouchPosition.y, transform.position.z) - touchDeltaToCenterOfDraggable;
        }
    }


    /// <summary>
    /// Compares the candidate target with the current position. Example: current (0,0) and target
    /// (3,1) give a normalized direction with |x| greater than |y|, so Horizontal.
    /// </summary>
    MainDirection GetMainDirection(Vector2 newPosition)
    {
        Vector2 currentPosition = new Vector2(transform.position.x, transform.position.y);

        Vector2 translationDirection = (currentPosition - newPosition).normalized;

        //if it's exactly the same it doesn't matter and will probably be cleared in the next frame.
        if (Mathf.Abs(translationDirection.x) == Mathf.Abs(translationDirection.y)) return MainDirection.NotSet;

        return Mathf.Abs(translationDirection.x) > Mathf.Abs(translationDirection.y) ? MainDirection.Horizontal : MainDirection.Vertical;
    }

    /// <summary>
    /// Uses the sprite corners set by UpdateSpriteCornersPosition. It reports through the out flags
    /// whether and how it clamped, and it re-bases the grab offset on each clamped axis. When both
    /// edges of an axis are outside the camera, or both inside, that axis is left as it is.
    /// </summary>
    Vector3 ClampNewPositionWithMinAndMax(Vector3 newPosition, out bool clampedExecuted, out bool upperSide, out bool horizontalClamp)
    {
        float newX = newPosition.x;
        float newY = newPosition.y;

        clampedExecuted = false;
        upperSide = false;
        horizontalClamp = false;

        // The map was pushed left until its right edge came inside the view. GetXMaxPoint puts the
        // right edge on the camera's right: with camera right 5 and minLocal.x -4, x becomes 1,
        // and 1 + 4 = 5.
        if (spriteLowerLeftCorner.x < cameraLowerLeftCorner.x && spriteUpperRightCorner.x <= cameraUpperRightCorner.x)
        {
            newX = GetXMaxPoint();
            UpdateInitialTouchDelta(touchPosition, ExcludedAxis.Y);
            clampedExecuted = true;
            horizontalClamp = true;
        }
        else if (spriteUpperRightCorner.x > cameraUpperRightCorner.x && spriteLowerLeftCorner.x >= cameraLowerLeftCorner.x)
        {
            newX = GetXMinPoint();
            UpdateInitialTouchDelta(touchPosition, ExcludedAxis.Y);
            clampedExecuted = true;
            horizontalClamp = true;
        }
        else
        {
            newX = newPosition.x;
        }

        // Same test on y. The bottom edge is below the camera while the top edge is inside, so the
        // map went too far down and upperSide is set.
        if (spriteLowerLeftCorner.y < cameraLowerLeftCorner.y && spriteUpperRightCorner.y <= cameraUpperRightCorner.y)
        {
            newY = GetYMaxPoint();
            UpdateInitialTouchDelta(touchPosition, ExcludedAxis.X);
            clampedExecuted = true;
            upperSide = true;
        }
        else if (spriteUpperRightCorner.y > cameraUpperRightCorner.y && spriteLowerLeftCorner.y >= cameraLowerLeftCorner.y)
        {
            newY = GetYMinPoint();
            UpdateInitialTouchDelta(touchPosition, ExcludedAxis.X);
            clampedExecuted = true;
            upperSide = false;
        }
        else
        {
            newY = newPosition.y;
        }

        Vector3 v3 = new Vector3(newX, newY, newPosition.z);
        return v3;
    }


    /// <summary>
    /// Realigns the map vertically when another map starts a slide. LastPosition keeps the current
    /// y but limits it to the range from GetYMaxPoint to GetYMinPoint: with the worked values -19
    /// and 1, a y of 5 becomes 1 and a y of -25 becomes -19.
    /// </summary>
    private void SetFixedPositionIfArrivngOutOfBounds()
    {
        switch (verticalAlignment)
        {
            case VerticalAlignmentOnActive.Top:
                SetVerticalPoint(GetYMaxPoint());
                break;
            case VerticalAlignmentOnActive.Bottom:
                SetVerticalPoint(GetYMinPoint());
                break;
            case VerticalAlignmentOnActive.LastPosition:
                if (transform.position.y < GetYMaxPoint())
                    SetVerticalPoint(GetYMaxPoint());

                if (transform.position.y > GetYMinPoint())
                    SetVerticalPoint(GetYMinPoint());
                break;
            case VerticalAlignmentOnActive.Center:
                SetVerticalPoint(GetYMidPoint());
                break;
            default:
                break;
        }
    }

    private float GetXMaxPoint()
    {
        // Both corner terms work together so the clamped map's right edge sits on the camera's
        // right edge; see the example in the clamp.
        return minLocalPosition.x + cameraUpperRightCorner.x;
    }

    private float GetXMinPoint()
    {
        return maxLocalPosition.x + cameraLowerLeftCorner.x;
    }

    private float GetYMaxPoint()
    {
        // Example: camera at y 0 with corners at -5 and 5, and local y range -5 to 25. The
        // amplitude is 30 and GetYMinPoint is 1, so the result is 1 - 30 + 10 = -19, which puts
        // the map's top edge at 6.
        float verticalAmplitude = Vector2.Distance(new Vector2(0, maxLocalPosition.y), new Vector2(0, minLocalPosition.y));

        return GetYMinPoint() - verticalAmplitude + Mathf.Abs(cameraLowerLeftCorner.y - cameraUpperRightCorner.y);
    }

    private float GetYMinPoint()
    {
        //a one os plus here to avoid inconsistencies and a frame that wouldn't clamp top
        return Mathf.Abs(Camera.main.transform.position.y + minLocalPosition.y - cameraLowerLeftCorner.y) + 1;
    }

    private float GetYMidPoint()
    {
        // With -19 and 1 the distance is 20, so the midpoint is -19 + 10 = -9.
        float verticalAmplitude = Vector2.Distance(new Vector2(0, GetYMinPoint()), new Vector2(0, GetYMaxPoint()));

        return GetYMaxPoint() + verticalAmplitude / 2;
    }


    private void SetVerticalPoint(float point)
    {
        // Changes only y in world space, leaving x and z as they are.
        transform.position = new Vector3(transform.position.x, point, transform.position.z);
    }

    void UpdateSpriteCornersPosition(Vector3 newPosition)
    {
        // Sprite corners follow from a candidate position plus the local extents; the clamp
        // compares them with the camera corners.
        spriteUpperRightCorner = new Vector2(newPosition.x, newPosition.y) + maxLocalPosition;
        spriteLowerLeftCorner = new Vector2(newPosition.x, newPosition.y) + minLocalPosition;
    }
}
