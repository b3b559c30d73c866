/*
 * Holds a rope segment near its start position with a spring. Each physics step places the
 * rigidbody at the spring's current point and then advances the spring; fSetCurrent displaces the
 * point so the segment springs back to where it started.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class tElasticRopeSegment : tComponent 
{
    #region Exposed

    public float mInitialSpringForce;
    public float mInitialDamperForce;

    #endregion // Exposed

    #region Member Variables

    private tInternalSpring mInitialPositionSpring;
    private List<tInternalSpring> mConnectedSprings;

    #endregion // Member Variables

    #region Virtual Methods

    protected override void Start( )
    {
        base.Start();
        // Current and ideal both start at the placed position, so the segment rests until
        // fSetCurrent moves it.
        mInitialPositionSpring = new tInternalSpring( transform.position, transform.position, mInitialSpringForce, mInitialDamperForce );
    }

    private void FixedUpdate( )
    {
        // Placed before the update, so the rigidbody shows the position from the previous step.
        rigidbody.position = mInitialPositionSpring.pCurrent;
        mInitialPositionSpring.fUpdate( );
    }

    #endregion // Virtual Methods
	
	public void fSetCurrent( Vector3 position )
	{
        mInitialPositionSpring.pCurrent = position;
	}
}
