using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(tPath))]
public class tFollowPath : tComponent
{
    public event EventHandler<EventArgs> OnPathComplete;

    public tPath mDefaultPath;
    public float mSpring, mDamper;
    public bool mPlayOnAwake;

    private int mNodeIndex;
    private tInternalSpring mPositionSpring, mRotationSpring;

    protected override void Awake()
    {
        base.Awake();
        mPositionSpring = new tInternalSpring(transform.position, transform.position, mSpring, mDamper);
        mRotationSpring = new tInternalSpring(transform.localRotation.eulerAngles, transform.localRotation.eulerAngles, mSpring, mDamper);
    }

    protected override void Start()
    {
        base.Start();
        //Set path stuff
        mNodeIndex = 0;

        if (mPlayOnAwake)
        {
            fFollowPath(mDefaultPath);
        }
    }

    void Update()
    {
        mPositionSpring.fUpdate();
        mRotationSpring.fUpdate();
    }

    /// <summary>
    /// Restarts at node 0 of path, or of mDefaultPath when path is null. StopAllCoroutines ends any
    /// earlier run so only one routine advances the shared mNodeIndex, and a stopped run never
    /// raises OnPathComplete.
    /// </summary>
    public void fFollowPath(tPath	path)
    {
        StopAllCoroutines();
        mNodeIndex = 0;
        tPath targetPath = path != null ? path : mDefaultPath;
        StartCoroutine(fFollowPathRoutine(targetPath.pNodeList, targetPath.mTraverseTime, targetPath.pTotalLength));
    }

    /// <summary>
    /// Puts this object's own transform in front as node 0, so the first leg runs from where it
    /// stands to the path's first node. That leg's length is added to the total used for timing.
    /// </summary>
    public void FollowPathFromCurrentPosition(tPath path)
    {
        StopAllCoroutines();
        mNodeIndex = 0;
        var combinedNodesList = new System.Collections.Generic.List<Transform>(path.pNodeList.Length + 1);
        combinedNodesList.Add(transform);
        combinedNodesList.AddRange(path.pNodeList);

        var distanceToFirstNode = 0f;
        // Count is 1 only when the path has no nodes.
        if (combinedNodesList.Count > 1)
        {
            distanceToFirstNode = (combinedNodesList[0].position - combinedNodesList[1].position).magnitude;
        }
        else
        {
            distanceToFirstNode = path.pTotalLength; //Hack, in this case the only node is the old one so distance doesn't really matter
        }
        StartCoroutine(fFollowPathRoutine(combinedNodesList.ToArray(), path.mTraverseTime, path.pTotalLength + distanceToFirstNode));
    }

    IEnumerator fFollowPathRoutine(Transform[] pathNodes, float traverseTime, float pathLength)
    {
        //Set the initial position
        transform.position = pathNodes[mNodeIndex].position;
        // Setting current and ideal together puts the spring at rest here, so it does not swing
        // back toward an earlier target.
        mPositionSpring.pCurrent = mPositionSpring.pIdeal = transform.position;
        //Set the initial orienation
        transform.localRotation = pathNodes[mNodeIndex].localRotation;
        mRotationSpring.pCurrent = mRotationSpring.pIdeal = tComponent.fClampAngles(transform.localRotation.eulerAngles);

        mNodeIndex++;
        while (mNodeIndex < pathNodes.Length)
        {
            Vector3 originalPosition = mPositionSpring.pIdeal;
            Vector3 originalRotation = mRotationSpring.pIdeal;
            Transform nextXform = pathNodes[mNodeIndex];
            Vector3 nextRotation = tComponent.fClampAngles(nextXform.localRotation.eulerAngles);
            float t = 0.0f;

            //Calc time to reach the nextNode by using equal velocity rule: from beginning to end
            // velocity = distance/time => t = fraction of time it would take to cover full distance given a velocity 
            //speed is a magnitude so must use magnitude of distance vector
            Vector3 diffVect = nextXform.position - transform.position;

            //The distance to the next node divided by the total length of the path is the fraction of the path total length we are at
            float normalizedDistance = diffVect.magnitude / pathLength;
            // then we scale that fraction by the traverse time to get how long along we are in normalized time
            normalizedDistance *= traverseTime;


            // Each leg lasts traverseTime times its share of pathLength: a 5 unit leg on a 20 unit
            // path with traverseTime 8 takes 2 s. The share is measured from the spring output,
            // not originalPosition. A zero-length leg makes the step infinite or NaN, so it ends
            // after one frame.
            while (t <= 1.0f)
            {
                //Increment lerp factor as a function of time
                t += Time.deltaTime / normalizedDistance;

                // Vector3.Lerp clamps t to 1, so the overshoot on the last frame lands exactly on
                // the node. Rotation is interpolated per Euler component.
                Vector3 lerpPosition = Vector3.Lerp(originalPosition, nextXform.position, t);
                Vector3 lerpRotation = Vector3.Lerp(originalRotation, nextRotation, t);

                //These are the springs' ideal values
                mPositionSpring.pIdeal = lerpPosition;
                mRotationSpring.pIdeal = lerpRotation;

                //These are the springs output
                transform.position = mPositionSpring.pCurrent;
                transform.localRotation = Quaternion.Euler(mRotationSpring.pCurrent);

                // Unity resumes this after Update, so the transform takes spring values already
                // stepped this frame.
                yield return 0;
            }

            mPositionSpring.pIdeal = nextXform.position;
            mRotationSpring.pIdeal = tComponent.fClampAngles(nextXform.localRotation.eulerAngles);

            mNodeIndex++;
            yield return 0; //return out to update loop to process spring values!
        }


        //This loop continues until we are close to the goal.
        //Using the mPositionSpring is not the preferred way to tell when we are close to the goal because
        //it has damping, but we will use it anyway.
        while (mPositionSpring.pVelocity.magnitude >= 0.1f)
        {
            //These are the springs output
            transform.position = mPositionSpring.pCurrent;
            transform.localRotation = Quaternion.Euler(mRotationSpring.pCurrent);
            yield return 0;
        }

        //Notify that we are done
        if (OnPathComplete != null)
        {
            // Raised only after the position spring's velocity drops below 0.1; rotation is not
            // checked.
            OnPathComplete(this, new EventArgs());
        }
    }

}
