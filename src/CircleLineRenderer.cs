using UnityEngine;

/// <summary>
/// Draws an ellipse of radii xradius and yradius around the object with its LineRenderer, in the object's space
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class CircleLineRenderer : MonoBehaviour
{
    [Range(3, 100)]
    public int segments = 50;
    public float xradius = 1f;
    public float yradius = 1f;

    public void Draw()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        // One extra point repeats the first and closes the ellipse, so 4 segments give 5 points.
        Vector3[] points = new Vector3[segments + 1];

        for (int i = 0; i <= segments; i++)
        {
            float angle = 2f * Mathf.PI * i / segments;
            // Sin for x and cos for y start the ellipse at the top, (0, yradius).
            points[i] = new Vector3(Mathf.Sin(angle) * xradius, Mathf.Cos(angle) * yradius, 0f);
        }

        line.useWorldSpace = false;
        line.positionCount = points.Length;
        line.SetPositions(points);
    }
}
