/*
 * Stateless helpers for random checks, 2D geometry and housekeeping on a transform's children,
 * shared by unrelated callers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Utilities
{
    // chance from 0 (never) to 1 (always)
    public static bool DidISucceed(float chance)
    {
        // The draw is never below 0, so a chance of 0 never succeeds. A chance of 0.25 succeeds
        // for draws under 0.25.
        return Random.Range(0f, 1f) < chance;
    }

    public static float ConvertRange(float originalStart, float originalEnd, float newStart, float newEnd, float value)
    {
        // Maps linearly between ranges: 5 in 0..10 mapped to 100..200 gives 100 + 5 * 100 / 10 =
        // 150. An empty original range divides by zero.
        return newStart + (value - originalStart) * (newEnd - newStart) / (originalEnd - originalStart);
    }

    public static float GetSign(float value)
    {
        // Zero counts as positive: GetSign(0) returns 1.
        return value < 0 ? -1f : 1f;
    }

    // Distance from point c to the segment ab.
    public static float MinDistanceFromPointToLine(Vector2 a, Vector2 b, Vector2 c)
    {
        Vector2 ab = b - a;
        float lengthSquared = ab.x * ab.x + ab.y * ab.y;
        // t is the projection of c onto ab as a fraction of its length. A zero-length segment uses
        // a. For a=(0,0), b=(2,0), c=(3,1), t=1.5 is clamped to 1, giving √2.
        float t = lengthSquared == 0 ? 0 : ((c.x - a.x) * ab.x + (c.y - a.y) * ab.y) / lengthSquared;
        t = t < 0 ? 0 : (t > 1 ? 1 : t);
        return Vector2.Distance(a + ab * t, c);
    }

    public static void DestroyChildren(Transform parent, List<string> exceptions)
    {
        foreach (Transform child in parent)
        {
            // Object.Destroy is deferred until the end of the frame, so destroying children while
            // iterating over them does not disturb the loop.
            if (!exceptions.Contains(child.name))
                Object.Destroy(child.gameObject);
        }
    }

    public static void DisableAllChildren(Transform parent)
    {
        foreach (Transform child in parent)
            child.gameObject.SetActive(false);
    }

    public static void SortChildrenByName(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in parent)
            children.Add(child);

        // Ordinal order compares character codes: "B10" sorts before "B2", and uppercase sorts
        // before lowercase.
        children = children.OrderBy(child => child.name, System.StringComparer.Ordinal).ToList();
        for (int i = 0; i < children.Count; i++)
            children[i].SetSiblingIndex(i);
    }

    // Whether inner lies inside outer, on the 2D plane (Collider2D bounds sit at their objects' own z).
    public static bool Contains(this Bounds outer, Bounds inner)
    {
        return inner.min.x >= outer.min.x && inner.min.y >= outer.min.y
                && inner.max.x <= outer.max.x && inner.max.y <= outer.max.y;
    }
}
