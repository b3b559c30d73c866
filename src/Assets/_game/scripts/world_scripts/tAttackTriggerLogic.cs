/*
 * Extends tTriggerLogic so that each trigger enter and exit, after the base handling, also raises
 * an event while EventForwardingEnabled is true. The event carries the trigger collider, the other
 * collider and the serialized tAttack. The handler lists are exposed as settable delegate
 * properties, so a caller can replace or clear a whole list, not only add to it.
 */
using UnityEngine;

public class tAttackTriggerLogic : tTriggerLogic {

    /// <summary>
    /// Adds the attack to the base trigger and tripper pair. The parameterless constructor leaves
    /// the attack null.
    /// </summary>
    public class tAttackTriggerEventArgs : tTriggerLogic.tTriggerEventArgs {

        private tAttack mAttack = null;

        public tAttackTriggerEventArgs() {
            mAttack = null;
        }

        public tAttackTriggerEventArgs(Collider trigger, Collider tripper, tAttack attack)
            : base(trigger, tripper) {
            mAttack = attack;
        }

        public tAttack Attack {
            get {
                return mAttack;
            }

            set {
                mAttack = value;
            }
        }
    }
    
    [SerializeField] private tAttack mAttack = null;

    private event System.EventHandler<tAttackTriggerEventArgs> mOnAttackTriggerEnterHandlers;
    private event System.EventHandler<tAttackTriggerEventArgs> mOnAttackTriggerExitHandlers;

    public System.EventHandler<tAttackTriggerEventArgs> OnAttackTriggerEnterHandlers {
        get { return mOnAttackTriggerEnterHandlers; }
        set { mOnAttackTriggerEnterHandlers = value; }
    }

    public System.EventHandler<tAttackTriggerEventArgs> OnAttackTriggerExitHandlers {
        get { return mOnAttackTriggerExitHandlers; }
        set { mOnAttackTriggerExitHandlers = value; }
    }

    public tAttack fGetAttack() {
        return mAttack;
    }
    
    protected override void Awake() {
        
        base.Awake();

        // An empty handler in each delegate keeps it non-null while subscribers are added and
        // removed, so the raise calls below need no null check.
        mOnAttackTriggerEnterHandlers = delegate(object a, tAttackTriggerEventArgs b) { };
        mOnAttackTriggerExitHandlers = delegate(object a, tAttackTriggerEventArgs b) { };
    }

    protected override void OnDestroy() {
        
        base.OnDestroy();

        // Dropping the delegates on destroy releases every subscriber the component still
        // references.
        mOnAttackTriggerEnterHandlers = null;
        mOnAttackTriggerExitHandlers = null;
    }

    protected override void OnTriggerEnter(Collider other) {

        base.OnTriggerEnter(other);

        if (EventForwardingEnabled) {
            mOnAttackTriggerEnterHandlers(this, new tAttackTriggerEventArgs(fGetColliderComponent(), other, mAttack));
        }
    }

    protected override void OnTriggerExit(Collider other) {

        base.OnTriggerExit(other);

        if (EventForwardingEnabled) {
            mOnAttackTriggerExitHandlers(this, new tAttackTriggerEventArgs(fGetColliderComponent(), other, mAttack));
        }
    }
}
