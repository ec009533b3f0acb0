using UnityEngine;
using System.Collections;

/// <summary>
/// The editor cannon's shot force: a handle the player drags away from the cannon, and a line renderer from the cannon to the handle
/// </summary>
public class CannonForceController : MonoBehaviour, InputHandling.ITouch
{
    public Transform cannonTransform;
    public LineRenderer lineRenderer;
    /// <summary>
    /// World distance between the cannon and the handle for one unit of force
    /// </summary>
    public float distancePerForceUnit = 0.2f;

    public Vector2 currentForce;

    void Start()
    {
        // Touches on this handle's own transform drive the force.
        MainReferences.InputManagerEvolution.RegisterForTouch(this.transform, this);
        UpdateLineRendererPositions(cannonTransform.position);
    }

    public void SetForce(Vector2 force)
    {
        currentForce = force;
        UpdateLineRendererPositions(cannonTransform.position);
    }

    public void TouchStart(InputHandling.Touch touch)
    {
    }

    public void TouchMove(InputHandling.Touch touch)
    {
        // Both move and release set the force, so the release position is what remains.
        ForceFromHandleAt(touch.currentPosition);
    }

    public void TouchEnd(InputHandling.Touch touch)
    {
        ForceFromHandleAt(touch.currentPosition);
    }

    private void ForceFromHandleAt(Vector3 handlePosition)
    {
        // Only x and y count. With distancePerForceUnit 0.2, a handle 1 unit right of the cannon
        // gives force (5, 0).
        Vector2 cannonToHandle = new Vector2(handlePosition.x - cannonTransform.position.x, handlePosition.y - cannonTransform.position.y);
        // distancePerForceUnit must be non-zero.
        SetForce(cannonToHandle / distancePerForceUnit);
    }

    /// <summary>
    /// Draws the force from the given cannon position and puts the handle at its end
    /// </summary>
    public void UpdateLineRendererPositions(Vector3 position)
    {
        // The inverse of ForceFromHandleAt: force (5, 0) puts the end 1 unit right of the cannon.
        // The handle keeps its own z.
        Vector3 end = new Vector3(position.x + currentForce.x * distancePerForceUnit, position.y + currentForce.y * distancePerForceUnit, position.z);
        transform.position = new Vector3(end.x, end.y, transform.position.z);
        lineRenderer.SetPositions(new Vector3[2] { position, end });
    }

    /// <summary>
    /// Redraws on the next frame, once the cannon is back at its restored position
    /// </summary>
    public void DeferedLineRendererUpdate(Vector3 position)
    {
        StartCoroutine(WaitOneFrameAndUpdate(position));
    }

    IEnumerator WaitOneFrameAndUpdate(Vector3 position)
    {
        yield return null;
        UpdateLineRendererPositions(position);
    }
}
