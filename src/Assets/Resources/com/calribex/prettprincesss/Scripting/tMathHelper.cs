using UnityEngine;

// Helper math class for doing utility functions that complement Unity's Mathf class.
public static class MathHelper
{
    /// <summary>
    /// Returns a point along a Catmull-Rom spline defined by four points and a scalar specifiying how
    /// far along that spline the point will be.
    /// </summary>
    /// <param name="c0">The first anchor point in the spline.</param>
    /// <param name="c1">The first intermediary point in the spline.</param>
    /// <param name="c2">The second intermediary point in the spline.</param>
    /// <param name="c3">The second anchor point in the spline.</param>
    /// <param name="t">Where the point will be along the spline.</param>
    /// <returns>A point along a Catmull-Rom spline defined by four points and a scalar.</returns>
    public static Vector3 CatmullRom(Vector3 c0, Vector3 c1, Vector3 c2, Vector3 c3, float t)
    {
        float tSquared = t * t;
        float tCubed = tSquared * t;

        return new Vector3(CatmullRom(c0.x, c1.x, c2.x, c3.x, t, tSquared, tCubed),
                           CatmullRom(c0.y, c1.y, c2.y, c3.y, t, tSquared, tCubed),
                           CatmullRom(c0.z, c1.z, c2.z, c3.z, t, tSquared, tCubed));
    }

    /// <summary>
    /// Calculates a Catmull-Rom spline function.
    /// </summary>
    /// <param name="c0">First coefficient of the Catmull-Rom spline. "Anchor" one.</param>
    /// <param name="c1">Second coefficient of the Catmull-Rom spline. "Intermediary" one.</param>
    /// <param name="c2">Third coefficient of the Catmull-Rom spline. "Intermediary" one.</param>
    /// <param name="c3">Fourth coefficient of the Catmull-Rom spline. "Anchor" one.</param>
    /// <param name="u">Relational distance between the two intermediary points.</param>
    /// <param name="u2">The u coefficient squared.</param>
    /// <param name="u3">The u coefficient cubed.</param>
    /// <returns>Value for the Catmull-Rom spline function.</returns>
    private static float CatmullRom(float c0, float c1, float c2, float c3, float u, float u2, float u3)
    {
        return (((-1f * u3) + (2f * u2) - (1f * u) + 0f) * c0 + 
                ((3f * u3) - (5f * u2) + (0f * u) + 2f) * c1 + 
                ((-3f * u3) + (4f * u2) + (1f * u) + 0f) * c2 + 
                ((1f * u3) - (1f * u2) + (0f * u) + 0f) * c3) * 0.5f;
    }
}
