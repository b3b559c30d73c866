/*
 * Freezes the rigidbody's Z position when on. Turning it off clears every constraint, including
 * any rotation freezes.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class tConstrainToPlaneZ : tComponent {
	
	public bool mActive = false;

	protected override void Start () 
	{
		base.Start();
		
		fActiveConstraint(mActive);
	}
	
	public void fActiveConstraint(bool on)
	{
		if(on)
		{
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
		}else
		{
			rigidbody.constraints = RigidbodyConstraints.None;
		}
	}
}
