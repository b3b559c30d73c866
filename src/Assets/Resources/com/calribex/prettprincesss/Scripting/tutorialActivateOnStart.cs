/*
 * Calls fActivate on the assigned component when Start runs, after the base tComponent start.
 */
using UnityEngine;

public class tActivateOnStart : tComponent 
{
	public tComponent componentToActivate = null;

	protected override void Start()
	{
		base.Start();

		if( this.componentToActivate == null )
		{
			this.fLogError("tActivateOnStart::Start( ) - (" + gameObject.name + ") comopnentToActivate cannot be null!" ); 
		}

		this.componentToActivate.fActivate();
	}
}
