/*
 * Component wrapper that builds a tInternalSpring from the inspector values and its own position
 * in Awake, then steps it once per physics step. It never moves its transform; callers read
 * pCurrent or pVelocity and apply them themselves, and change the ideal through pIdeal.
 */
using UnityEngine;

/// <summary>
/// A wrapper for the tInternalSpring
/// </summary>
public class tSpring : tComponent 
{
    #region Exposed

    public float mSpring;
    public float mDamper;
    public bool mSnapToIdeal;
	public float mSnapBuffer = 0.1f;

    #endregion // Exposed
	
    #region Member Variables
	
    private tInternalSpring mInternalSpring;
	
    #endregion // Member Variables
	
    #region Accessor Methods
	
    public Vector3 pIdeal
    {
        get
        {
            return mInternalSpring.pIdeal;
        }
        set
        {
            mInternalSpring.pIdeal = value;
        }
    }
    
    public Vector3 pCurrent
    {
        get
        {
            return mInternalSpring.pCurrent;
        }
        set
        {
            mInternalSpring.pCurrent = value;
        }
    }

    public Vector3 pVelocity
    {
        get
        {
            return mInternalSpring.pVelocity;
        }
    }
	
    #endregion // Accessor Methods
	
    #region Methods
	
    protected override void Awake( )
    {
        base.Awake();
		
        // The accessors all go through this instance, so they work only after Awake has run.
        mInternalSpring = new tInternalSpring( transform.position, transform.position, mSpring, mDamper, mSnapToIdeal, mSnapBuffer );
    }
	
	 private void FixedUpdate( )
	{
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so each step advances one
        // physics interval.
        mInternalSpring.fUpdate( );
	}
	
	public void fSetForce( float springForce, float damperForce )
	{
		mInternalSpring.fSetForce( springForce, damperForce );
	}
	
    public bool fIdealContainsCurrent( float radius )
    {
		return (mInternalSpring.fIdealContainsCurrent( radius ));
    }

    public bool fIdealContainsCurrent( )
    {
        // Uses the buffer stored in the spring, which Awake copied from mSnapBuffer.
        return fIdealContainsCurrent( mInternalSpring.pSnapBuffer );
    }
	
    #endregion // Methods
}
