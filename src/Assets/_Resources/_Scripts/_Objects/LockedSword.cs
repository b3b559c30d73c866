/*
 * Touch trigger that raises OnSwordPulled when a touch ray hits it while pulling is allowed and a
 * listener exists, turning its collider off first. Start finds the scene's tPlayerController and
 * logs an error if none is found.
 */
using UnityEngine;

/// <summary>
/// Just attach the event to an OnSwordPulled.
/// </summary>
public class LockedSword : tInputTrigger
{
	/// <summary>
	/// While false, touches are ignored and the collider stays enabled.
	/// </summary>
	public bool allowSwordPull;
	
	/// <summary>
	/// A public delegate field, so it stays null, and touches do nothing, until a handler is
	/// attached.
	/// </summary>
	public System.EventHandler<System.EventArgs> OnSwordPulled;
	
	
	private tPlayerController mPlayerController;
	
	protected override void Start( )
    {
        base.Start();

        if ( mPlayerController == null )
        {
            mPlayerController = GameObject.FindObjectOfType( typeof( tPlayerController ) ) as tPlayerController;

            tPlayerController playerController = GameObject.FindObjectOfType( typeof( tPlayerController ) ) as tPlayerController;
            if ( playerController != null )
            {
                mPlayerController = playerController;
            }
            else
            {
                Debug.LogError( "LockedSword.Start - Player Controller could not be found in scene!" );
            }
        }
    }
	
	public override void fOnTouchRayCollision( )
	{
		if( allowSwordPull && OnSwordPulled != null )
		{
			// Turned off before the handlers run, so they already see the collider disabled.
			collider.enabled = false;
			
			OnSwordPulled( this, new System.EventArgs( ) );
		}
	}
}
