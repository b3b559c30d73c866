using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// tStateMachine class, specifies a single state machine containing states.
/// This class is considered an observer\subject class, as it is a finite state 
/// machine where one state can change to another with the listener.
/// </summary>
public class tStateMachine
{
    /// <summary>
    /// initialises a new instance of <see cref="tStateMachine"/>.
    /// </summary>
    public tStateMachine()
    {
        mStates = new List<tState>();
        mPrevState = tState.Empty;
        mCurrState = tState.Empty;
    }


    /// <summary>
    /// static state machine instance.
    /// </summary>
    public static readonly tStateMachine Empty = new tStateMachine();


    /// <summary>
    /// finaliser for <see cref="tState"/>.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1821:RemoveEmptyFinalizers")]
    ~tStateMachine()
    {
        mStates = null;
        mPrevState = null;
        mCurrState = null;
    }



    /// <summary>
    /// adds a new state.
    /// </summary>
    /// <param name="state">state.</param>
    public void fAddState( tState state )
    {
        mStates.Add(state);
    }


    /// <summary>
    /// removes a specific state.
    /// </summary>
    /// <param name="state">state.</param>
    public void fRemoveState( tState state )
    {
        mStates.Remove(state);
    }


    /// <summary>
    /// returns the state that the machine was in before transitioning to the current state.
    /// Otherwise <see cref="tState.Empty"/> if no transition has previously occurred.
    /// </summary>
    /// <returns>state.</returns>
    public tState fGetPreviousState()
    {
        return mPrevState;
    }


    /// <summary>
    /// returns the current state that the machine is in.
    /// Otherwise <see cref="tState.Empty"/>.
    /// </summary>
    /// <returns>state.</returns>
    public tState fGetCurrentState()
    {
        return mCurrState;
    }


    /// <summary>
    /// sets the current state with the specified state.
    /// </summary>
    /// <param name="state">state.</param>
    public void fSetCurrentState(tState state)
    {
        fSetCurrentState(state, null);
    }


    /// <summary>
    /// sets the current state with the specified state along with additional arguments.
    /// </summary>
    /// <param name="state">state.</param>
    /// <param name="args">arguments that can be shared between multiple states.</param>
    public void fSetCurrentState(tState state, object args)
    {
        mPrevState = mCurrState;
        mCurrState = state;

        mPrevState.fOnLeave(mCurrState, args);
        mCurrState.fOnEnter(mPrevState, args);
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
    public bool fSendStateEvent(string e)
    {
        return mCurrState.fSendStateEvent(e);
    }



    private List<tState> mStates;
    private tState mPrevState;
    private tState mCurrState;
}
