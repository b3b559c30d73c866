/*
 * Lays a circular pool of path markers along a chain of distance nodes, one straight segment at a
 * time, and recycles each marker once the player passes it. Awake builds the pool and the first
 * segment. fInitialize must be called next: it places the first batch, starts the animation waves
 * and sets mActive, and fUpdate and fForcePath return at once until then. mMarkerTime runs from 0
 * to 1 along the current segment. When it passes 1 the segment advances and the time is restitched
 * so the spacing carries across the corner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tPathMarkerManager : MonoBehaviour
{
    #region Public Members
    [SerializeField]
    private int mPathMarkerCount = 30;
    [SerializeField]
    private float mPathMarkerSeparation = 2.5f;

    /// <summary>
    /// Percentage of mPathMarkerCount that may be completed before fUpdate tops the markers up
    /// again.
    /// </summary>
    [SerializeField]
    private float mCompletedPercent = 33f;
    [SerializeField]
    private Color mCompleteColor = new Color(0.4f, 0.4f, 0.4f, 1f);
    [SerializeField]
    private Color mIncompleteColor = Color.yellow;

    [SerializeField]
    private float mPathMarkerAnimationSpeed = 0.3f;
    [SerializeField]
    private float mPathMarkerWaveDelay = 1.5f;
    [SerializeField]
    private int mPathMarkerWaveCount = 3;
    #endregion

    #region Private Members
    /// <summary>
    /// The current straight piece of the node chain, from a node to its NextNode, with the values
    /// that marker placement reads computed once in fSet.
    /// </summary>
    private class tLineSegment
    {
        public tLineSegment(tDistanceNodeLogic startNode, tDistanceNodeLogic endNode)
        {
            fSet(startNode, endNode);
        }

        public tDistanceNodeLogic StartNode { get; private set; }
        public tDistanceNodeLogic EndNode { get; private set; }

        /////////// Cached values
        public Vector3 StartPosition { get; private set; }
        public Vector3 EndPosition { get; private set; }
        public Vector3 Direction { get; private set; }

        public float Length { get; private set; }

        public Quaternion Rotation { get; private set; }

        public bool fHasNextSegment()
        {
            if (EndNode.NextNode == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves forward one node, so the old end becomes the new start. At the last node it
        /// returns false and leaves the segment as it was.
        /// </summary>
        public bool fAdvance()
        {
            if (!fHasNextSegment())
            {
                return false;
            }

            fSet(EndNode, EndNode.NextNode);
            return true;
        }

        private void fSet(tDistanceNodeLogic startNode, tDistanceNodeLogic endNode)
        {
            StartNode = startNode;
            EndNode = endNode;

            // Cache Values
            StartPosition = StartNode.transform.position;
            EndPosition = EndNode.transform.position;
            Direction = EndPosition - StartPosition;
            Length = Direction.magnitude;

            // Calculate rotation for markers on this line segment.
            float lookSign = Mathf.Sign(-Direction.x);
            // The angle is 0..180 and is signed by -x, so a segment pointing right turns
            // clockwise: Direction (1,0,0) gives 90 × -1 = -90 about z, which turns up onto +x.
            float angle = Vector3.Angle(Vector3.up, Direction) * lookSign;
            Rotation = Quaternion.Euler(0f, 0f, angle);
        }
    }

    private List<tPathMarker> mMarkers;
    private GameObject mPathMarkerManager;
    private tLineSegment mSegment;

    private float mMarkerTime;
    /// <summary>
    /// Step in mMarkerTime per marker: a separation of 2.5 on a 10-unit segment gives 0.25.
    /// </summary>
    private float mMarkerTimeInc;

    private bool mActive;
    /// <summary>
    /// mActiveIndex is the head and mCurrIndex the tail of a ring over mMarkers, with mActiveCount
    /// placed markers that are not yet completed between them.
    /// </summary>
    private int mActiveIndex;
    private int mActiveCount;
    private int mPrevIndex;
    private int mCurrIndex;
    #endregion

    [SerializeField]
    private tPathMarker mPrefabPathMarker;

    public void fInitialize()
    {
        fPlaceMarkers(mPathMarkerCount);
        StartCoroutine(fCoroutineAnimateMarkerWaves());
        mActive = true;
    }


    /// <summary>
    /// When the node is behind the current segment's end, nothing changes. Otherwise the segment
    /// advances until its end is past the node or the chain ends, and every marker is laid again
    /// from the new segment start.
    /// </summary>
    public void fForcePath(tDistanceNodeLogic node)
    {
        if (!mActive)
        {
            return;
        }

        if (node.Index < mSegment.EndNode.Index)
        {
            return;
        }

        while (node.Index >= mSegment.EndNode.Index)
        {
            if (fNodeOutOfDate(node))
            {
                Debug.LogError("Distance graph is out of date. Please regenerate the graph to use distance graph triggers.");
                return;
            }

            if (!mSegment.fAdvance())
            {
                break;
            }
        }

        mMarkerTime = 0f;

        mMarkerTimeInc = fTimeIncCompute();

        // Get rid of all existing markers
        mActiveCount = 0;
        // No slots are disabled here. Resetting the ring to slot 0 and placing mPathMarkerCount
        // markers rewrites each slot in turn, unless the chain ends first.
        mActiveIndex = 0;
        mPrevIndex = 0;
        mCurrIndex = 0;

        fPlaceMarkers(mPathMarkerCount);
    }


    /// <summary>
    /// Completes markers from the head and stops at the first one that refuses, so markers complete
    /// in the order they were placed.
    /// </summary>
    public void fUpdate(tDistanceNodeLogic node, float t)
    {
        if (!mActive)
        {
            return;
        }

        // Check to make sure the first path marker is passed our player
        while(mActiveCount > 0 && mMarkers[mActiveIndex].fTryComplete(node, t, mCompleteColor))
        {
            mActiveIndex = fNextMarkerIndex(mActiveIndex);
            mActiveCount--;
        }

        // With 30 markers and 33 percent this is floor(20.1) = 20. With 30 still active the count
        // is -10 and nothing is placed, so new markers appear only once fewer than 20 remain.
        int remainingMarkerCount = Mathf.FloorToInt(mPathMarkerCount * (1f - (mCompletedPercent * 0.01f)));
        remainingMarkerCount -= mActiveCount; 
        fPlaceMarkers(remainingMarkerCount);
    }


    #region MonoBehaviour Methods
    /// <summary>
    /// The pool is sized once to mPathMarkerCount and parented under a new root object;
    /// fNextMarkerIndex wraps over that size.
    /// </summary>
    private void Awake()
    {
        mPathMarkerManager = new GameObject();
        mPathMarkerManager.name = "PathMarkerManager";

        mMarkers = new List<tPathMarker>(mPathMarkerCount);
        for (int i = 0; i < mPathMarkerCount; ++i)
        {
            tPathMarker newMarker = Instantiate(mPrefabPathMarker) as tPathMarker;
            newMarker.transform.parent = mPathMarkerManager.transform;
            mMarkers.Add(newMarker);
        }

        tDistanceNodeLogic startNode = tGame.Instance.Scene.DistanceGraphStart;
        mSegment = new tLineSegment(startNode, startNode.NextNode);

        // Setting it up in awake to minimize computation in update 
        // (unless working with the altitude we have to compute this once)
        mMarkerTimeInc = fTimeIncCompute();
    }
    #endregion

    /// <summary>
    /// Starts up to mPathMarkerWaveCount passes, each mPathMarkerWaveDelay seconds after the one
    /// before, and they then run side by side. With 0.3 s and 30 markers a pass takes 9 s, which
    /// gives a gap of 3 s over 3 waves, so all 3 are kept.
    /// </summary>
    private IEnumerator fCoroutineAnimateMarkerWaves()
    {
        // Animate start waves
        float waveCompleteTime = mPathMarkerAnimationSpeed * mPathMarkerCount;
        float waveGap = waveCompleteTime / mPathMarkerWaveCount;
        if (waveGap < 1f)
        {
            // Too short of markers
            mPathMarkerWaveCount = 1;
        }

        for (int i = 0; i < mPathMarkerWaveCount; ++i)
        {
            StartCoroutine(fCoroutineAnimateMarkers());
            yield return new WaitForSeconds(mPathMarkerWaveDelay);
        }
    }

    /// <summary>
    /// Never ends: plays each marker in pool order, one every mPathMarkerAnimationSpeed seconds,
    /// and then starts over.
    /// </summary>
    private IEnumerator fCoroutineAnimateMarkers()
    {
        while(true)
        {
            foreach(tPathMarker marker in mMarkers)
            {
                marker.fPlay();

                yield return new WaitForSeconds(mPathMarkerAnimationSpeed);
            }
        }
    }

    private bool fNodeOutOfDate(tDistanceNodeLogic node)
    {
        // Check for outdated graph
        // A generated graph always has its start node index 0. A start node's start path index is 0.
        if (node.Index == 0 && !node.fIsStartOfPath())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A count of zero or less places nothing. When the chain runs out it returns early and leaves
    /// mMarkerTime above 1, so later calls return at once too.
    /// </summary>
    private void fPlaceMarkers(int markerPlaceCount)
    {
        for (int i = 0; i < markerPlaceCount; ++i)
        {
            if (mMarkerTime > 1f)
            {
                // We're out of bounds. Need to advance the segment

                if (!mSegment.fAdvance())
                {
                    // No segments left
                    return;
                }

                // Stitch the boundary
                // Calculate offset of the last marker
                tPathMarker stitchMarker = mMarkers[mPrevIndex];
                // The advance must come first, because the stitch uses the new StartPosition (the
                // shared corner) and the step uses the new Length.
                mMarkerTime = fStitchTimeCompute(stitchMarker);

                // Calculate offset requried to match next mMarker
                // We do this after as its precomputed
                
                mMarkerTimeInc = fTimeIncCompute();
            }

            fPlaceMarker(mSegment.Rotation);
            mMarkerTime += mMarkerTimeInc;
        }
    }

    /// <summary>
    /// Places the tail slot at StartPosition + Direction × mMarkerTime, so a time of 0.5 puts it at
    /// the segment's midpoint.
    /// </summary>
    private void fPlaceMarker(Quaternion rotation)
    {
        Vector3 position = mSegment.StartPosition + mSegment.Direction * mMarkerTime;

        tPathMarker placedMarker = fNextMarker();
        placedMarker.fEnable(mSegment.StartNode, mMarkerTime, mIncompleteColor);
        placedMarker.transform.position = position;

        placedMarker.transform.rotation = rotation;

        mActiveCount++;
    }

    private tPathMarker fNextMarker()
    {
        // mPrevIndex is left on the returned marker so that fPlaceMarkers can stitch from it.
        mPrevIndex = mCurrIndex;
        mCurrIndex = fNextMarkerIndex(mCurrIndex);
        return mMarkers[mPrevIndex];
    }

    private int fNextMarkerIndex(int currIndex)
    {
        return (currIndex + 1) % mMarkers.Count;
    }

    private float fTimeIncCompute()
    {
        return mPathMarkerSeparation / mSegment.Length;
    }

    /// <summary>
    /// Subtracts the distance already covered before the corner. With a separation of 2.5, the last
    /// marker 1 unit short of the corner and a new 10-unit segment, (2.5 - 1) / 10 = 0.15, so the
    /// next marker sits 1.5 units past the corner.
    /// </summary>
    private float fStitchTimeCompute(tPathMarker stitchPathMarker)
    {
        Vector3 previousMarkerPosition = stitchPathMarker.transform.position;
        Vector3 correctOffset = mSegment.StartPosition - previousMarkerPosition;

        // Find the difference between the difference
        float stitchTime = (mPathMarkerSeparation - correctOffset.magnitude) / mSegment.Length;

        return stitchTime;
    }

    private Quaternion fStitchRotaitonCompute(tPathMarker stitchPathMarker, float stitchTime)
    {
        Quaternion rotation = Quaternion.Slerp(stitchPathMarker.transform.rotation, mSegment.Rotation, (1f - stitchTime));

        return rotation;
    }
}
