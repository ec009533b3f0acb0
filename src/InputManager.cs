using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages Inputs and touches
/// </summary>
public class InputManager : MonoBehaviour
{
    #region SERIALIZED FIELDS
    /// <summary>
    /// The held object. While it is set, IsInteractingWithSelf accepts only this object, until a
    /// touch end clears it.
    /// </summary>
    [SerializeField] private GameObject _isDraggingObject;           //if not null we are threating inputs as 'dragging'
    #endregion

    #region PRIVATE FIELDS
    /// <summary>
    /// Instance ids (as strings) of transforms already accepted during the current press. They
    /// short-circuit later checks until touch end clears the list.
    /// </summary>
    private List<string> objectIsBeingTouched = new List<string>(); //list of touched id objects
    #endregion

    #region PUBLIC FIELDS
    public float doubleClickCatchTime = .25f;                       //time between clicks to be catched
    /// <summary>
    /// Defaults to 0. The tap test needs initialInputTime + tapCatchTime &gt; Time.time, so no tap
    /// fires unless this is set above 0.
    /// </summary>
    public float tapCatchTime;                                      //time to catch tap after a touch
    public float tapCatchDeltaDistance = .5f;                       //distance to catch tap after a touch

    /// <summary>
    /// Static, so all instances share it. The long touch fires once the counter strictly exceeds
    /// this value.
    /// </summary>
    public static float LongTouchDuration = 1;                      //how much time to trigger a long touch

    [HideInInspector] public GameObject lastDraggedObject;          //reference to last dragged object
    #endregion

    #region EVENTS
    public delegate void TouchStart(Vector3 touchPosition);         //on mouse left button down
    public TouchStart OnTouchStart;
    public delegate void Touch(Vector3 touchPosition);              //on mouse left button down an mouse moving position != 0
    public Touch OnTouch;
    public delegate void TouchEnd(Vector3 touchPosition);           //on mouse up
    public TouchEnd OnTouchEnd;
    public delegate void LongTouch(Vector3 touchPosition);          //on touch delay of 1f
    public LongTouch OnLongTouch;
    public delegate void DoubleTouch(Vector3 touchPosition);        //on early followed touch ( < doubleClickCatchTime)
    public DoubleTouch OnDoubleTouch;
    public delegate void Tap(Vector3 touchPosition);                //on touch up without a touch move below catchDeltaDistance and with a time below < tapCatchTime    
    public Tap OnTap;
    public Tap OnTapEnded;
    public delegate void SecondFingerTouchStart(Vector3 touchPositionFinger1, Vector3 touchPositionFinger2);    //event to detect second finger
    public SecondFingerTouchStart OnSecondFingerTouchStart;
    public delegate void SecondFingerTouch(Vector3 touchPositionFinger1, Vector3 touchPositionFinger2);         //event to detect second finger still being touched
    public SecondFingerTouch OnSecondFingerTouch;
    public delegate void SecondFingerTouchEnd(Vector3 touchPositionFinger1, Vector3 touchPositionFinger2);      //event to detect second finger touch end
    public SecondFingerTouchEnd OnSecondFingerTouchEnd;
    #endregion

    #region Getters
    public GameObject isDraggingObject { get { return _isDraggingObject; } }
    #endregion

    #region PRIVATE CACHE FIELDS
    private Vector3 lastMousePosition;                          //to cache last position from mouse
    private bool longTouchEventCalled;                          //to cache if we hit long touch event or not
    private float longTouchCounter;                             //to cache how much time a mouse or touch been pressed
    private float lastClickTime;                                //to cache time from last click
    private float initialInputTime;                             //to cache initial input time to detect taps
    private Vector3 initialPosition;                            //to cache initial input position
    private bool resetCoroutineCreated;                         //to cache if a 'on touch end' coroutine has been created
    #endregion

    #region START
    // Use this for initialization
    void Start()
    {
        // Any touch end clears the touched list and the dragging object. A tap schedules the same
        // clearing one frame later.
        OnTouchEnd += OnTouchEndEvents;
        OnTap += DelayedClearOfEvents;
    }
    #endregion

    #region UPDATE
    // Update is called once per frame
    void Update()
    {
        //Detect touch input
        DetectTouchInput();
    }
    #endregion

    #region DETECT MOUSE INPUT
    void DetectMouseInput()
    {
        //get mouse world position
        Vector3 mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        //EVENT: touch down
        if (Input.GetMouseButtonDown(0))
        {
            //cache initial input time
            initialInputTime = Time.time;
            initialPosition = mouseWorldPosition;

            //invoke touchstart if it exists
            if (OnTouchStart != null)
            {
                OnTouchStart(mouseWorldPosition);
            }
        }

        //EVENT: touch down and moving
        if (Input.GetMouseButton(0))
        {
            //invoke ontouch if it exists
            if (OnTouch != null)
            {
                OnTouch(mouseWorldPosition);
            }
        }

        //EVENT: touch end
        if (Input.GetMouseButtonUp(0))
        {
            //reset event called flag
            longTouchEventCalled = false;

            //invoke on mouse up if needed
            if (OnTouchEnd != null)
            {
                OnTouchEnd(mouseWorldPosition);
            }
        }

        //EVENT: long touch
        if (Input.GetMouseButton(0) && Vector3.Distance(mouseWorldPosition, lastMousePosition) == 0)
        {
            //check timer
            longTouchCounter += Time.deltaTime;
            if (longTouchCounter > LongTouchDuration && !longTouchEventCalled)
            {
                //change flag value
                longTouchEventCalled = true;

                //invoke long touch event if it exists
                if (OnLongTouch != null)
                {
                    OnLongTouch(mouseWorldPosition);
                }
            }
        }
        else
        {
            //reset counter
            longTouchCounter = 0;
        }

        //EVENT: double touch
        if (Input.GetMouseButtonDown(0))
        {
            //check if it is a double click
            if (Time.time - lastClickTime < doubleClickCatchTime)
            {
                //invoke double touch event
                if (OnDoubleTouch != null)
                {
                    OnDoubleTouch(mouseWorldPosition);
                }
            }

            //save new time
            lastClickTime = Time.time;
        }

        //EVENT: touch tap
        if (Input.GetMouseButtonUp(0) && initialInputTime + tapCatchTime > Time.time && Vector3.Distance(initialPosition, mouseWorldPosition) < tapCatchDeltaDistance)
        {
            //invoke on tap event if it exists
            if (OnTap != null)
            {
                OnTap(mouseWorldPosition);
            }

            //invoke on tap ended event if it exists
            if (OnTapEnded != null)
            {
                OnTapEnded(mouseWorldPosition);
            }
        }

        //save last mouse position
        lastMousePosition = mouseWorldPosition;
    }
    #endregion

    #region DETECT TOUCH INPUT
    /// <summary>
    /// Only touch indices 0 and 1 are read, and a third finger is ignored. Single-finger events run
    /// only while exactly one touch exists, so they stop for finger 1 once a second finger lands.
    /// </summary>
    void DetectTouchInput()
    {
        //set first finger index
        int firstFingerIndex = 0;
        int secondFingerIndex = 1;

        //touch input for one finger
        if (Input.touchCount == 1)
        {
            //get current touch in world position screen and check if it is done with first finger then detect other touch events
            Vector3 firstFingerTouchPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(firstFingerIndex).position);

            //EVENT: TOUCH START
            if (Input.GetTouch(firstFingerIndex).phase == TouchPhase.Began)
            {
                initialInputTime = Time.time;
                initialPosition = firstFingerTouchPosition;

                //invoke touchstart if it exists
                if (OnTouchStart != null)
                {
                    OnTouchStart(firstFingerTouchPosition);
                }
            }

            //EVENT: TOUCH
            if ((Input.GetTouch(firstFingerIndex).phase == TouchPhase.Moved || Input.GetTouch(firstFingerIndex).phase == TouchPhase.Stationary))
            {
                //invoke ontouch if it exists
                if (OnTouch != null)
                {
                    OnTouch(firstFingerTouchPosition);
                }
            }

            //EVENT: TOUCH END
            if (Input.GetTouch(firstFingerIndex).phase == TouchPhase.Ended || Input.GetTouch(firstFingerIndex).phase == TouchPhase.Canceled)
            {
                //reset event called flag
                longTouchEventCalled = false;

                //invoke on mouse up if needed
                if (OnTouchEnd != null)
                {
                    OnTouchEnd(firstFingerTouchPosition);
                }
            }

            //EVENT: LONG TOUCH
            if (Input.GetTouch(firstFingerIndex).phase == TouchPhase.Stationary)
            {
                //check timer
                longTouchCounter += Time.deltaTime;
                // The counter grows only across consecutive Stationary frames; any other phase
                // resets it. Example: with LongTouchDuration 1 at 60 fps, about 61 still frames.
                if (longTouchCounter > LongTouchDuration && !longTouchEventCalled)
                {
                    //change flag value
                    longTouchEventCalled = true;

                    //invoke long touch event if it exists
                    if (OnLongTouch != null)
                    {
                        OnLongTouch(firstFingerTouchPosition);
                    }
                }
            }
            else
            {
                //reset counter
                longTouchCounter = 0;
            }

            //EVENT: TAP
            if (Input.GetTouch(firstFingerIndex).phase == TouchPhase.Ended || Input.GetTouch(firstFingerIndex).phase == TouchPhase.Canceled)
            {
                longTouchEventCalled = false;

                //EVENT: TAP DOWN
                if (initialInputTime + tapCatchTime > Time.time && Vector3.Distance(initialPosition, firstFingerTouchPosition) < tapCatchDeltaDistance)
                {
                    //invoke on tap event if it exists
                    if (OnTap != null)
                    {
                        // OnTap always runs before OnTapEnded.
                        OnTap(firstFingerTouchPosition);
                    }

                    //invoke on tap ended event if it exists
                    if (OnTapEnded != null)
                    {
                        OnTapEnded(firstFingerTouchPosition);
                    }
                }
            }
        }

        //two fingers
        if (Input.touchCount > 1)
        {
            //save both touch positions
            Vector3 firstFingerTouchPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(firstFingerIndex).position);
            Vector3 secondFingerTouchPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(secondFingerIndex).position);

            //EVENT: SECOND FINGER TOUCH START
            if (Input.GetTouch(secondFingerIndex).phase == TouchPhase.Began)
            {
                // Restarts the tap timer, so a tap after a two-finger press is timed from when the
                // second finger landed. initialPosition stays at finger 1's start.
                initialInputTime = Time.time;

                //invoke on touch end event because both fingers counts
                if (OnTouchEnd != null)
                {
                    // A second finger ends the single-finger gesture: OnTouchEnd fires at finger
                    // 1's position, which also releases any dragged object.
                    OnTouchEnd(firstFingerTouchPosition);
                }

                //invoke on second finger touch start event
                if (OnSecondFingerTouchStart != null)
                {
                    OnSecondFingerTouchStart(firstFingerTouchPosition, secondFingerTouchPosition);
                }
            }

            //EVENT: SECOND FINGER TOUCH
            if ((Input.GetTouch(secondFingerIndex).phase == TouchPhase.Moved || Input.GetTouch(secondFingerIndex).phase == TouchPhase.Stationary))
            {
                //invoke on second finger touch event
                if (OnSecondFingerTouch != null)
                {
                    OnSecondFingerTouch(firstFingerTouchPosition, secondFingerTouchPosition);
                }
            }

            //EVENT: SECOND FINGER TOUCH END
            if (Input.GetTouch(secondFingerIndex).phase == TouchPhase.Ended || Input.GetTouch(secondFingerIndex).phase == TouchPhase.Canceled)
            {
                //invoke on second finger end event
                if (OnSecondFingerTouchEnd != null)
                {
                    OnSecondFingerTouchEnd(firstFingerTouchPosition, secondFingerTouchPosition);
                }
            }


        }
    }
    #endregion

    #region FORCE DRAGGING OBJECT
    /// <summary>
    /// Unlike SetDraggingObject, this overwrites any object already held.
    /// </summary>
    public void ForceDraggingObject(GameObject draggedObject)
    {
        _isDraggingObject = draggedObject;
    }
    #endregion

    #region INTERACT WITH SELF
    public bool IsInteractingWithSelf(Vector3 worldPosition, Transform targetTransform, ColliderType typePriority)
    {
        bool isTouchingSelf = false;

        // Any value other than Collider_2D, Both included, checks 3D first. The result is true if
        // either check accepts.
        if (typePriority == ColliderType.Collider_2D)
        {
            isTouchingSelf = IsInteractingWithSelf(worldPosition, targetTransform);
            if (isTouchingSelf)
            {
                return isTouchingSelf;
            }
            else
            {
                return IsInteractingWithSelf3D(worldPosition, targetTransform);
            }
        }
        else
        {
            isTouchingSelf = IsInteractingWithSelf3D(worldPosition, targetTransform);
            if (isTouchingSelf)
            {
                return isTouchingSelf;
            }
            else
            {
                return IsInteractingWithSelf(worldPosition, targetTransform);
            }
        }
    }

    /// <summary>
    /// Only 2D colliders. The result is true if the target's own collider is anywhere along the
    /// ray, even behind others.
    /// </summary>
    public bool IsTouchOverlappingWithSelf(Vector3 worldPosition, Transform targetTransform)
    {
        //Set a new ray on mouse position
        Ray touchRay = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
        //touching 2D colliders
        RaycastHit2D[] hit2DRaycast = Physics2D.GetRayIntersectionAll(touchRay, Mathf.Infinity);

        //Check for intersections
        foreach (RaycastHit2D hit in hit2DRaycast)
        {
            if (hit.collider != null && hit.collider.transform == targetTransform)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsTouchOverlappingWithSomething(Vector3 worldPosition)
    {
        bool overlappingSomething = false;

        //Set a new ray on mouse position
        Ray touchRay = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
        //touching 2D colliders
        RaycastHit2D[] hit2DRaycast = Physics2D.GetRayIntersectionAll(touchRay, Mathf.Infinity);

        //Set a new ray on mouse position
        Ray raycast = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
        //touching 3D rigidboddies
        RaycastHit[] raycastHitArray = Physics.RaycastAll(raycast, 100000f);

        int length = hit2DRaycast.Length + raycastHitArray.Length;

        if (length > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when the target is the single hit of the checked kind. With Both, the combined
    /// count must also be 1. Example: one 2D hit on the target plus one 3D hit elsewhere gives 2,
    /// so false.
    /// </summary>
    public bool IsTouchOverlappingOnlyWithSelf(Vector3 worldPosition, Transform targetTransform, ColliderType type)
    {
        bool result = false;

        //Set a new ray on mouse position
        Ray touchRay = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
        //touching 2D colliders
        RaycastHit2D[] hit2DRaycast = Physics2D.GetRayIntersectionAll(touchRay, Mathf.Infinity);

        //Set a new ray on mouse position
        Ray raycast = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
        //touching 3D rigidboddies
        RaycastHit[] raycastHitArray = Physics.RaycastAll(raycast, 100000f);

        //check if overlapping 2 items or more
        if (type == ColliderType.Both)
        {
            int length = hit2DRaycast.Length + raycastHitArray.Length;

            if (length > 1)
            {
                return false;
            }
        }

        if (type == ColliderType.Collider_2D || type == ColliderType.Both)
        {
            //check if overlapping two items or more
            if (hit2DRaycast.Length > 1)
            {
                return false;
            }

            //Check for intersections
            foreach (RaycastHit2D hit in hit2DRaycast)
            {
                if (hit.collider != null && hit.collider.transform == targetTransform)
                {
                    result = true;
                    break;
                }
            }
        }
        if (type == ColliderType.Both || type == ColliderType.Collider_3D)
        {
            //check if overlapping two items or more
            if (raycastHitArray.Length > 1)
            {
                return false;
            }

            foreach (RaycastHit raycastHit in raycastHitArray)
            {
                // Compares transform instance ids, so a hit on a child or parent collider does not
                // count as the target.
                if (raycastHit.collider.transform.GetInstanceID().Equals(targetTransform.GetInstanceID()))
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    public bool IsInteractingWithSelf(Vector3 worldPosition, Transform targetTransform)
    {
        // A Transform accepted earlier in this press stays accepted after the finger leaves its
        // collider, until touch end clears the list.
        if (objectIsBeingTouched.Contains(targetTransform.GetInstanceID().ToString()))
        {
            return true;
        }

        //Set a new ray on mouse position
        Ray raycast = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
        // Any 2D hit along the ray may match the target, whatever lies in front of it.
        RaycastHit2D[] raycastHitArray = Physics2D.GetRayIntersectionAll(raycast, Mathf.Infinity);

        //Check for intersections
        foreach (RaycastHit2D raycastHit in raycastHitArray)
        {
            //we found somenting so check if it's 'us'
            if (raycastHit.collider != null && raycastHit.collider.transform == targetTransform)
            {
                //if it was the lastDraggedObject and  just the last object than return true since it's only being dragged
                return IsTheCurrentObjectThePreviouslySelected(raycastHit.collider.gameObject);
            }
        }

        //nothing found so return false
        return false;
    }

    public bool IsInteractingWithSelf3D(Vector3 worldPosition, Transform targetTransform)
    {
        if (objectIsBeingTouched.Contains(targetTransform.GetInstanceID().ToString()))
        {
            return true;
        }

        //Set a new ray on mouse position
        Ray raycast = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPosition));
        RaycastHit[] raycastHitArray = Physics.RaycastAll(raycast, 100000f);
        // RaycastAll returns hits in no guaranteed order. Sorting nearest-first means only the
        // nearest hit decides.
        System.Array.Sort(raycastHitArray, (a, b) => a.distance.CompareTo(b.distance));

        //Check for intersections
        foreach (RaycastHit raycastHit in raycastHitArray)
        {
            //we found somenting so check if it's 'us'
            if (raycastHit.collider.transform.GetInstanceID().Equals(targetTransform.GetInstanceID()))
            {
                //if it was the lastDraggedObject and  just the last object than return true since it's only being dragged
                return IsTheCurrentObjectThePreviouslySelected(raycastHit.collider.gameObject);
            }

            //first hit is not 'us' so return false
            return false;
        }

        //nothing found so return false
        return false;
    }

    /// <summary>
    /// Claims the object as the dragged one when nothing is held. A different held object wins, so
    /// the first object picked keeps the whole press.
    /// </summary>
    bool IsTheCurrentObjectThePreviouslySelected(GameObject currentObject)
    {
        //cases
        if (_isDraggingObject == null)
        {
            _isDraggingObject = currentObject;

            //update touch picked object lists
            if (!objectIsBeingTouched.Contains(currentObject.transform.GetInstanceID().ToString()))
            {
                objectIsBeingTouched.Add(currentObject.transform.GetInstanceID().ToString());
            }

            return true; //no drag object so return true
        }
        else if (_isDraggingObject.GetInstanceID().Equals(currentObject.GetInstanceID()))
        {
            //update touch picked object lists
            if (!objectIsBeingTouched.Contains(currentObject.transform.GetInstanceID().ToString()))
            {
                objectIsBeingTouched.Add(currentObject.transform.GetInstanceID().ToString());
            }

            return true; //the same drag object so return true
        }

        //none of previous cases so return false
        return false;
    }
    #endregion

    #region DELAYED RESET TOUCH EVENTS
    /// <summary>
    /// Only one delayed clear is queued at a time, however many taps arrive before it runs.
    /// </summary>
    void DelayedClearOfEvents(Vector3 touchPosition)
    {
        //update flag
        if (!resetCoroutineCreated)
        {
            resetCoroutineCreated = true;

            // StartCoroutine by string must match the method name exactly; renaming
            // DelayedOnTouchEvents makes this start nothing.
            StartCoroutine("DelayedOnTouchEvents");
        }
    }

    /// <summary>
    /// Clears, one frame after a tap, any dragging state that tap handlers set.
    /// </summary>
    IEnumerator DelayedOnTouchEvents()
    {
        //delay next frame
        yield return null;

        //simulate a touch end
        OnTouchEndEvents(Vector3.zero);

        //resetflag
        resetCoroutineCreated = false;
    }
    #endregion

    #region ON TOUCH END EVENT
    void OnTouchEndEvents(Vector3 touchPosition)
    {
        //clear current touched objects list
        objectIsBeingTouched.Clear();

        //reset dragging object
        if (_isDraggingObject != null)
        {
            // Kept so the object can still be read after release.
            lastDraggedObject = _isDraggingObject;

            _isDraggingObject = null;
        }
    }
    #endregion

    #region SET DRAGGING OBJECT
    /// <summary>
    /// Returns false when a different object is already held. Passing the held object again
    /// succeeds without change.
    /// </summary>
    public bool SetDraggingObject(GameObject draggedObject)
    {
        //we didn't set one yet
        if (_isDraggingObject == null)
        {
            _isDraggingObject = draggedObject;

            return true;
        }
        //it's the same object so return success
        else if (_isDraggingObject.GetInstanceID().Equals(draggedObject.GetInstanceID()))
        {
            return true;
        }

        return false;
    }
    #endregion
}
