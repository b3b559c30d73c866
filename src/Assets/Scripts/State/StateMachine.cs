using System.Collections.Generic;
using UnityEngine;


public class StateMachine : tComponent
{
    public List<State> stateList;
    public State defaultState;

    protected State mPreviousState;
    protected State mCurrentState;
    protected Dictionary<string, State> mStateTable;


    protected override void Awake()
    {
        base.Awake();

        // create state hashtable
        mStateTable = new Dictionary<string, State>();

        foreach (State state in stateList)
        {
            mStateTable.Add(state.stateName, state);
        }

        // set default state
        if (defaultState != null)
        {
            mCurrentState = defaultState;
        }
    }


	protected override void Start()
    {
        base.Start();

        // if starting state is set
        if (mCurrentState != null)
        {
            // enable
            mCurrentState.enabled = true;

            // set next state to starting state
            fSetNextState(mCurrentState.stateName);
            mPreviousState = mCurrentState;
        }
        else
        {
            fLogError("StateMachine::Start( ) - Current state must be set in Awake( )!");
        }
	}
	

    public virtual void fSetNextState(string nextStateName)
    {
        // find next state
        State nextState = fGetState(nextStateName);
        if (nextState == null)
        {
            fLogWarning("StateMachine::fSetNextState( ) - State (" + nextStateName + ") could not be found!");
            return;
        }

        // shut down current state
        if (mCurrentState != null)
        {
            // if this state is not paused 
            if (!mCurrentState.Paused)
            {
                // exit current state
                mCurrentState.fOnExit();
            }

            // disable
            mCurrentState.enabled = false;

            // set previous state
            mPreviousState = mCurrentState;
        }

        // enable next state 
        nextState.enabled = true;

        // if this state is not paused
        if (!nextState.Paused)
        {
            // enter next state
            nextState.fOnEnter();
        }
        else
        {
            nextState.fOnResume();
        }

        // set next state to current state
        mCurrentState = nextState;
    }
	

    public State fGetState(string stateName)
    {
        State state;

        if (mStateTable.TryGetValue(stateName, out state))
        {
            return state;
        }
        else
        {
            return null;
        }
    }
}
