using System.Collections.Generic;


/// <summary>
/// tState class, specifies a single state within a state machine.
/// This class is considered a notification\observer class, as it is a 
/// part <see cref="tStateMachine"/> object.
/// </summary>
public class tState
{
    /// <summary>
    /// initialises a new instance of <see cref="tState"/>.
    /// </summary>
    /// <param name="parentMachine">parent machine.</param>
    public tState(tStateMachine parentMachine)
    {
        mParentMachine = parentMachine;
        mTransitions = new List<tTransition>();
        mElapsedTime = 0.0f;
    }


    /// <summary>
    /// static state instance.
    /// </summary>
    public static readonly tState Empty = new tState( tStateMachine.Empty );


    /// <summary>
    /// finaliser for <see cref="tState"/>.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1821:RemoveEmptyFinalizers")]
    ~tState()
    {
        mParentMachine = null;
        mTransitions = null;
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
    /// adds a new transition to the state.
    /// </summary>
    /// <param name="transition">transition.</param>
    public void fAddTransition( tTransition transition )
    {
        mTransitions.Add(transition);
    }


    /// <summary>
    /// removes a transition from the state.
    /// </summary>
    /// <param name="transition">transition.</param>
    public void fRemoveTransition( tTransition transition )
    {
        mTransitions.Remove(transition);
    }


    /// <summary>
    /// occurs on state entry.
    /// </summary>
    /// <param name="prevState">previous state.</param>
    /// <param name="args">arguments that belong to the state <i>machine</i>.</param>
    public virtual void fOnEnter( tState prevState, object args )
    {
        mElapsedTime = 0.0f;
    }
    

    /// <summary>
    /// occurs on state update, happens every frame.
    /// </summary>
    /// <param name="dt">time passed since last update pass.</param>
    public virtual void fOnUpdate( float dt )
    {
        mElapsedTime += dt;
    }


    /// <summary>
    /// occurs on fixed state update, (can be multiple times per frame).
    /// </summary>
    /// <param name="dt">time passed since last update pass.</param>
    public virtual void fOnFixedUpdate(float dt)
    {
    }


    /// <summary>
    /// occurs when state exits.
    /// </summary>
    /// <param name="nextState">next state.</param>
    /// <param name="args">arguments that belong to the state <i>machine</i>.</param>
    public virtual void fOnLeave( tState nextState, object args )
    {}


    /// <summary>
    /// sends a state event which attempts to transition the state.
    /// </summary>
    /// <param name="condition">transition condition.</param>
    /// <returns>true if transitioned.</returns>
    public bool fSendStateEvent( string condition )
    {
        return fSendStateEvent(condition, null);
    }


    /// <summary>
    /// sends a state event which attempts to transition the state.
    /// </summary>
    /// <param name="condition">transition condition.</param>
    /// <param name="args">arguments that belong to the state <i>machine</i>.</param>
    /// <returns>true if transitioned.</returns>
    public bool fSendStateEvent( string condition, object args )
    {
        foreach( tTransition transition in mTransitions )
        {
            if( transition.fTryTransitioning(mParentMachine, condition, args) )
            {
                return true;
            }
        }

        return false;
    }



    private tStateMachine mParentMachine;
    private List<tTransition> mTransitions;
    private float mElapsedTime;
}
