/*
 * Makes its box collider a trigger on the "DistanceNodeTrigger" layer. The first time something
 * enters it, it moves the Prince's distance agent to the node on the same object, then disables
 * the collider so it fires only once.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class tDistanceNodeTrigger : MonoBehaviour {
  /// <summary>
  /// The layer index is looked up once and shared by all instances; -1 means it has not been looked
  /// up yet.
  /// </summary>
  private static int mDistanceNodeTriggerLayer = -1;

  #region MonoBehavior Functions
  private void Awake() {
    if (mDistanceNodeTriggerLayer == -1) {
      mDistanceNodeTriggerLayer = LayerMask.NameToLayer("DistanceNodeTrigger");
    }

    this.collider.isTrigger = true;
    this.gameObject.layer = mDistanceNodeTriggerLayer;
  }

  private void OnTriggerEnter(Collider other) {
    tDistanceNodeLogic node = this.gameObject.GetComponent<tDistanceNodeLogic>();
    if (node != null) {
      tGame.Instance.Prince.DistanceAgent.fSetNode(node);
    }

    this.collider.enabled = false;
  }
  #endregion
}
