/*
 * Forms a path of nodes linked through PrevNode and NextNode, and projects world points onto it.
 * fTraversePath walks the path once and stores, for each node, its squared segment length, the sum
 * of squared lengths before it, and the path total. Those sums turn a position on a segment into a
 * fraction of the whole path. fProjectPointOntoGraph moves on to later nodes when the point lies
 * past a segment's end, and fFindNearest searches every segment from a start node for the closest
 * one.
 */
using UnityEngine;
using System;


public class tDistanceNodeLogic : MonoBehaviour {
  #region Public Properties
  [HideInInspector, SerializeField] private tDistanceNodeLogic mPrevNode;
  [HideInInspector, SerializeField] private tDistanceNodeLogic mNextNode;

  [HideInInspector, SerializeField] private int mIndex;

  /// <summary>
  /// Squared distance from this node to the next one; zero at the end of the path.
  /// </summary>
  [HideInInspector, SerializeField] private float mLengthSq;
  /// <summary>
  /// Sum of mLengthSq over all earlier nodes, set by fTraversePath.
  /// </summary>
  [HideInInspector, SerializeField] private float mAlongPathLengthSq;
  /// <summary>
  /// Fractions are ratios of squared lengths. For example, segments of length 1 and 2 store 1 and
  /// 4, so the end of the first segment reads 1/5 = 0.2.
  /// </summary>
  [HideInInspector, SerializeField] private float mTotalPathLengthSq;
  #endregion
    
  #region Accessors
  public int Index { get { return this.mIndex; } set { this.mIndex = value; } }

  public bool fIsStartOfPath() { return this.PrevNode == null; }

  public bool fIsEndOfPath() { return this.NextNode == null; }
  #endregion

  #region Setters
  public tDistanceNodeLogic PrevNode { get { return this.mPrevNode; } set { this.mPrevNode = value; } }

  public tDistanceNodeLogic NextNode { get { return this.mNextNode; } set { this.mNextNode = value; } }
  #endregion

  public tGraphProjection fProjectPointOntoGraph(Vector3 point) {
    return fProjectPointOntoGraph(point, false);
  }

  public tGraphProjection fProjectPointOntoSegment(Vector3 point) {
    return fProjectPointOntoGraph(point, true);
  }
  
  /// <summary>
  /// Projects onto every segment from startNode to the end, using clamping, and keeps the closest
  /// one. A tie keeps the earlier segment because the comparison is strict.
  /// </summary>
  public static tGraphProjection fFindNearest(Vector3 point, tDistanceNodeLogic startNode) {
    float tAlongSegment = 0.0f;
    tDistanceNodeLogic nodeAlongSegment = null;

    Vector3 projectedPos = Vector3.zero;
    float t = 0.0f;
    float nearestDistanceSq = float.PositiveInfinity;

    // startNode needs at least one next node, because the result is built from nodeAlongSegment,
    // which is only set inside the loop.
    tDistanceNodeLogic prev = startNode, current = prev.NextNode;
    for (; current != null; prev = current, current = prev.NextNode) {
      Vector3 possibleProjectedPos = fProjectPointOntoSegment(point, prev.transform.position, current.transform.position, out t);
      float possibleProjectedDistanceSq = (possibleProjectedPos - point).sqrMagnitude;

      if (possibleProjectedDistanceSq < nearestDistanceSq) {
        tAlongSegment = t;
        nodeAlongSegment = prev;

        projectedPos = possibleProjectedPos;
        nearestDistanceSq = possibleProjectedDistanceSq;
      }
    }

    // Note that we may project onto a non-existant node... we should just use the position produced by fence-posting.
    tGraphProjection projection = new tGraphProjection(
      nodeAlongSegment,
      projectedPos,
      tAlongSegment,
      nodeAlongSegment.fPathComputePercent(tAlongSegment)
    );

    return projection;
  }

  /// <summary>
  /// Call with the first node and an accumulator of zero. Each node stores the running sum before
  /// adding its own length. The total is written after the recursive call returns, so every node
  /// receives the full sum. For example, squared lengths 4, 9 and 0 give along values 0, 4 and 13,
  /// and a total of 13 on all three nodes.
  /// </summary>
  public static void fTraversePath(tDistanceNodeLogic node, ref float totalPathLengthSq) {
    if (node == null) { return; }

    node.mAlongPathLengthSq = totalPathLengthSq;

    node.mLengthSq = fComputeLengthSq(node);
    totalPathLengthSq += node.mLengthSq;

    fTraversePath(node.NextNode, ref totalPathLengthSq);

    node.mTotalPathLengthSq = totalPathLengthSq;
  }

  #region MonoBehavior Functions
  protected virtual void OnDrawGizmos() {
    if (!this.enabled) { return; }

    // Start nodes draw green, end nodes red, and all others yellow.
    Gizmos.color = this.fIsStartOfPath() ? Color.green : (this.fIsEndOfPath() ? Color.red : Color.yellow);

    Vector3 pos = this.gameObject.GetComponent<Transform>().position;
    Gizmos.DrawWireSphere(pos, 0.125f);

    // Draw it while pointing to our next node.
    if (!this.fIsEndOfPath()) {
      Vector3 posNext = this.mNextNode.GetComponent<Transform>().position;
      Gizmos.color = Color.yellow;
      Gizmos.DrawLine(pos, posNext);
    }
  }
  #endregion

  private static float fComputeLengthSq(tDistanceNodeLogic node) {
    Vector3 pos = node.GetComponent<Transform>().position;
    // The last node has no next node, so its length comes out as zero.
    Vector3 nextPos = node.NextNode != null ? node.NextNode.GetComponent<Transform>().position : pos;

    return (nextPos - pos).sqrMagnitude;
  }

  /// <summary>
  /// tAlongSegment is clamped to [0, 1] before being scaled by this segment's squared length.
  /// </summary>
  private float fPathComputePercent(float tAlongSegment) {
    return (this.mAlongPathLengthSq + Mathf.Clamp01(tAlongSegment) * this.mLengthSq) / this.mTotalPathLengthSq;
  }

  /// <summary>
  /// clampToThisNode chooses clamped segment projection instead of infinite-line projection.
  /// </summary>
  private tGraphProjection fProjectPointOntoGraph(Vector3 point, bool clampToThisNode) {
    // Handle the fence-post problem by being smart.
    bool isEndOfPath = this.fIsEndOfPath();
    // An end node has no segment of its own, so the point is tested against the direction of the
    // incoming segment instead.
    if (isEndOfPath) {
      bool isStartOfPath = this.fIsStartOfPath();
      if (isStartOfPath) { // If this is a single node, we simply project four our position.
        return new tGraphProjection(this, this.gameObject.GetComponent<Transform>().position, 1.0f, 1.0f);

      } else {
        Vector3 invalidAgentPosition = this.gameObject.GetComponent<Transform>().position;
        Vector3 validAgentPosition = this.PrevNode.GetComponent<Transform>().position;

        // SEE: http://www.gamedev.net/topic/568074-dot-product-visually-explained/
        Vector3 v = invalidAgentPosition - validAgentPosition; // vector along graph
        Vector3 w = point - invalidAgentPosition; // vector from our invalid position
        float dotVW = Vector3.Dot(v, w);

        // A negative dot product means the point lies behind the end node, so the projection is
        // redone from the previous node.
        if (dotVW < 0) {
          // We've missed the graph; return to the valid position.
          return this.PrevNode.fProjectPointOntoGraph(point);
        } else {
          // we're good; project as normally
          return new tGraphProjection(this, this.gameObject.GetComponent<Transform>().position, 1.0f, 1.0f);
        }
      }
    }

    // Common case work.
    Vector3 pos = this.gameObject.GetComponent<Transform>().position;
    Vector3 nextPos = this.fIsEndOfPath() ? pos : this.mNextNode.GetComponent<Transform>().position;

    float t = 0.0f;
    Vector3 p = clampToThisNode ? fProjectPointOntoSegment(point, pos, nextPos, out t) : fProjectPointOntoLine(point, pos, nextPos, out t);

    // A point before this segment's start snaps to this node, with both fractions reported as
    // zero.
    if (t < 0.0f) {
      return new tGraphProjection(this, pos, 0.0f, 0.0f);
    } else if (t > 1.0f) {
      if (this.fIsEndOfPath()) {
        return new tGraphProjection(this, pos, 1.0f, 1.0f);
      } else {
        return this.NextNode.fProjectPointOntoGraph(point, true);
      }
    } else {
      // For example, along 4, length 9, total 13 and t 0.5 give (4 + 4.5) / 13 ≈ 0.65. A zero
      // total yields 0 instead of dividing by zero.
      float d = this.mTotalPathLengthSq == 0.0f ? 0.0f : ((this.mAlongPathLengthSq + t * this.mLengthSq) / this.mTotalPathLengthSq);
      return new tGraphProjection(this, p, t, d);
    }
  }

  private static Vector3 fProjectPointOntoLine(Vector3 point, Vector3 linePointA, Vector3 linePointB, out float t) {
    Vector3 AxB = linePointB - linePointA;

    Vector3 AxP = point - linePointA;
    float sqrMagAxB = Vector3.SqrMagnitude(AxB);

    t = 0.0f;

    if (sqrMagAxB == 0.0f) {
      // a and b are the same point
      return linePointA;
    }

    // t is 0 at A, 1 at B, and unbounded elsewhere. For example, A = (0,0,0), B = (2,0,0) and P =
    // (3,1,0) give t = 6/4 = 1.5 and the point (3,0,0).
    t = Vector3.Dot(AxP, AxB) / sqrMagAxB;
    return linePointA + t*AxB;
  }

  private static Vector3 fProjectPointOntoSegment(Vector3 point, Vector3 segmentPointA, Vector3 segmentPointB, out float t) {
    Vector3 AxB = segmentPointB - segmentPointA;
    float sqrMagAxB = Vector3.SqrMagnitude(AxB);

    // Silence the compiler.
    t = 0.0f;

    Vector3 AxP = point - segmentPointA;
    if (sqrMagAxB == 0.0f) {
      // a and b are the same point
      t = 0.0f;
      return segmentPointA;
    }

    // Clamping keeps the result on the segment; the same example gives t = 1 and the point B.
    t = Mathf.Clamp(Vector3.Dot(AxP, AxB) / sqrMagAxB, 0.0f, 1.0f);

    Vector3 pos = segmentPointA + t * AxB;
    return pos;
  }

  /// <summary>
  /// Result of a projection: the node whose segment was used, the projected position, the fraction
  /// along that segment, and the fraction of the whole path.
  /// </summary>
  public class tGraphProjection {
    public tGraphProjection(tDistanceNodeLogic node, Vector3 position, float segmentPct, float distancePct) {
      this.Node = node;
      this.Position = position;
      this.SegmentPct = segmentPct;
      this.DistancePct = distancePct;
    }

    public tDistanceNodeLogic Node { get; private set; }
    public Vector3 Position { get; private set; }
    public float SegmentPct { get; private set; }
    public float DistancePct { get; private set; }
  }
}
