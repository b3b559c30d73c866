/*
 * Passes Unity's OnTriggerStay to the tLevelTrigger found on the same GameObject in Start; without
 * one, the calls are ignored.
 */
using UnityEngine;

public class tLevelTriggerStay : tComponent
{

    protected tLevelTrigger mTrigger = null;

    protected override void Start()
    {
        mTrigger = GetComponent<tLevelTrigger>();
    }

    protected void OnTriggerStay(Collider other)
    {
        if (mTrigger != null)
        {
            mTrigger.fTriggerStay(other);
        }
    }
}
