/*
 * Base class for collider-backed components whose event forwarding can be switched on and off.
 * Setting EventForwardingEnabled stores the flag and then calls the subclass's
 * fUpdateEventForwarding. The collider is cached in Start and cleared in OnDestroy, so
 * fGetColliderComponent returns null before Start has run.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public abstract class tColliderBase : MonoBehaviour {
  private Collider mColliderComponent;
  private bool mEventForwardingEnabled;

  public bool EventForwardingEnabled {
    get {
      return this.mEventForwardingEnabled;
    }
    set {
      this.mEventForwardingEnabled = value;
      fUpdateEventForwarding();
   }
  }

  #region MonoBehavior Functions
  protected virtual void Awake() {
    this.mEventForwardingEnabled = true;
  }
  protected virtual void Start() {
    this.mColliderComponent = this.GetComponent<Collider>();
  }
  protected virtual void OnDestroy() {
    this.mColliderComponent = null;
  }
  #endregion

  public abstract bool fContains(GameObject go);

  protected Collider fGetColliderComponent() {
    return this.mColliderComponent;
  }

  protected abstract void fUpdateEventForwarding();
}
