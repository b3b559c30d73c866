using System;
/// <summary>
/// tTransition class, specifies the connection\location where a state machine 
/// is to transition to when an input condition is meet.
/// This class is considered an observer class, as it is a part of <see cref="tState" />
/// object which waits to transition to another state.
/// </summary>
public class tTransition2
{
    /// <summary>
    /// Initialises a new instance of <see cref="tTransition" />.
    /// Moved from <see cref="tTransition.tState.tStateMachine.cs"/> So we could create a tutorial example in this class.
    /// Designed to have an empty constructor
    /// </summary>
    public tTransition2() : this(tState2.Empty, String.Empty)
    { }

    /// <summary>
    /// initialises a new instance of <see cref="tTransition" />.
    /// </summary>
    /// <param name="nextState">next state.</param>
    /// <param name="condition">condition.</param>
    public tTransition2( tState2 nextState, string condition )
    {
        mNextState = nextState;
        mCondition = condition;
    }


    /// <summary>
    /// tries to transition the parent state machine.
    /// </summary>
    /// <param name="parentMachine">parent state machine.</param>
    /// <param name="condition">condition.</param>
    /// <param name="args">arguments that belong to the state <i>machine</i>.</param>
    /// <returns>true if the transition was satisfied.</returns>
    public bool fTryTransitioning(tStateMachine2 parentMachine, string condition, EventArgs args)
    {
        if (mCondition == condition)
        {
            parentMachine.fSetCurrentState(mNextState, args);
            return true;
        }

        return false;
    }



    private tState2 mNextState;
    private string mCondition;
}
