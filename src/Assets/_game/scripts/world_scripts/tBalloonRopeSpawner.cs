/*
 * Builds a rope of hinge-jointed link instances hanging below the object from mLinkOrigin, in edit
 * mode as well as play. An anchor prefab can sit at the start and another at the far end. Awake
 * finds or creates the container child, and fUpdateLinks destroys the previous build and rebuilds
 * it, joining each piece to the one before. Awake then derives AnchorDirection. Start moves an end
 * anchor to the end of a straight chain spaced by the collider height times mLinkShrink.
 */
using UnityEngine;

[ExecuteInEditMode]
public class tBalloonRopeSpawner : MonoBehaviour {

    /// <summary>
    /// Name of the child that holds the links. Awake finds the child by this name so a reloaded
    /// object clears its old links instead of stacking a second set.
    /// </summary>
    private const string cLinksContainerName = "_linksContainer";

    [SerializeField] private bool mShowGizmos = false;

    // Public members
    [SerializeField] private int mNumberOfLinks = 4;
    [SerializeField] private GameObject mLinkPrefab = null;
    [SerializeField] private GameObject mAnchorPrefab = null;
    [SerializeField] private bool mAnchorAtBeginning = true;
    [SerializeField] private bool mAnchorAtEnd = false;
    [SerializeField] private float mLinkShrink = 1f;
    [SerializeField] private Vector3 mLinkOrigin = Vector3.zero;
    [SerializeField] private bool mChainLocalExitAngle = false;

    // Public properties
    public bool ChainLocalExitAngle { get { return mChainLocalExitAngle; } }
    
    public Vector3 AnchorDirection { get { return mAnchorDirection; } }

    // Auto-set private members
    [SerializeField] [HideInInspector]
    private GameObject mOriginAnchor = null;

    /// <summary>
    /// The link array and origin anchor are serialized but hidden, so they survive a scene save. A
    /// later rebuild can then destroy the previous pieces and reuse the anchor.
    /// </summary>
    [SerializeField] [HideInInspector]
    private GameObject[] mExtantLinks = null;


    // Private members
    private float mBuiltShrink = 1f;
    private GameObject mLinksContainer = null;
    private Vector3 mAnchorDirection = Vector3.zero;

    // Private properties
    private int TotalChainPieces { get { return mNumberOfLinks + (mAnchorAtEnd ? 1 : 0); } }

    // Overrides
    void Awake() {
        // Finds the container left by an earlier build so fUpdateLinks can empty it before
        // rebuilding.
        Transform linksContainerTransform = transform.FindChild(cLinksContainerName);
        if (linksContainerTransform != null) {
            mLinksContainer = linksContainerTransform.gameObject;
        }

        fUpdateLinks();

        // With anchors at both ends, index mNumberOfLinks is the end anchor, the last of the links
        // plus one. The direction then points from it to the first link, using positions from
        // fUpdateLinks before Start moves the anchor. Otherwise it is world up.
        if (mAnchorAtBeginning && mAnchorAtEnd) {
            mAnchorDirection = (mExtantLinks[0].transform.position - mExtantLinks[mNumberOfLinks].transform.position).normalized;
        } else {
            mAnchorDirection = Vector3.up;
        }
    }

    void Start() {
        if (mAnchorAtEnd && mNumberOfLinks >= 1) {
            BoxCollider prefabCollider = mLinkPrefab.GetComponent<BoxCollider>();
            if (prefabCollider == null) {
                Debug.LogError("tChainSpawner.fUpdateLinks - link prefab [" + mLinkPrefab.ToString() + "] does not have a BoxCollider.");
                return;
            }
            
            // The end anchor goes mNumberOfLinks separations below the origin along the object's
            // down axis, in world space. With 4 links, a collider height of 0.5 and shrink 1, it
            // sits 2 units down.
            float linkSeparation = prefabCollider.size.y * mLinkShrink;
            mExtantLinks[mNumberOfLinks].transform.position = transform.TransformPoint(mLinkOrigin) - transform.TransformDirection(Vector3.up) * (float)mNumberOfLinks * linkSeparation;
        }
    }

    void Update() {

    }

    void OnDrawGizmos() {
        if (mShowGizmos) {

            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.TransformDirection(mLinkOrigin) + transform.position, 0.1f);
        }
    }

    // private bits

    private void fUpdateLinks() {
        // DestroyImmediate is used because deferred Destroy is not allowed in edit mode, where
        // this also runs.
        if (mExtantLinks != null) {
            foreach (GameObject go in mExtantLinks) {
                DestroyImmediate(go);
            }
        }

        if (mLinksContainer == null) {
            mLinksContainer = new GameObject(cLinksContainerName);
            mLinksContainer.transform.parent = transform;
            mLinksContainer.transform.localScale = Vector3.one;
            mLinksContainer.transform.localRotation = Quaternion.identity;
            mLinksContainer.transform.localPosition = Vector3.zero;

        }

        // Also clears any leftover children that the array no longer holds.
        while (mLinksContainer.transform.childCount > 0) {
            DestroyImmediate(mLinksContainer.transform.GetChild(0).gameObject);
        }

        // The origin anchor is created once and kept across rebuilds. It is turned so its up axis
        // points opposite to the object's up.
        if (mOriginAnchor == null && mAnchorAtBeginning) {
            mOriginAnchor = Instantiate(mAnchorPrefab) as GameObject;
            mOriginAnchor.transform.parent = transform;
            mOriginAnchor.transform.localScale = Vector3.one;
            mOriginAnchor.transform.localRotation = Quaternion.identity;
            mOriginAnchor.transform.localPosition = Vector3.zero;
            mOriginAnchor.transform.up = -transform.up;
        }

        // With zero or fewer links, only the anchors are set up.
        if (mNumberOfLinks <= 0) {
            return;
        }

        // The array holds the links plus one slot when an end anchor is wanted.
        mExtantLinks = new GameObject[TotalChainPieces];
        BoxCollider prefabCollider = mLinkPrefab.GetComponent<BoxCollider>();
        if (prefabCollider == null) {
            Debug.LogError("tChainSpawner.fUpdateLinks - link prefab [" + mLinkPrefab.ToString() + "] does not have a BoxCollider.");
            return;
        }

        // Links are spaced by the prefab collider's Y size; mLinkShrink is recorded here but
        // applied only in Start.
        float linkSeparation = prefabCollider.size.y; 
        mBuiltShrink = mLinkShrink;

        for (int i = 0; i < TotalChainPieces; i++) {

            // Each piece joins the one before it. The first joins the origin anchor, or, when
            // there is none, fCreateLink connects it to this object's rigidbody.
            GameObject prevLink = i > 0 ? mExtantLinks[i - 1]: mOriginAnchor;

            // The last slot becomes the end anchor when mAnchorAtEnd is set.
            if (mAnchorAtEnd && i == TotalChainPieces - 1) {
                mExtantLinks[i] = fCreateAnchor(prevLink, i, linkSeparation);
            } else { 
                mExtantLinks[i] = fCreateLink(prevLink, i, linkSeparation);
            }
        }
    }

    private GameObject fCreateLink(GameObject prevLink, int linkPosition, float linkSeparation) {

        GameObject newLink = Instantiate(mLinkPrefab) as GameObject;

        // Uses the HingeJoint already on the link prefab.
        HingeJoint newJoint = newLink.hingeJoint;
        
        newLink.transform.parent = mLinksContainer.transform;
        newLink.transform.localScale = Vector3.one;
        newLink.transform.localRotation = Quaternion.identity;
        // The container has an identity local transform, so this is the object's local space. Link
        // 2 with separation 0.5 sits at mLinkOrigin minus (0, 1, 0).
        newLink.transform.localPosition = mLinkOrigin - Vector3.up * linkSeparation * (float)linkPosition;

        if (prevLink != null) {
            newJoint.connectedBody = prevLink.rigidbody;
        } else {
            newJoint.connectedBody = rigidbody;
        }

        return newLink;
    }
    
    private GameObject fCreateAnchor(GameObject prevLink, int linkPosition, float linkSeparation) {
        GameObject newLink = Instantiate(mAnchorPrefab) as GameObject;

        // The anchor prefab gets a new HingeJoint that swings about its local Z axis.
        HingeJoint newJoint = newLink.AddComponent<HingeJoint>();
        newJoint.axis = Vector3.forward;


        newLink.transform.parent = mLinksContainer.transform;
        newLink.transform.localScale = Vector3.one;
        newLink.transform.localRotation = Quaternion.identity;
        newLink.transform.localPosition = mLinkOrigin - Vector3.up * linkSeparation * (float)linkPosition + mLinkOrigin;

        if (prevLink != null) {
            // Turns the anchor so its up axis points at the previous piece before the joint is
            // connected to it.
            newLink.transform.up = (prevLink.transform.position - newLink.transform.position).normalized;
            newJoint.connectedBody = prevLink.rigidbody;
        }

        return newLink;
    }
}
