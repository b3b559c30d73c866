using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// tStateMachine class, specifies a single state machine containing states.
/// This class is considered an observer\subject class, as it is a finite state 
/// machine where one state can change to another with the listener.
/// </summary>
public class tStateMachine2
{
    /// <summary>
    /// Initialises a new instance of <see cref="tStateMachine"/>.
    /// Moved from <see cref="tState.tStateMachine.cs"/> So we could create a tutorial example in this class.
    /// </summary>
    public tStateMachine2()
    {
        mStates = new List<tState2>();
        mPrevState = tState2.Empty;
        mCurrState = tState2.Empty;
    }


    /// <summary>
    /// static state machine instance.
    /// </summary>
    public static readonly tStateMachine2 Empty = new tStateMachine2();


    /// <summary>
    /// finaliser for <see cref="tState"/>.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1821:RemoveEmptyFinalizers")]
    ~tStateMachine2()
    {
        mStates = null;
        mPrevState = null;
        mCurrState = null;
    }



    /// <summary>
    /// adds a new state.
    /// </summary>
    /// <param name="state">state.</param>
    public void fAddState( tState2 state )
    {
        // Only add to the list if we don't already contain it.
        // We can't be in multiple state machines at the same time.
        if(state.fGetParentStateMachine() != this)
        {
            state.fSetParentStateMachine( this );
            mStates.Add( state );
        }
    }


    /// <summary>
    /// removes a specific state.
    /// </summary>
    /// <param name="state">state.</param>
    public void fRemoveState( tState2 state )
    {
        if( state.fGetParentStateMachine() == this )
        {	
            mStates.Remove( state );
            state.fSetParentStateMachine( null );
        }
    }


    /// <summary>
    /// returns the current state that the machine is in.
    /// Otherwise <see cref="tState.Empty"/>.
    /// </summary>
    /// <returns>state.</returns>
    public tState2 fGetCurrentState()
    {
        return mCurrState;
    }

    /// <summary>
    /// sets the current state with the specified state.
    /// </summary>
    /// <param name="state">state.</param>
    public void fSetCurrentState(tState2 state, EventArgs args)
    {
        // Check if this state belongs to this state machine before trying
        // to set the states.
        if(state.fGetParentStateMachine() == this)
        {
            mPrevState = mCurrState;
            mCurrState = state;

            //Invokes the state's transition events
            mPrevState.fOnLeave(mCurrState, args);
            mCurrState.fOnEnter(mPrevState, args);
        }
    }

    /// <summary>
    /// sets the current state with the specified state.
    /// </summary>
    /// <param name="state">state.</param>
    public void fSetCurrentState(tState2 state)
    {
        fSetCurrentState(state, EventArgs.Empty);
    }


    /// <summary>
    /// occurs on every state update. 
    /// </summary>
    /// <param name="dt">delta time since last update.</param>
    public void fOnUpdate( float dt )
    {
        mCurrState.fOnUpdate(dt);
    }


    /// <summary>
    /// occurs on every fixed state update. 
    /// </summary>
    /// <param name="dt">fixed delta time since last update.</param>
    public void fOnFixedUpdate(float dt)
    {
        mCurrState.fOnFixedUpdate(dt);
    }

    /// <summary>
    /// sends a state event which attempts to transition the state.
    /// </summary>
    /// <param name="e">event condition.</param>
    /// <returns>true if transitioned.</returns>
    public bool fOnStateEvent(string condition)
    {
        return fOnStateEvent(condition, EventArgs.Empty);
    }

    /// <summary>
    /// sends a state event which attempts to transition the state.
    /// </summary>
    /// <param name="e">event condition.</param>
    /// <returns>true if transitioned.</returns>
    public bool fOnStateEvent(string condition, EventArgs args)
    {
        return mCurrState.fOnStateEvent(condition, args);
    }


    private List<tState2> mStates;
    private tState2 mPrevState;
    private tState2 mCurrState;
}
