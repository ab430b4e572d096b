// Stands in for BezierCurve and BezierPoint, the components of a common Unity Bezier-curve asset (global
// namespace): a curve is a list of points (child objects); each point has two handles, offsets from its position;
// GetPointAt(t) walks the whole curve, a cubic Bezier between consecutive points.
using System.Collections.Generic;
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    /// <summary>The colour the editor draws the curve in; nothing is drawn here.</summary>
    public Color drawColor = Color.white;

    [SerializeField] private List<BezierPoint> points = new List<BezierPoint>();

    /// <summary>Adds a point at the world position, on a new child object, at the end of the curve.</summary>
    public BezierPoint AddPointAt(Vector3 position)
    {
        var pointObject = new GameObject("Point" + points.Count);
        pointObject.transform.SetParent(transform);
        pointObject.transform.position = position;
        var point = pointObject.AddComponent<BezierPoint>();
        point.curve = this;
        points.Add(point);
        return point;
    }

    /// <summary>The points, in order.</summary>
    public BezierPoint[] GetAnchorPoints()
    {
        points.RemoveAll(p => p == null);
        return points.ToArray();
    }

    /// <summary>
    /// The point at t (0..1, clamped) along the whole curve: the segments between consecutive points share t
    /// equally, and each is the cubic Bezier from a point through its handle2 and the next point's handle1 to the
    /// next point.
    /// </summary>
    public Vector3 GetPointAt(float t)
    {
        var anchors = GetAnchorPoints();
        if (anchors.Length == 0) return transform.position;
        if (anchors.Length == 1) return anchors[0].position;
        t = Mathf.Clamp01(t);
        var segments = anchors.Length - 1;
        var scaled = t * segments;
        var index = Mathf.Min((int)scaled, segments - 1);
        var local = scaled - index;
        var start = anchors[index];
        var end = anchors[index + 1];
        return GetCubicCurvePoint(start.position, start.globalHandle2, end.globalHandle1, end.position, local);
    }

    /// <summary>The cubic Bezier through p0, p1, p2, p3 at t.</summary>
    public static Vector3 GetCubicCurvePoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        var u = 1f - t;
        return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
    }
}

public class BezierPoint : MonoBehaviour
{
    /// <summary>The curve the point belongs to.</summary>
    public BezierCurve curve;

    /// <summary>The handle toward the previous point, as an offset from the point's position.</summary>
    public Vector3 handle1;

    /// <summary>The handle toward the next point, as an offset from the point's position.</summary>
    public Vector3 handle2;

    /// <summary>The point's world position (its transform's).</summary>
    public Vector3 position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Vector3 globalHandle1
    {
        get { return position + handle1; }
    }

    public Vector3 globalHandle2
    {
        get { return position + handle2; }
    }
}
