using UnityEngine;


public class State : tComponent
{
    // name of this state
    public string stateName;

    // time in current state
    protected float mTimeInState = 0.0f;
    // fixed time in current state
    protected float mFixedTimeInState = 0.0f;

    // pause
    protected bool mPause = false;


    // return paused state
    public bool Paused { get { return mPause; } }
    

    protected virtual void Update()
    {
        // accumulate time
        mTimeInState += Time.deltaTime;
    }


    protected virtual void FixedUpdate()
    {
        // accumulate time
        mFixedTimeInState += Time.fixedDeltaTime;
    }


    public virtual void fOnEnter()
    {
        // reset states
        mTimeInState = 0.0f;
        mFixedTimeInState = 0.0f;
    }


    public virtual void fOnExit() {}

    public virtual void fOnPause() { mPause = true; }


    public virtual void fOnResume() { mPause = false; }
}
