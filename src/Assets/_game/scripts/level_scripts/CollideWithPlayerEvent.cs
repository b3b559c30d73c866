/*
 * Lets trigger and collision callbacks reach the base ColliderEvent handlers only when the other
 * object has a PlayerCollider component. Awake also looks up the object tagged "Player" and logs
 * an error if the scene has none.
 */
using UnityEngine;

public class CollideWithPlayerEvent : ColliderEvent {

    private GameObject mPlayer;

    protected override void Awake() {
        base.Awake();
        
        mPlayer = GameObject.FindGameObjectWithTag("Player");

        if (mPlayer == null) {
            fLogError("CollideWithPlayerEvent::Awake( ) - Player could not be found in scene!");
        }
    }

    protected override void fHandleTriggerEvent( CollisionType collisionType, 
                                                 Collider info) {

        // Objects without a PlayerCollider return here, so the base handler never sees them; the
        // collision overload below applies the same filter.
        PlayerCollider playerGO = info.gameObject.GetComponent<PlayerCollider>();

        if(playerGO == null) {
            return;
        }

        base.fHandleTriggerEvent(collisionType, info);
    }
    
    protected override void fHandleCollisionEvent( CollisionType collisionType, 
                                                   Collision info) {

        PlayerCollider playerGO = info.gameObject.GetComponent<PlayerCollider>();

        if(playerGO == null) {
            return;
        }

        base.fHandleCollisionEvent(collisionType, info);
    }
}
