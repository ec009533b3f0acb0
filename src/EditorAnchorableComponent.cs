/*
 * Collects the direct children of anchorPointsContainer once in Awake and tests positions against
 * each child's 2D collider bounds, answering whether a position hits any anchor point, that
 * point's world position, or its transform. The isAnchored flag is set and cleared by separate
 * calls and is not read by the queries.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditorAnchorableComponent : MonoBehaviour
{
    public bool isAnchored;
    public Transform anchorPointsContainer;
    List<Transform> anchorPoints = new List<Transform>();
    void Awake()
    {
        LoadAnchorPoints();
    }

    void LoadAnchorPoints()
    {
        // anchorPointsContainer must be assigned before Awake, and only its direct children become
        // anchor points.
        foreach (Transform child in anchorPointsContainer)
        {
            anchorPoints.Add(child);
        }
    }

    public bool CanAnchor(Vector3 position)
    {
        bool result = false;
        foreach (var point in anchorPoints)
        {
            // Each anchor point must carry a Collider2D, since its bounds are read without a
            // check.
            Collider2D spriteCollider = point.GetComponent<Collider2D>();
            if (spriteCollider.bounds.Contains(position))
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// If several bounds contain the position, the last child in order wins; with no hit the zero
    /// vector comes back, so check CanAnchor first.
    /// </summary>
    public Vector3 AnchorPoint(Vector3 position)
    {
        Vector3 result = new Vector3();
        foreach (var point in anchorPoints)
        {
            Collider2D spriteCollider = point.GetComponent<Collider2D>();
            if (spriteCollider.bounds.Contains(position))
            {
                result = spriteCollider.transform.position;
            }
        }
        return result;
    }

    public Transform AnchorTransform(Vector3 position)
    {
        // Stays null when no anchor point contains the position.
        Transform result = null;
        foreach (var point in anchorPoints)
        {
            Collider2D spriteCollider = point.GetComponent<Collider2D>();
            if (spriteCollider.bounds.Contains(position))
            {
                result = spriteCollider.transform;
            }
        }
        return result;
    }


    public void Anchor()
    {
        isAnchored = true;
    }

    public void Unachor()
    {
        isAnchored = false;
    }

}
