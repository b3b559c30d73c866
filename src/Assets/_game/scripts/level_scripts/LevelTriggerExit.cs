/*
 * Passes Unity's OnTriggerExit to the tLevelTrigger found on the same GameObject in Start; without
 * one, exits are ignored.
 */
using UnityEngine;

public class tLevelTriggerExit : tComponent
{

    protected tLevelTrigger mTrigger = null;

    protected override void Start()
    {
        mTrigger = GetComponent<tLevelTrigger>();
    }

    protected void OnTriggerExit(Collider other)
    {
        if (mTrigger != null)
        {
            mTrigger.fTriggerExit(other);
        }
    }
}
