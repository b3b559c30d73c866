/*
 * Makes the collider a trigger. When any object carrying tProjectileLogic enters it, the linked
 * lever is activated and the linked chest is opened, each only if it is assigned.
 */
using UnityEngine;

public class tInfernoActivation : tComponent {
    public tLeverController mLever;
    public tChest mChest;

    protected override void Start() {
        base.Start();

        if (collider != null) {
            collider.isTrigger = true;
        }
    }

    protected void OnTriggerEnter(Collider info) {
        if (info.gameObject.GetComponent<tProjectileLogic>() != null) { 
            if (mLever != null) {
                mLever.fActivateLever();
            }
            
            if (mChest != null) {
                mChest.fOpenChest();
            }     
        }
    }
}
