/*
 * Spawns prefab instances at configured transforms once an object has entered its trigger (the
 * "tripper"). It paces spawns by a period and caps both how many are alive and how many are made
 * in total. Update first prunes destroyed spawns, counting each as a death, and raises
 * OnAllEnemiesDead when the death count reaches the total capacity. It then spawns if a tripper is
 * set and every limit allows. fSpawn picks a prefab, a position and a facing through the selection
 * modes, hands the navigation node logic to the instance and parents it beside the spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class tSpawnerLogic : MonoBehaviour {

    public event System.EventHandler<System.EventArgs> OnAllEnemiesDead = null;

    public enum tPositionSelectionMode {
        cRandom = 0,
        cInOrder,
        cClosestToTripper
    }

    public enum tPrefabSelectionMode {
        cRandom = 0,
        cInOrder
    }
    
    public enum tRotationSelectionMode {
        cFaceTransformZ = 0,
        cFaceTripper,
    }

    [SerializeField] private List<GameObject> mPrefabs = null;
    [SerializeField] private List<Transform> mTransforms = null;
    /// <summary>
    /// A negative period skips the timer, so a spawn happens on every frame the capacity checks
    /// pass.
    /// </summary>
    [SerializeField] private float mSpawnPeriod = 1f;
    [SerializeField] private tPrefabSelectionMode mPrefabSelectionMode = tPrefabSelectionMode.cRandom;
    [SerializeField] private tPositionSelectionMode mPositionSelectionMode = tPositionSelectionMode.cClosestToTripper;
    [SerializeField] private tRotationSelectionMode mRotationSelectionMode = tRotationSelectionMode.cFaceTripper;
    /// <summary>
    /// A negative value on either capacity removes that cap; see Update.
    /// </summary>
    [SerializeField] private int mAliveSpawnCapacity = 1;
    [SerializeField] private int mTotalSpawnCapacity = 1;
    /// <summary>
    /// When false, the tripper is cleared as it leaves, and spawning pauses until something enters
    /// again.
    /// </summary>
    [SerializeField] bool mStayTrippedOnTriggerExit = true;

    [SerializeField] private tNavigationNodeLogic mNavigationNodeLogic = null;

    private float mSpawnElapsed = 0f;

    private List<GameObject> mAliveSpawns = null;

    private int mTotalSpawns = 0;

    private int mCurrentPrefabIndex = 0;
    private int mCurrentTransformIndex = 0;

    private int mDeathCount = 0;

    private GameObject mTripper = null;

    public GameObject fGetTripper() {
        return mTripper;
    }

    /// <summary>
    /// This is the size of the prefab list, not mTotalSpawnCapacity.
    /// </summary>
    public int fGetNumberOfEnemiesToSpawn() {
        return mPrefabs.Count;
    }

    public void fSetTripper(GameObject tripper)
    {
        mTripper = tripper;
    }
        

    void Awake() {

        // Starting the timer full lets the first spawn happen on the first frame a tripper is set,
        // rather than one period later.
        mSpawnElapsed = mSpawnPeriod;
        mTotalSpawns = 0;

        mAliveSpawns = new List<GameObject>();
        mCurrentPrefabIndex = 0;
        mCurrentTransformIndex = 0;
        mDeathCount = 0;

        mTripper = null;
    }

    void OnDestroy() {

        mPrefabs.Clear();
        mPrefabs = null;

        mTransforms.Clear();
        mTransforms = null;

        mAliveSpawns.Clear();
        mAliveSpawns = null;

        mTripper = null;
    }

    void Update() {

        // The loop walks backwards so RemoveAt does not shift entries still to be visited. A spawn
        // destroyed elsewhere compares equal to null through Unity's object equality.
        for (int i = mAliveSpawns.Count - 1; i >= 0; --i) {
            if (mAliveSpawns[i] == null) {
                mAliveSpawns.RemoveAt(i);
                mDeathCount++;
            }
        }

        // The increment below pushes the count past the capacity, so the event fires only once.
        // Example: with capacity 3, the third death makes the count 3, the event fires, and the
        // count becomes 4. A negative capacity never matches, because the count starts at 0.
        if (mDeathCount == mTotalSpawnCapacity && OnAllEnemiesDead != null)
        {
            OnAllEnemiesDead(this, new System.EventArgs());
            mDeathCount++;
        }

        
        
        if (mTripper != null) {

            // The timer advances only while a tripper is set. It keeps growing while a cap blocks
            // spawning, so once a slot frees and the period has passed, the next spawn comes at
            // once.
            mSpawnElapsed += Time.deltaTime;

            if (mTotalSpawnCapacity < 0 || mTotalSpawns < mTotalSpawnCapacity) {

                if (mAliveSpawnCapacity < 0 || mAliveSpawns.Count < mAliveSpawnCapacity) {

                    if (mSpawnPeriod < 0f || mSpawnElapsed >= mSpawnPeriod) {
                        GameObject spawned = fSpawn(mTripper.transform);
                        // fSpawn gives null when either list is empty. Nothing is then counted,
                        // and the timer is not reset.
                        if (spawned != null) {
                            mAliveSpawns.Add(spawned);
                            mTotalSpawns++;
                            mSpawnElapsed = 0f;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first collider to enter becomes the tripper; there is no tag or component check, and
    /// later entries are ignored while one is set.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (fGetTripper() == null) {
            fSetTripper(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other) {
        if (mStayTrippedOnTriggerExit == false && other.gameObject == fGetTripper()) {
            fSetTripper(null);
        }
    }

    void OnDrawGizmos() {
        
        if (enabled) {

            Gizmos.color = Color.green;

            Vector3 dSpawner = transform.position;

            // In the editor, draws a green line from the spawner to each spawn point while the
            // component is enabled.
            foreach (Transform spawnTransform in mTransforms) {

                Vector3 dTransform = spawnTransform.position;

                Gizmos.DrawLine(dSpawner, dTransform);
            }
        }
    }

    private GameObject fSpawn(Transform tripperTransform) {

        GameObject retval = null;

        // Both lists must be non-empty, since each selector indexes into its list.
        if (mPrefabs.Count > 0 && mTransforms.Count > 0) {

            GameObject prefab = fSelectPrefab(tripperTransform);

            Transform spawnTransform = fSelectTransform(tripperTransform);

            retval = Instantiate(prefab, 
                                 spawnTransform.position,
                                 spawnTransform.rotation) as GameObject;

            fRotateSpawnInstance(tripperTransform, retval);

            fApplyNavigationToSpawnInstance(mNavigationNodeLogic, retval);

            // Parenting to the spawner's own parent makes each spawn a sibling, so it is not moved
            // or destroyed along with the spawner.
            retval.transform.parent = gameObject.transform.parent;
        }

        return retval;
    }

    private GameObject fSelectPrefab(Transform tripperTransform) {
        
        GameObject retval = null;

        switch (mPrefabSelectionMode) {
            case tPrefabSelectionMode.cRandom:
                retval = mPrefabs[Random.Range(0, mPrefabs.Count)];
                break;

            case tPrefabSelectionMode.cInOrder:
                // The post-increment reads the current index and then wraps to 0 after the last
                // entry. With 3 prefabs the order is 0, 1, 2, 0 and so on.
                retval = mPrefabs[mCurrentPrefabIndex++];
                mCurrentPrefabIndex = mCurrentPrefabIndex < mPrefabs.Count ? mCurrentPrefabIndex : 0;
                break;

            default:
                Debug.LogWarning("tSpawnerLogic::fSelectPrefab - unknown selection mode! Returning null...");
                break;
        }

        return retval;
    }

    private Transform fSelectTransform(Transform tripperTransform) {
        
        Transform retval = null;

        switch (mPositionSelectionMode) {
            case tPositionSelectionMode.cRandom:
                retval = mTransforms[Random.Range(0, mTransforms.Count)];
                break;

            case tPositionSelectionMode.cInOrder:
                retval = mTransforms[mCurrentTransformIndex++];
                mCurrentTransformIndex = mCurrentTransformIndex < mTransforms.Count ? mCurrentTransformIndex : 0;
                break;

            // Squared distances rank the same as real ones without a square root. On a tie, the
            // earlier transform in the list is kept.
            case tPositionSelectionMode.cClosestToTripper:
                Vector3 tripperPos = tripperTransform.position;
                float closestSqDist = float.PositiveInfinity;
                Transform closestTransform = null;
                foreach (Transform currTransform in mTransforms) {
                    float currSqDist = (tripperPos - currTransform.position).sqrMagnitude;
                    if (currSqDist < closestSqDist) {
                        closestSqDist = currSqDist;
                        closestTransform = currTransform;
                    }
                }
                retval = closestTransform;
                break;

            default:
                Debug.LogWarning("tSpawnerLogic::fSelectTransform - unknown position selection mode! Returning null...");
                break;
        }

        return retval;
    }

    private void fRotateSpawnInstance(Transform tripperTransform, GameObject instance) {
        switch(mRotationSelectionMode) {
            // Keeps the rotation copied from the chosen spawn transform.
            case tRotationSelectionMode.cFaceTransformZ:
                break;

            case tRotationSelectionMode.cFaceTripper:
                // Only the x coordinate is compared, so the spawn faces world left or world right
                // toward the tripper. When the x values are equal, it faces right.
                if (tripperTransform.position.x < instance.transform.position.x) {
                    instance.transform.forward = Vector3.left;
                } else {
                    instance.transform.forward = Vector3.right;
                }
                break;

            default:
                Debug.LogWarning("tSpawnerLogic::fRotateSpawnedPrefab - unknown rotation selection mode! Defaulting to face transform z...");
                break;
        }
    }

    /// <summary>
    /// The node logic is assigned only when one is set on the spawner and the instance carries a
    /// tNavigationAgentLogic.
    /// </summary>
    private static void fApplyNavigationToSpawnInstance(tNavigationNodeLogic nodeLogic, GameObject instance) {
        if (nodeLogic != null) {
            tNavigationAgentLogic agentLogic = instance.GetComponent<tNavigationAgentLogic>();
            if (agentLogic) {
                agentLogic.NavigationNodeLogic = nodeLogic;
            }
        }
    }

}
