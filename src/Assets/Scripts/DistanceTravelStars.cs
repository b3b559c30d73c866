/*
 * Projects a star's position onto the distance graph and reports the resulting path fraction to
 * the scene's star finder controller. The projection is computed when the graph is generated, or
 * on the first report if none exists yet. It uses either a fixed override node's segment or the
 * nearest segment found from the start node.
 */
using UnityEngine;

public class tDistanceStarLogic : MonoBehaviour {
  [SerializeField] private tDistanceNodeLogic mNodeOverride = null;

  [HideInInspector, SerializeField] private tDistanceNodeLogic.tGraphProjection mProjection = null;

  tStarFinderController mStarFinderController = null;

  public void fOnGenerateDistanceGraph(tDistanceNodeLogic startNode) {
    if (this.mNodeOverride == null) {
      this.mProjection = tDistanceNodeLogic.fFindNearest(this.transform.position, startNode);
    } else {
      // With clamped t, the projection stays on the override node's own segment.
      this.mProjection = this.mNodeOverride.fProjectPointOntoSegment(this.transform.position);
    }
  }

  public void fReportStarPosition() {
    // The controller is found by a scene search the first time and cached after that.
    if (null == this.mStarFinderController) {
      this.mStarFinderController = FindObjectOfType(typeof(tStarFinderController)) as tStarFinderController;
    }

    if (this.mProjection == null) {
      this.fOnGenerateDistanceGraph(tGame.Instance.Scene.DistanceGraphStart);
    }
    
    mStarFinderController.fSetStarPosition(this.mProjection.DistancePct, this.GetComponent<tStar>());
  }

  #region MonoBehavior Functions
  protected virtual void OnDrawGizmos() {
    if (!this.enabled || this.mProjection == null) { return; }
    
    Gizmos.color = Color.yellow;
    Gizmos.DrawLine(this.transform.position, this.mProjection.Position);
  }
  #endregion
}
