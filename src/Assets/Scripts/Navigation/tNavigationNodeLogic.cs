using UnityEngine;
using System.Collections.Generic;

// One walkable piece of the navigation mesh: a mSize rectangle in the node's local XZ plane (normal = transform.up), joined to
// neighbour nodes. A point is projected along the normal onto this node, or else onto the nearest neighbour it crossed into,
// or else clamped to this node's edge.
public class tNavigationNodeLogic : MonoBehaviour
{
    private const float cTolerance = 1e-3f;

    [SerializeField]
    private Vector2 mSize = new Vector2(10.0f, 10.0f);
    [SerializeField]
    private List<tNavigationNodeLogic> mNeighbours = new List<tNavigationNodeLogic>();

    public Vector3 Normal
    {
        get { return transform.up; }
    }

    public tNavigationGraphProjection fProjectPointOntoNavigationMesh(Vector3 point)
    {
        Vector3 local = fToLocalPlane(point);
        if (fContains(local))
        {
            return new tNavigationGraphProjection(this, transform.TransformPoint(local));
        }

        local.x = Mathf.Clamp(local.x, -mSize.x * 0.5f, mSize.x * 0.5f);
        local.z = Mathf.Clamp(local.z, -mSize.y * 0.5f, mSize.y * 0.5f);
        tNavigationGraphProjection best = new tNavigationGraphProjection(this, transform.TransformPoint(local));
        float bestDistance = Vector3.Distance(point, best.NavigationPosition) + cTolerance;

        foreach (tNavigationNodeLogic neighbour in mNeighbours)
        {
            Vector3 neighbourLocal = neighbour.fToLocalPlane(point);
            Vector3 position = neighbour.transform.TransformPoint(neighbourLocal);
            if (neighbour.fContains(neighbourLocal) && Vector3.Distance(point, position) <= bestDistance)
            {
                best = new tNavigationGraphProjection(neighbour, position);
                bestDistance = Vector3.Distance(point, position);
            }
        }
        return best;
    }

    private Vector3 fToLocalPlane(Vector3 point)
    {
        Vector3 local = transform.InverseTransformPoint(point);
        local.y = 0.0f;
        return local;
    }

    private bool fContains(Vector3 local)
    {
        return Mathf.Abs(local.x) <= mSize.x * 0.5f + cTolerance && Mathf.Abs(local.z) <= mSize.y * 0.5f + cTolerance;
    }
}
