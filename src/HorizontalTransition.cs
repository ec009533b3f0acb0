/*
 * Keeps this object pinned to the map's x and the main camera's y through a stored offset, and
 * reports each frame which way a horizontal transition could go. While fixY is set, the offset is
 * reapplied in Update, FixedUpdate and LateUpdate. SetFixedY and UpdateChasingValues recapture the
 * offset from the current position, and StopChasing leaves the object where it is. The direction
 * comes from the camera's edge colliders touching the opposite forest extremes.
 */
using UnityEngine;

public class HorizontalTransition : MonoBehaviour
{
    public enum PossibleTransitionDetected { ToLeft, ToRight, None };

    [ReadOnly]
    public bool fixY = true;
    public Transform map;
    public PossibleTransitionDetected potentialTransitionDirection;

    public Collider2D cameraColliderLeft;
    public Collider2D cameraColliderRight;

    public Collider2D forestLeftExtreme;
    public Collider2D forestRightExtreme;

    protected Vector3 initialLocalPosition;
    public MapScroller previousActiveMap;

    void Awake()
    {
        previousActiveMap = MapScroller.ActiveMap;

		// At Awake the offset is the raw world position, not yet made relative to the map or the
		// camera.
		initialLocalPosition = this.transform.position;
    }

    void FixedUpdate()
    {
        if (fixY)
        {
            ChaseMap();
        }
    }

    void LateUpdate()
    {
        if (fixY)
        {
            ChaseMap();
        }
    }

    void Update()
    {
        if (fixY)
        {
            ChaseMap();
        }
		
		if (cameraColliderLeft.IsTouching(forestRightExtreme))
        {
            potentialTransitionDirection = PossibleTransitionDetected.ToRight;
        }
        else if (cameraColliderRight.IsTouching(forestLeftExtreme))
        {
            potentialTransitionDirection = PossibleTransitionDetected.ToLeft;
        }
        else
        {
            potentialTransitionDirection = PossibleTransitionDetected.None;
        }
    }

    void ChaseMap()
    {
        // Example: offset (1,2,0), map x 10 and camera y 3 give the position (11,5,0).
        this.transform.position = new Vector3(map.position.x, Camera.main.transform.position.y, 0) + initialLocalPosition;
    }

    public void SetFixedY()
    {
        initialLocalPosition = this.transform.position - new Vector3(map.position.x, Camera.main.transform.position.y, 0);

        fixY = true;
    }

    public void UpdateChasingValues()
    {        
        previousActiveMap = MapScroller.ActiveMap;

		initialLocalPosition = this.transform.position - new Vector3(map.position.x, Camera.main.transform.position.y, 0);

        fixY = true;
    }

    public void StopChasing()
    {
        fixY = false;
    }
}
