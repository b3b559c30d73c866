/*
 * Touch trigger that raises OnInputDetected when a touch ray hits it while input is allowed and a
 * listener exists, turning its collider off first. Start finds the scene's tPlayerController and
 * logs an error if none is found.
 */
using UnityEngine;

/// <summary>
/// Just attach the event to an OnInputDetected.
/// </summary>
public class GenericTouchInputScript : tInputTrigger
{
	/// <summary>
	/// While false, touches are ignored and the collider stays enabled.
	/// </summary>
	public bool allowInput;
	
	/// <summary>
	/// A public delegate field, so it stays null, and touches do nothing, until a handler is
	/// attached.
	/// </summary>
	public System.EventHandler<System.EventArgs> OnInputDetected;
	
	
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
                Debug.LogError( "GenericTouchInputScript.Start - Player Controller could not be found in scene!" );
            }
        }
    }
	
	public override void fOnTouchRayCollision( )
	{
		if( allowInput && OnInputDetected != null )
		{
			// Turned off before the handlers run, so they already see the collider disabled.
			collider.enabled = false;
			
			OnInputDetected( this, new System.EventArgs( ) );
		}
	}
}
