using UnityEngine;

/// <summary>
/// The camera will follow points in this trigger, and it also manages visibility
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class tVisibleAreaTrigger : tComponent
{
    tCameraController mCameraController;
    bool mIsVisible;
    public bool mShowCollider;

    void OnDrawGizmos()
    {
        if (mShowCollider)
        {
            BoxCollider boxCollider = (collider as BoxCollider);
            Gizmos.DrawWireCube(gameObject.transform.position + boxCollider.center, boxCollider.size);
        }
    }

    protected override void Start()
    {
        //Set this trigger to be active
        collider.isTrigger = true;
    }
}
