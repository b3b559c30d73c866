using System;

/// <summary>
/// A PID controller to move a point (Control) towards a value over time
/// </summary>
[Serializable]
public class tPidController
{
	[UnityEngine.SerializeField]
	float mP; // Proportional constant
	
	[UnityEngine.SerializeField]
	float mI; // Integral constant
	
	[UnityEngine.SerializeField]
	float mD; // Derivative constant
	
	// PID sums
	float mErrorSum; // Accumulates the errors
	float mErrorPrev; // Past values of the error
	
	// Output
	float mControl;
	
	[UnityEngine.SerializeField]
	float mMasterGain = 1.0f;
	
	/// <summary>
	/// Convenience call for non-PID parts of the controller
	/// </summary>
	public tPidController() : this( 0f, 0f, 0f ) { }
	
	/// <summary>
	/// Stores the constants for the controller; initializes the PID sums and output to zero
	/// </summary>
	/// <param name="proportional">
	/// <see cref="System.Single"/>
	/// </param>
	/// <param name="integral">
	/// <see cref="System.Single"/>
	/// </param>
	/// <param name="derivative">
	/// <see cref="System.Single"/>
	/// </param>
	public tPidController( float proportional, float integral, float derivative )
	{
		MasterGain = 1.0f;
		P = proportional;
		I = integral;
		D = derivative;
	}
	
	/// <summary>
	/// Get the master gain.
	/// </summary>
	public float MasterGain
	{
		get{ return mMasterGain; }
		set{ mMasterGain = value; }
	}
	
	/// <summary>
	/// Get the constant that controls the proportional feedback gain.
	/// </summary>
	public float P
	{
		get{ return mP; }
		set{ mP = value; }
	}
	
	/// <summary>
	/// Get the constant that controls the digital integral gain.
	/// </summary>
	public float I
	{
		get{ return mI; }
		set{ mI = value; }
	}
	
	/// <summary>
	/// Get the constant that controls the derivative feedback gain.
	/// </summary>
	public float D
	{
		get{ return mD; }
		set{ mD = value; }
	}
	
	/// <summary>
	/// Get the output of the controller (a PID-interpolated value between the last stored Output value and fStep's parameter "desired".
	/// </summary>
	public float Control
	{
		get{ return mControl; }
		private set{ mControl = value; }
	}
	
	/// <summary>
	/// Compute the PID output given the current value/state, and the desired state
	/// </summary>
	/// <param name="current">
	/// <see cref="System.Single"/>
	/// </param>
	/// <param name="desired">
	/// <see cref="System.Single"/>
	/// </param>
	/// <param name="dt">
	/// <see cref="System.Single"/>
	/// </param>
	/// <returns>
	/// <see cref="System.Single"/>
	/// </returns>
	public float fStep( float current, float desired, float dt )
	{
		// The error measurement
		float error = desired - current;
		
		// Copy the last error to retain the history
		float errorOld = mErrorPrev;
		
		// Accumulate the error sum
		mErrorSum = mErrorSum + error * dt;
		
		// Handle that divide by zero
		if( dt == 0f )
		{
			dt = 0.001f;
		}
		
		// Compute the PID sum
		float P = this.P * error;
		float I = this.I * mErrorSum;
		float D = this.D * ( error - errorOld ) / dt;
		
		// Update the control output
		// Here:
		//     current == the current output of the controller
		// 	   (P + I + D) == the PID curve point for this time step
		// Thus:
		// 	   Control = a PID value between current and the PID curve point, as a function of MasterGain.
		Control = current + MasterGain * ( P + I + D );
		
		// Store the current error
		mErrorPrev = error;
		
		// Return the current output
		return Control;
	}
	
	/// <summary>
	/// Resets the PID controller values and output (but does not reset the K factors)
	/// </summary>
	public void Reset()
	{
		mErrorSum = 0f;
		mErrorPrev = 0f;
		Control = 0f;
	}
}
