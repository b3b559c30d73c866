/*
 * Keeps a list of the collisions currently touching this collider and forwards enter and exit
 * events to subscribed handlers. OnCollisionEnter appends to the list, OnCollisionExit removes the
 * first entry with the same collider, and FixedUpdate drops entries whose collider has been
 * destroyed. When forwarding is toggled, fUpdateEventForwarding replays an enter or exit event for
 * every tracked collision, so subscribers end up matching the current contacts.
 */
using UnityEngine;
using System.Collections.Generic;

public class tColliderLogic : tColliderBase {
  private List<Collision> mCollisions;

  /// <summary>
  /// Awake sets both handlers to empty delegates, so they can be invoked without a null check while
  /// the component is alive.
  /// </summary>
  private event System.EventHandler<tCollisionEventArgs> mOnCollisionEnterHandlers;
  private event System.EventHandler<tCollisionEventArgs> mOnCollisionExitHandlers;

  public System.EventHandler<tCollisionEventArgs> OnCollisionEnterHandlers {
    get { return this.mOnCollisionEnterHandlers; }
    set { this.mOnCollisionEnterHandlers = value; }
  }

  public System.EventHandler<tCollisionEventArgs> OnCollisionExitHandlers {
    get { return this.mOnCollisionExitHandlers; }
    set { this.mOnCollisionExitHandlers = value; }
  }

  public class tCollisionEventArgs : System.EventArgs {
    public tCollisionEventArgs() { mCollision = null; }
    public tCollisionEventArgs(Collision collision) {
      this.mCollision = collision;
    }

    public Collision Collision { get { return this.mCollision; } set { this.mCollision = value; } }

    private Collision mCollision;
  }

  #region MonoBehavior Functions
  protected override void Awake() {
    base.Awake();

    this.mCollisions = new List<Collision>();

    this.mOnCollisionEnterHandlers = delegate { };
    this.mOnCollisionExitHandlers = delegate { };
  }

  protected override void Start() {
    base.Start();

    Collider colliderComponent = this.fGetColliderComponent();

    // Unity raises collision callbacks only for non-trigger colliders, so the trigger flag is
    // turned off here to make the tracking work.
    if (colliderComponent.isTrigger) {
      Debug.LogWarning("tColliderLogic::Start - collider on GameObject [" + this.gameObject.name + "] is a trigger! Setting it to be a non-trigger...");

      colliderComponent.isTrigger = false;
    }
  }

  protected virtual void FixedUpdate() {
		// Walks backward so that RemoveAt does not shift entries that have not been checked yet.
		for (int i = this.mCollisions.Count - 1; 0 <= i; i--) {
			if (this.mCollisions[i].collider == null) {
				this.mCollisions.RemoveAt(i);
			}
		}
  }

  protected override void OnDestroy() {
    base.OnDestroy();

    this.mCollisions = null;

    this.mOnCollisionEnterHandlers = null;
    this.mOnCollisionExitHandlers = null;
  }

  protected virtual void OnCollisionEnter(Collision info) {
    this.mCollisions.Add(info);

    if (this.EventForwardingEnabled) {
      this.mOnCollisionEnterHandlers(this, new tCollisionEventArgs(info));
    }
  }

  protected virtual void OnCollisionExit(Collision info) {
    Collider colliderComponent = info.collider;
    // A destroyed collider cannot be matched, so in that case nothing is removed and no exit event
    // is raised.
    if (colliderComponent == null) { return; }

    // Only the first matching entry is removed. If the same collider entered twice, one entry
    // remains.
    for (int i = 0; i < this.mCollisions.Count; i++) {
      Collider testCollider = this.mCollisions[i].collider;
      if (testCollider == null) { continue; }

      if (testCollider == colliderComponent) {
        this.mCollisions.RemoveAt(i);
        break;
      }
    }

    if (this.EventForwardingEnabled) {
      this.mOnCollisionExitHandlers(this, new tCollisionEventArgs(info));
    }
  }
  #endregion

  protected override void fUpdateEventForwarding() {
    // Runs right after the flag changes. Enabling replays enter events, and disabling sends exit
    // events for every collision still in the list.
    if (this.EventForwardingEnabled) {
      // simulate enter events for collisions that have already taken place.
      foreach (Collision collision in this.mCollisions) {
        this.mOnCollisionEnterHandlers(this, new tCollisionEventArgs(collision));
      }
    } else {
      // simulate exit events for collisions that are happening when we disable event forwarding.
      foreach (Collision collision in this.mCollisions) {
        this.mOnCollisionExitHandlers(this, new tCollisionEventArgs(collision));
      }
    }
  }
  
  public override bool fContains( GameObject go )
  {
	    
	    // Entries whose collider is already destroyed are skipped, even if FixedUpdate has not
	    // pruned them yet.
	    foreach (Collision collision in this.mCollisions) {
			if (collision.collider != null) {
				if(collision.gameObject==go) {
					return true;
				}
			}
		}
		return false;
	
  }
}
