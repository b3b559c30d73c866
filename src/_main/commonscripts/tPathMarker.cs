/*
 * Path markers start hidden. fEnable places and shows each one at a node and a normalized
 * distance, and fTryComplete recolors it once progress reaches it.
 */
using UnityEngine;

using nMessenger;

/// <summary>
/// Reveals a path as the player walks along them.
/// </summary>
public class tPathMarker : MonoBehaviour {

	[SerializeField]
	private MeshRenderer mRenderer;

	[SerializeField]
	private Animation mAnimation;
	
	public tDistanceNodeLogic DistanceNode { get; private set; }
	public float NormalizedDistanceAlongPath { get; private set; }

	public bool fTryComplete(tDistanceNodeLogic node, float t, Color color) {
		// Active when the given node follows this marker's node, or is the same node with t past
		// the marker; for a marker at 0.4, a t of 0.6 on that node qualifies.
		bool active = node.PrevNode == DistanceNode || (node == DistanceNode && t > NormalizedDistanceAlongPath);

		if (active) {
			mRenderer.material.color = color;
		}
		return active;
	}

	public void fEnable(tDistanceNodeLogic node, float t, Color color) {
		DistanceNode = node;
		NormalizedDistanceAlongPath = t;

		mRenderer.material.color = color;
		gameObject.SetActive(true);
	}

	public void fPlay () {
		mAnimation.Play ();
	}

	void Awake() {
		gameObject.SetActive(false);
		
		DistanceNode = null;
		NormalizedDistanceAlongPath = 0.0f;

		mAnimation.wrapMode = WrapMode.Once;
	}
}
