/*
 * Builds a hanging chain of hinge-jointed links under a container child object, optionally with an
 * anchor object at its start and another at its end. Awake finds or creates the "_linksContainer"
 * child and calls fUpdateLinks. fUpdateLinks destroys the previous links, creates the origin
 * anchor once, and stacks TotalChainPieces pieces downward in local space, each hinged to the
 * piece before it. Start then moves a trailing end anchor to one full chain length below the
 * origin, scaled by the shrink factor. Because of ExecuteInEditMode, this also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class tChainSpawner : MonoBehaviour {
  /// <summary>
  /// Awake looks the container up by this name, so a container saved with the scene is reused
  /// instead of duplicated.
  /// </summary>
  private const string cLinksContainerName = "_linksContainer";

  [SerializeField] private bool mShowGizmos;

  [SerializeField] private int mNumberOfLinks = 4;
  [SerializeField] private GameObject mLinkPrefab;
  [SerializeField] private GameObject mAnchorPrefab;
  [SerializeField] private bool mAnchorAtBeginning = true;
  [SerializeField] private bool mAnchorAtEnd = false;
  [SerializeField] private bool mChainLocalExitAngle = false;
  [SerializeField] private float mLinkShrink = 1.0f;
  private float mBuiltShrink = 1.0f;
  [SerializeField] private Vector3 mLinkOrigin = Vector3.zero; 

  /// <summary>
  /// Created once by fUpdateLinks when an anchor at the beginning is requested, and used as the
  /// hinge target of the first link.
  /// </summary>
  [HideInInspector, SerializeField] private GameObject mOriginAnchor;
  /// <summary>
  /// Pieces from the most recent build, ordered from the top. It is serialized so the next rebuild
  /// can destroy them. When mAnchorAtEnd is set, the last slot (index mNumberOfLinks) holds the end
  /// anchor.
  /// </summary>
  [SerializeField, HideInInspector] private GameObject[] mExtantLinks = null;
  private GameObject mLinksContainer = null;

  private Vector3 mAnchorDirection;

  #region Public Properties
  public bool ChainLocalExitAngle { get { return this.mChainLocalExitAngle; } }

  public Vector3 AnchorDirection { get { return this.mAnchorDirection; } }

  /// <summary>
  /// Links plus one extra slot for the end anchor; for example, 4 links with mAnchorAtEnd gives 5
  /// pieces.
  /// </summary>
  private int TotalChainPieces { get { return this.mNumberOfLinks + (mAnchorAtEnd ? 1 : 0); } }
  #endregion

  #region MonoBehavior Functions
  void Awake() {
    Transform linksContainer = this.transform.FindChild(cLinksContainerName);

    if (linksContainer != null) {
      this.mLinksContainer = linksContainer.gameObject;
    }

    this.fUpdateLinks();

    // With anchors at both ends, the direction runs from the end anchor (slot mNumberOfLinks) up
    // to the first link. Otherwise world up is used.
    if (this.mAnchorAtBeginning && this.mAnchorAtEnd) {
      this.mAnchorDirection = (this.mExtantLinks[0].transform.position - this.mExtantLinks[this.mNumberOfLinks].transform.position).normalized;
    } else {
      this.mAnchorDirection = Vector3.up;
    }
  }

  void Start() {
    if (this.mAnchorAtEnd && this.mNumberOfLinks >= 1) {
      BoxCollider linkCollider = this.mLinkPrefab.GetComponent<BoxCollider>();

      if (linkCollider == null) {
        Debug.LogError("tChainSpawner.fUpdateLinks - link prefab [" + this.mLinkPrefab + "] does not have a BoxCollider.");
        return;
      }

      // Unlike fUpdateLinks, this spacing is scaled by mLinkShrink. For example, a collider height
      // of 0.5, a shrink of 0.8 and 4 links put the end anchor 4 * 0.4 = 1.6 units below the
      // origin point, along the spawner's down axis.
      float linkSeparation = linkCollider.size.y * this.mLinkShrink;
      
      this.mExtantLinks[this.mNumberOfLinks].transform.position = this.transform.TransformPoint(this.mLinkOrigin)
        - this.transform.TransformDirection(Vector3.up) * (float)this.mNumberOfLinks * linkSeparation;
    }
  }

  void Update() {
  }

  void OnDrawGizmos() {
    if (!this.mShowGizmos) { return; }

    Gizmos.color = Color.red;

    // TransformDirection applies rotation but not scale, so the origin offset is rotated and then
    // added to the spawner's world position.
    Gizmos.DrawWireSphere(this.transform.TransformDirection(this.mLinkOrigin) + this.transform.position, 0.1f);
  }
  #endregion

  private void fUpdateLinks() {
    // DestroyImmediate works in edit mode as well as play mode, which matters because this
    // component runs in both.
    if (this.mExtantLinks != null) {
      foreach (GameObject linkObject in this.mExtantLinks) {
        GameObject.DestroyImmediate(linkObject);
      }
    }

    if (null == this.mLinksContainer) {
      this.mLinksContainer = new GameObject(cLinksContainerName);
      this.mLinksContainer.transform.parent = this.transform;
      this.mLinksContainer.transform.localScale = Vector3.one;
      this.mLinksContainer.transform.localRotation = Quaternion.identity;
      this.mLinksContainer.transform.localPosition = Vector3.zero;
    }

    // Also clears any children of the container that mExtantLinks does not track, such as ones
    // already present when the scene was loaded.
    while (this.mLinksContainer.transform.childCount > 0) {
      GameObject.DestroyImmediate(this.mLinksContainer.transform.GetChild(0).gameObject);
    }

    // The origin anchor is reused across rebuilds. It is turned so its up axis points along the
    // spawner's down axis.
    if (null == this.mOriginAnchor && this.mAnchorAtBeginning) {
      this.mOriginAnchor = Instantiate(this.mAnchorPrefab) as GameObject;
      this.mOriginAnchor.transform.parent = this.transform;
      this.mOriginAnchor.transform.localScale = Vector3.one;
      this.mOriginAnchor.transform.localRotation = Quaternion.identity;
      this.mOriginAnchor.transform.localPosition = Vector3.zero;
      this.mOriginAnchor.transform.up = -this.transform.up;
    }

    // With zero or negative links, the old array is kept and no pieces are built.
    if (this.mNumberOfLinks <= 0) { return; }

    this.mExtantLinks = new GameObject[this.TotalChainPieces];

    BoxCollider linkCollider = this.mLinkPrefab.GetComponent<BoxCollider>();

    if (linkCollider == null) {
      Debug.LogError("tChainSpawner.fUpdateLinks - link prefab [" + this.mLinkPrefab + "] does not have a BoxCollider.");
      return;
    }

    // Links are laid out at the collider's unscaled height; for example, a height of 0.5 places
    // link i at mLinkOrigin minus 0.5 * i along local up.
    float linkSeparation = linkCollider.size.y;
    this.mBuiltShrink = this.mLinkShrink;

    for (int i = 0; i < this.TotalChainPieces; i++) {
      // Piece 0 hinges to the origin anchor, which is null when no beginning anchor exists. Each
      // later piece hinges to the piece before it.
      GameObject prevLink = i > 0 ? this.mExtantLinks[i - 1] : this.mOriginAnchor;

      if (this.mAnchorAtEnd && (i == this.TotalChainPieces - 1)) {
        this.mExtantLinks[i] = fCreateAnchor(prevLink, i, linkSeparation);
      } else {
        this.mExtantLinks[i] = fCreateLink(prevLink, i, linkSeparation);
      }
    }
  }

  private GameObject fCreateLink(GameObject prevLink, int linkPosition, float linkSeparation) {
    GameObject link = Instantiate(this.mLinkPrefab) as GameObject;
    HingeJoint hinge = link.hingeJoint;

    link.transform.parent = this.mLinksContainer.transform;
    link.transform.localScale = Vector3.one;
    link.transform.localRotation = Quaternion.identity;
    // Set in the container's local space, which matches the spawner's own space because the
    // container has an identity local transform.
    link.transform.localPosition = this.mLinkOrigin - Vector3.up * linkSeparation * linkPosition;

    // With no previous body, the link is made kinematic so the rest of the chain hangs from it.
    if (prevLink != null) {
      hinge.connectedBody = prevLink.rigidbody;
    } else {
      link.rigidbody.isKinematic = true;
    }

    return link;
  }

  private GameObject fCreateAnchor(GameObject prevLink, int linkPosition, float linkSeparation) {
    GameObject anchor = Instantiate(this.mAnchorPrefab) as GameObject;
    // The anchor prefab gets its hinge added at run time, rotating around the local forward axis.
    HingeJoint hinge = anchor.AddComponent<HingeJoint>();

    hinge.axis = Vector3.forward;

    anchor.transform.parent = this.mLinksContainer.transform;
    anchor.transform.localScale = Vector3.one;
    anchor.transform.localRotation = Quaternion.identity;
    anchor.transform.localPosition = this.mLinkOrigin - Vector3.up * linkSeparation * linkPosition + this.mLinkOrigin;

    if (prevLink != null) {
      // Points the anchor's up axis toward the previous piece so it lines up with the chain.
      anchor.transform.up = (prevLink.transform.position - anchor.transform.position).normalized;
      hinge.connectedBody = prevLink.rigidbody;
    }

    return anchor;
  }
}
