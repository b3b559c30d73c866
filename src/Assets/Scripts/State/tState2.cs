using System;
using System.Collections.Generic;


/// <summary>
/// tState class, specifies a single state within a state machine.
/// This class is considered a notification\observer class, as it is a 
/// part <see cref="tStateMachine2"/> object.
/// </summary>
public class tState2
{
    /// <summary>
    /// The various different events that we can call upon.
    /// These can be further built upon as project requirements become known.
    /// </summary>
    public enum tEvent
    {   cOnEnter,
        cOnUpdate,
        cOnFixedUpdate,
        cOnLeave,
    };



    /// <summary>
    /// initialises a new instance of <see cref="tState"/>.
    /// </summary>
    public tState2() : this( tStateMachine2.Empty, new List<tTransition2>() )
    {}


    /// <summary>
    /// initialises a new instance of <see cref="tState"/>.
    /// </summary>
    /// <param name="parentMachine">parent machine.</param>
    public tState2( tStateMachine2 parentMachine, List<tTransition2> transitions )
    {
        mParentMachine = parentMachine;
        mTransitions = transitions;
        mElapsedTime = 0.0f;
        mElapsedFixedTime = 0.0f;

        mOnEnterHandlers        = delegate(object sender, EventArgs e) {};
        mOnUpdateHandlers       = delegate(object sender, EventArgs e) {};
        mOnFixedUpdateHandlers  = delegate(object sender, EventArgs e) {};
        mOnLeaveHandlers        = delegate(object sender, EventArgs e) {};
    }


    /// <summary>
    /// static state instance.
    /// </summary>
    public static readonly tState2 Empty = new tState2();


    // These Add EventListener and Remove EventListener methods 
    // can be broken down later if required; It's simply to suit the state machine tutorial.
    #region State Events

    private event EventHandler<EventArgs> mOnEnterHandlers;
    private event EventHandler<EventArgs> mOnUpdateHandlers;
    private event EventHandler<EventArgs> mOnFixedUpdateHandlers;
    private event EventHandler<EventArgs> mOnLeaveHandlers;

    public EventHandler<EventArgs> OnEnterHandlers {
        get {return mOnEnterHandlers;}
        set {mOnEnterHandlers = value;}
    }

    public EventHandler<EventArgs> OnUpdateHandlers {
        get {return mOnUpdateHandlers;}
        set {mOnUpdateHandlers = value;}
    }

    public EventHandler<EventArgs> OnFixedUpdateHandlers {
        get {return mOnFixedUpdateHandlers;}
        set {mOnFixedUpdateHandlers = value;}
    }

    public EventHandler<EventArgs> OnLeaveHandlers {
        get {return mOnLeaveHandlers;}
        set {mOnLeaveHandlers = value;}
    }
    #endregion


    /// <summary>
    /// finaliser for <see cref="tState"/>.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1821:RemoveEmptyFinalizers")]
    ~tState2()
    {
        mParentMachine = null;
        mTransitions = null;
        mOnEnterHandlers = null;
        mOnUpdateHandlers = null;
        mOnFixedUpdateHandlers = null;
        mOnLeaveHandlers = null;
    }



    // The various accessors for the private variables in this class.
    #region Accessors

    /// <summary> Gets the debug name that has been applied to the state. </summary>
    /// <value> Debug Name of the state </value>
    public string DevelopName
    {
        get { return mDevelopName; }
        set { mDevelopName = value; }
    }

    /// <summary>
    /// Gets the reference to the state's parent state machine.
    /// </summary>
    /// <returns>The state's parent state machine.</returns>
    public tStateMachine2 fGetParentStateMachine() { return mParentMachine; }

    /// <summary>
    /// Sets the selected state's parent state machine.
    /// </summary>
    /// <param name="parentMachine">The state's parent state machine.</param>
    public void fSetParentStateMachine(tStateMachine2 parentMachine) { mParentMachine = parentMachine; }

    #endregion Accessors


    #region State Events

    /// <summary>
    /// Adds a new event listener to the state
    /// </summary>
    /// <param name="type">Type of event which the listener will trigger on.</param>
    /// <param name="handler">Handler which details what the method is going to do.</param>
    public void fAddEventListener(tEvent type, EventHandler<EventArgs> handler)
    {
        switch(type)
        {
            case tEvent.cOnEnter:
                mOnEnterHandlers += handler;
                break;
            case tEvent.cOnUpdate:
                mOnUpdateHandlers += handler;
                break;
            case tEvent.cOnFixedUpdate:
                mOnFixedUpdateHandlers += handler;
                break;
            case tEvent.cOnLeave:
                mOnLeaveHandlers += handler;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Removes a selected event listener from the state
    /// </summary>
    /// <param name="type">Type of event to remove</param>
    /// <param name="handler">Handler to remove</param>
    public void fRemoveEventListener(tEvent type, EventHandler<EventArgs> handler)
    {
        switch (type)
        {
            case tEvent.cOnEnter:
                mOnEnterHandlers -= handler;
                break;
            case tEvent.cOnUpdate:
                mOnUpdateHandlers -= handler;
                break;
            case tEvent.cOnFixedUpdate:
                mOnFixedUpdateHandlers -= handler;
                break;
            case tEvent.cOnLeave:
                mOnLeaveHandlers -= handler;
                break;
            default:
                break;
        }
    }

    #endregion State Event Methods



    /// <summary>
    /// adds a new transition to the state.
    /// </summary>
    /// <param name="transition">transition.</param>
    public void fAddTransition( tTransition2 transition )
    {
        mTransitions.Add(transition);
    }


    /// <summary>
    /// removes a transition from the state.
    /// </summary>
    /// <param name="transition">transition.</param>
    public void fRemoveTransition( tTransition2 transition )
    {
        mTransitions.Remove(transition);
    }


    /// <summary>
    /// returns the total time the state has been active.
    /// </summary>
    /// <returns>time the state has been active.</returns>
    public float fGetElapsedTime()
    {
        return mElapsedTime;
    }

    /// <summary>
    /// Sets the state's elapsed time.
    /// </summary>
    /// <param name="elapsedTime">The state's elapsed time.</param>
    public void fSetElapsedTime(float elapsedTime)
    { mElapsedTime = elapsedTime; }

    /// <summary>
    /// returns the total fixed time the state has been active.
    /// </summary>
    /// <returns>the state has been active.</returns>
    public float fGetElapsedFixedTime()
    {
        return mElapsedFixedTime;
    }

    /// <summary>
    /// Sets the state's elapsed fixed time.
    /// </summary>
    /// <param name="elapsedFixedTime">The state's elapsed fixed time.</param>
    public void fSetElapsedFixedTime(float elapsedFixedTime)
    {
        mElapsedFixedTime = elapsedFixedTime;
    }


    /// <summary>
    /// occurs on state entry.
    /// </summary>
    /// <param name="prevState">previous state.</param>
    /// <param name="args">arguments that belong to the state <i>machine</i>.</param>
    public virtual void fOnEnter( tState2 prevState, EventArgs args )
    {
        mElapsedTime = 0.0f;

        //Dispatch the event to the entry method
        mOnEnterHandlers(this, args);
    }
    

    /// <summary>
    /// occurs on state update, happens every frame.
    /// </summary>
    /// <param name="dt">time passed since last update pass.</param>
    public virtual void fOnUpdate( float dt )
    {
        mElapsedTime += dt;

        //Dispatch the event to the update method
        mOnUpdateHandlers(this, EventArgs.Empty);

    }


    /// <summary>
    /// occurs on fixed state update, (can be multiple times per frame).
    /// </summary>
    /// <param name="dt">time passed since last update pass.</param>
    public virtual void fOnFixedUpdate(float dt)
    {
        mElapsedFixedTime += dt;

        //Dispatch the event to the fixed update method
        mOnFixedUpdateHandlers(this, EventArgs.Empty);

    }


    /// <summary>
    /// occurs when state exits.
    /// </summary>
    /// <param name="nextState">next state.</param>
    /// <param name="args">arguments that belong to the state <i>machine</i>.</param>
    public virtual void fOnLeave(tState2 nextState, EventArgs args)
    {
        //Dispatch the event to the leave method
        mOnLeaveHandlers(this, args);
    }

    
    /// <summary>
    /// Invokes the state event which attempts to transition the state.
    /// </summary>
    /// <param name="condition">transition condition.</param>
    /// <param name="args">arguments that belong to the state <i>machine</i>.</param>
    /// <returns>true if transitioned.</returns>
    public virtual bool fOnStateEvent( string condition, EventArgs args )
    {
        foreach( tTransition2 transition in mTransitions )
        {
            if( transition.fTryTransitioning(mParentMachine, condition, args) )
            {
                return true;
            }
        }

        return false;
    }



    private string mDevelopName;

    private tStateMachine2 mParentMachine;
    private List<tTransition2> mTransitions;
    private float mElapsedTime;
    private float mElapsedFixedTime;
}
