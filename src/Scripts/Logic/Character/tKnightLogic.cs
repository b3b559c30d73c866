using UnityEngine;

public class tKnightLogic : tRagdollCharacterLogic 
{	
    //----------------------------RAGDOLL METHODS--------------------------------
    protected virtual void OnTriggerEnter(Collider other)
    {
        // Only deal damage while in the fall state
        if (fGetStateMachine().fGetCurrentState().DevelopName == cFallStateDevelopmentName)
        {
            tSlimeCharacterLogic slimeCharacterLogic = other.gameObject.GetComponent<tSlimeCharacterLogic>();
            if (slimeCharacterLogic != null)
            {
                // Gather context data
                tAttackContext context = new tAttackContext(this.gameObject, -1, Vector3.zero);

                // Alert the players logic, which will check its validity and update various members.
                other.gameObject.SendMessage(tHealthLogic.cOnAttackedMessage, context, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    //------------------------------------------------------------------------------
}
