/*
 * Relays this object's trigger and collision callbacks from Unity to two virtual handlers, each
 * tagged with its phase; by default both raise OnColliderEvent with the other object's GameObject.
 * Subclasses can override a handler to filter or change what is raised. Stay callbacks come every
 * physics step while contact lasts, so listeners can hear many Stay events for one contact.
 */
using UnityEngine;

// Passes this object's trigger and collision callbacks to overridable handlers, which raise OnColliderEvent.
public class ColliderEvent : tComponent {

    /// <summary>
    /// Raised only when someone has subscribed; both handlers check for null first.
    /// </summary>
    public event System.Action<CollisionType, GameObject> OnColliderEvent;

    protected virtual void fHandleTriggerEvent(CollisionType collisionType, Collider info) {
        if (OnColliderEvent != null) {
            OnColliderEvent(collisionType, info.gameObject);
        }
    }

    protected virtual void fHandleCollisionEvent(CollisionType collisionType, Collision info) {
        if (OnColliderEvent != null) {
            OnColliderEvent(collisionType, info.gameObject);
        }
    }

    protected void OnTriggerEnter(Collider other) { fHandleTriggerEvent(CollisionType.Enter, other); }
    protected void OnTriggerStay(Collider other) { fHandleTriggerEvent(CollisionType.Stay, other); }
    protected void OnTriggerExit(Collider other) { fHandleTriggerEvent(CollisionType.Exit, other); }

    protected void OnCollisionEnter(Collision info) { fHandleCollisionEvent(CollisionType.Enter, info); }
    protected void OnCollisionStay(Collision info) { fHandleCollisionEvent(CollisionType.Stay, info); }
    protected void OnCollisionExit(Collision info) { fHandleCollisionEvent(CollisionType.Exit, info); }
}
