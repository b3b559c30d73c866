/*
 * Damped spring, not a component, that moves a point toward an ideal point. Each fUpdate uses unit
 * mass: force is spring times displacement minus damper times velocity, velocity is advanced first
 * and position then uses the new velocity. With snapping on, a moving point that comes within the
 * snap buffer is set exactly on the ideal and stopped. Callers set ideal or current, step it with
 * a time delta, and read back position and velocity.
 */
using UnityEngine;

/// <summary>
/// A spring used by other controllers
/// </summary>
public class tInternalSpring
{
    #region Member Variables

    private float mSpring;
    private float mDamper;
    private bool mSnapToIdeal;
    private float mSnapBuffer;
    private Vector3 mIdeal;
    private Vector3 mCurrent;
    private Vector3 mVelocity;

    #endregion // Member Variables

    #region Constructor

    /// <summary>
    /// Zero spring and damper mean the point never moves until fSetForce is called.
    /// </summary>
    public tInternalSpring( ) 
        : this( Vector3.zero, Vector3.zero, 0.0f, 0.0f )
    {
    }

    public tInternalSpring( float spring, float damper ) 
        : this( Vector3.zero, Vector3.zero, spring, damper )
    {
    }

    public tInternalSpring( Vector3 current, Vector3 ideal, float spring, float damper )
        : this(current, ideal, spring, damper, false)
    {
    }

    /// <summary>
    /// Snap buffer defaults to 0.1 when not given.
    /// </summary>
    public tInternalSpring( Vector3 current, Vector3 ideal, float spring, float damper, bool snapToIdeal )
        : this( current, ideal, spring, damper, snapToIdeal, 0.1f )
    {
    }

    public tInternalSpring( Vector3 current, Vector3 ideal, float spring, float damper, bool snapToIdeal, float snapBuffer )
    {
        mCurrent = current;
        mIdeal = ideal;
        mSpring = spring;
        mDamper = damper;
        mVelocity = Vector3.zero;

        mSnapToIdeal = snapToIdeal;
        mSnapBuffer = snapBuffer;
    }

    #endregion // Constructor

    #region Accessor Methods

    public Vector3 pIdeal
    {
        get
        {
            return mIdeal;
        }
        set
        {
            mIdeal = value;
        }
    }

    public Vector3 pCurrent
    {
        get
        {
            return mCurrent;
        }
        set
        {
            mCurrent = value;
        }
    }

    public Vector3 pVelocity
    {
        get
        {
            return mVelocity;
        }
    }

    public float pSpringForce
    {
        get
        {
            return mSpring;
        }
    }

    public float pDamperForce
    {
        get
        {
            return mDamper;
        }
    }

    public bool pSnapToIdeal
    {
        get
        {
            return mSnapToIdeal;
        }
        set
        {
            mSnapToIdeal = value;
        }
    }

    public float pSnapBuffer
    {
        get
        {
            return mSnapBuffer;
        }
        set
        {
            mSnapBuffer = value;
        }
    }

    #endregion // Accessor Methods

    #region Methods

    public Vector3 fUpdate( )
    {
        return fUpdate( Time.deltaTime );
    }
	
	public Vector3 fUpdate( float t )
	{
		// Example: ideal 10, current 0, velocity 0, spring 1, damper 2, t 0.1 gives force 10,
		// velocity 1 and current 0.1.
		Vector3 displacement = mIdeal - mCurrent;

        Vector3 force = mSpring * displacement - mDamper * mVelocity;
	
		mVelocity += force * t;
		
		mCurrent += mVelocity * t;
		
        // Needs nonzero velocity, so a point already at rest is not snapped; snapping also zeroes
        // velocity so it stays put.
        if ( mSnapToIdeal && mVelocity != Vector3.zero && fIdealContainsCurrent( mSnapBuffer ) )
        {
            mCurrent = mIdeal;
            mVelocity = Vector3.zero;
        }

		return mCurrent;
	}

    /// <summary>
    /// The next fUpdate continues from this velocity, so it acts as an impulse.
    /// </summary>
    public void fSetVelocity( Vector3 velocity )
    {
        mVelocity = velocity;
    }

    public void fSetForce( float springForce, float damperForce )
    {
        mSpring = springForce;
        mDamper = damperForce;
    }

    // Critically Damped Springs (refer to http://www.unifycommunity.com/wiki/index.php?title=Critically_Damped_Springs )
    // to calculate damperForce from spring force: c = 2 * sqrt(m * ForceSpring) where m=1
    public void fSetCriticallyDampedForce( float springForce )
    {
        mSpring = springForce;
        // Example: spring force 4 gives damper 4.
        mDamper = 2.0f * Mathf.Sqrt( springForce );
    }

    public bool fIdealContainsCurrent( float radius )
    {
        // The radius is inclusive; a distance equal to it counts as contained.
        if ( ( mIdeal - mCurrent ).magnitude <= radius )
		{
            return true;
		}
        return false;
    }

    public bool fIdealContainsCurrent( )
    {
        return fIdealContainsCurrent( mSnapBuffer );
    }

    #endregion // Methods
}
