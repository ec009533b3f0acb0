/*
 * Fits a box collider along the first two points of a LineRenderer each frame: its length is the
 * scaled distance between them, its centre is their midpoint and its rotation is the segment's
 * angle.
 */
using UnityEngine;

public class RopeCollider2D : MonoBehaviour {

    public LineRenderer lr;
    public BoxCollider2D col;
    public float colliderWidth = 50f;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update()
    {
        // Dividing by the x scale turns the length into local collider units; the midpoint is
        // multiplied back, so it ends up as the unscaled midpoint.
        Vector3 p0 = lr.GetPosition(0) * (1 / transform.lossyScale.x);
        Vector3 p1 = lr.GetPosition(1) * (1 / transform.lossyScale.x);

        float length = Vector3.Distance(p0, p1);
        col.size = new Vector3(length, colliderWidth);

        Vector3 midPoint = (p0 + p1) / 2;
        col.transform.position = midPoint * transform.lossyScale.x;

        // Slope magnitude with its sign set by direction: (0,0) to (4,4) gives 45°, and (0,4) to
        // (4,0) gives -45°. A vertical segment divides by zero to infinity, which gives 90°.
        float angle = Mathf.Abs(p0.y - p1.y) / Mathf.Abs(p0.x - p1.x);
        if ((p0.y < p1.y && p0.x > p1.x) || (p1.y < p0.y && p1.x > p0.x))
        {
            angle *= -1;
        }
        angle = Mathf.Rad2Deg * Mathf.Atan(angle);
        col.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }
}
