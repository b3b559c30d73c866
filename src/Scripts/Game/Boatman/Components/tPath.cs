using UnityEngine;

/// <summary>
/// Path should start at the root
/// </summary>
public class tPath : tComponent
{
    public float mTraverseTime;
    public bool mDrawPath;

    private Transform[] mNodes;
    private float mTotalLength;

    public Transform[] pNodeList
    {
        get
        {
            return mNodes;
        }
    }

    public float pTotalLength
    {
        get
        {
            return mTotalLength;
        }
    }

    //Something weird happens if I make this start, I dont know why
    protected override void Awake()
    {
        base.Awake();
        //Collect the nodes into an array
        mNodes = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            mNodes[i] = transform.GetChild(i);
        }

        //Compute the total length of this path
        mTotalLength = 0;
        int pastIndex = 0;
        for (int i = 1; i < mNodes.Length; i++)
        {
            mTotalLength += (mNodes[i].position - mNodes[pastIndex].position).magnitude;
            pastIndex++;
        }
    }

    void OnDrawGizmos()
    {
        if (mDrawPath)
        {
            float sphereSize = 0.25f;
            if (gameObject.transform.childCount > 1)
            {
                int pnt0 = 0;
                for (int i = 1; i < gameObject.transform.childCount; i++)
                {
                    Transform prev = gameObject.transform.GetChild(pnt0);
                    Transform next = gameObject.transform.GetChild(i);
                    Gizmos.color = Color.blue;
                    //Draw lines representing the spline segments
                    Gizmos.DrawWireSphere(prev.position, sphereSize);
                    Gizmos.DrawWireSphere(next.position, sphereSize);
                    Gizmos.color = Color.red;
                    Gizmos.DrawRay(prev.position, prev.transform.forward);
                    Gizmos.DrawRay(next.position, next.transform.forward);
                    Gizmos.color = Color.green;
                    Gizmos.DrawLine(prev.position, next.position);

                    pnt0++;
                }
            }
            else
            {
                //Draw waypoint representations if there are not enough control points to draw spline
                Gizmos.color = Color.blue;
                for (int i = 0; i < gameObject.transform.childCount; i++)
                {
                    Gizmos.DrawWireSphere(gameObject.transform.GetChild(i).position, sphereSize);
                    Gizmos.color = Color.red;
                    Gizmos.DrawRay(gameObject.transform.GetChild(i).position, gameObject.transform.GetChild(i).transform.forward);
                }
            }
        }
    }

}
