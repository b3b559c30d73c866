/*
 * Tracks which distance-graph node this object is at and reports progress along the graph. Each
 * frame it projects its position onto the graph starting from its current node, moves to the node
 * the projection lands on, and passes the segment fraction to the path marker manager. It raises
 * the scene's progress only when the new fraction of the whole path is higher. fSetNode lets a
 * trigger jump it directly to a given node.
 */
using UnityEngine;

public class tDistanceAgentLogic : MonoBehaviour {
  #region Setters
  [SerializeField] private tPathMarkerManager mPathMarkerManager = null;
  #endregion

  private tDistanceNodeLogic mDistanceNodeLogic;

  public void fSetNode(tDistanceNodeLogic node) {
    this.mDistanceNodeLogic = node;
    this.mPathMarkerManager.fForcePath(this.mDistanceNodeLogic);
  }

  #region MonoBehavior Functions
  private void Start() {
    mDistanceNodeLogic = tGame.Instance.Scene.DistanceGraphStart;
  }

  private void Update() {
    if (this.mDistanceNodeLogic == null) { return; }

    // The projection may walk forward through later nodes, or step back one node from the end
    // node.
    tDistanceNodeLogic.tGraphProjection projection = this.mDistanceNodeLogic.fProjectPointOntoGraph(this.transform.position);

    this.mDistanceNodeLogic = (projection.Node != this.mDistanceNodeLogic) ? projection.Node : this.mDistanceNodeLogic;

    this.mPathMarkerManager.fUpdate(this.mDistanceNodeLogic, projection.SegmentPct);
    
    // Progress only ever increases, so moving backward along the path leaves it unchanged.
    if (tGame.Instance.Scene.SceneProgress < projection.DistancePct) {
    	tGame.Instance.Scene.SceneProgress = projection.DistancePct;
    }

  }

  protected virtual void OnDrawGizmos() {
    if (!this.enabled || this.mDistanceNodeLogic == null) { return; }

    Vector3 pos = this.transform.position;
    Vector3 proj = this.mDistanceNodeLogic.fProjectPointOntoGraph(pos).Position;

    Gizmos.color = Color.yellow;
    Gizmos.DrawLine(pos, proj);
  }
  #endregion
}
