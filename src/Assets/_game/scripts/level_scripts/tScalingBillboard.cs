/*
 * A billboard that, when fScaleBillboard is called, runs a coroutine that changes its local X and
 * Z scale linearly from mMinScale toward mMaxScale over mTime seconds, one step per frame.
 * fIsScaling reports true while that runs.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class tScalingBillboard : tBillboard {

    public float mTime = 0f;

    public float mMinScale = 0f;
    public float mMaxScale = 0f;

    private bool mIsScaling = false;

    protected override void Start() {
        base.Start();
    }

    public void fScaleBillboard() {
        StartCoroutine(fScaleBillboardRoutine());
    }

    public bool fIsScaling() {
        return mIsScaling;
    }

    IEnumerator fScaleBillboardRoutine() {

        mIsScaling = true;

        float keepTime = 0f;
        while (keepTime <= mTime) {

            // At half of mTime, with min 1 and max 3, scaleFactor is 1 + 0.5 * 2 = 2. The loop
            // exits once keepTime passes mTime, so the last value set reaches mMaxScale only if
            // keepTime lands exactly on mTime.
            float scaleFactor = mMinScale + (keepTime / mTime) * (mMaxScale - mMinScale);

            Vector3 scale = transform.localScale;
                    scale.x = scaleFactor;
                    scale.z = scaleFactor;
            transform.localScale = scale;


            keepTime += Time.deltaTime;
            yield return 0;
        }

        mIsScaling = false;
    }
}
