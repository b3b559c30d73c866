/// <summary>
/// tTransition class, specifies the connection\location where a state machine 
/// is to transition to when an input condition is meet.
/// This class is considered an observer class, as it is a part of <see cref="tState" />
/// object which waits to transition to another state.
/// </summary>
public class tTransition
{
    /// <summary>
    /// initialises a new instance of <see cref="tTransition" />.
    /// </summary>
    /// <param name="nextState">next state.</param>
    /// <param name="condition">condition.</param>
    public tTransition( tState nextState, string condition )
    {
        mNextState = nextState;
        mCondition = condition;
    }


    /// <summary>
    /// tries to transition the parent state machine.
    /// </summary>
    /// <param name="machine">parent state machine.</param>
    /// <param name="condition">condition.</param>
    /// <returns>true if the transition was satisfied.</returns>
    public bool fTryTransitioning( tStateMachine machine, string condition )
    {
        return fTryTransitioning(machine, condition, null);
    }


    /// <summary>
    /// tries to transition the parent state machine.
    /// </summary>
    /// <param name="machine">parent state machine.</param>
    /// <param name="condition">condition.</param>
    /// <param name="args">arguments that belong to the state <i>machine</i>.</param>
    /// <returns>true if the transition was satisfied.</returns>
    public bool fTryTransitioning( tStateMachine machine, string condition, object args )
    {
        if( mCondition == condition )
        {
            machine.fSetCurrentState(mNextState, args);
            return true;
        }

        return false;
    }



    private tState mNextState;
    private string mCondition;
}
