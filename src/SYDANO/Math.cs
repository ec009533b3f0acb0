using UnityEngine;

namespace SYDANO
{
    public static class Math
    {
        // The point at the given distance from a, on the way to b.
        public static Vector3 LerpByDistance(Vector3 a, Vector3 b, float distance)
        {
            // A distance larger than |b - a| overshoots b; when a equals b the direction is zero
            // and a is returned.
            return a + (b - a).normalized * distance;
        }

        // True when segment ab properly crosses segment cd (each one's ends lie strictly on both sides of the other).
        public static bool AreLinesIntersecting(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            // Touching or collinear cases give a zero product, so they count as not intersecting.
            return Cross(a, b, c) * Cross(a, b, d) < 0 && Cross(c, d, a) * Cross(c, d, b) < 0;
        }

        private static double Cross(Vector2 from, Vector2 to, Vector2 point)
        {
            // Products are taken in double, which keeps float rounding from flipping the sign of
            // near-zero results.
            return (double)(to.x - from.x) * (point.y - from.y) - (double)(to.y - from.y) * (point.x - from.x);
        }
    }
}
