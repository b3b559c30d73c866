/*
 * Forwards trigger contacts from this collider to the scene object tagged "Player". Each entering
 * collider is sent to that object as a "PlayerCollider" message. Contacts with tLevelCollider
 * objects are also reported as enter and exit calls on its tPlayerController. Awake finds and
 * caches the player and its components, and the trigger handlers use them.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class PlayerCollider : MonoBehaviour
{
	GameObject player;
	tPlayerController mPlayerController;
	tPrinceLogic mPrinceLogic;

	public tPlayerController PlayerController { get { return mPlayerController; } }
	public tPrinceLogic PrinceLogic { get { return mPrinceLogic; } }

	protected virtual void Awake()
	{
		// Find the user's player object.
		player = GameObject.FindGameObjectWithTag( "Player" );

		if ( player == null )
		{
        	Debug.LogError( "PlayerCollider::Awake( ) - Player not found in scene!" );
		}	
		
		mPlayerController = player.GetComponent< tPlayerController >( );
		if ( mPlayerController == null )
		{
			Debug.LogError("PlayerCollider::Awake( ) - Player controller should be on same as object as player!");
		}
		
		mPrinceLogic = player.GetComponent< tPrinceLogic >( );
		if ( mPrinceLogic == null )
		{
			Debug.LogError("PlayerCollider::Awake( ) - Prince logic should be on same as object as player!");
		}
	}
	
	private void OnTriggerEnter(Collider other) 
	{
		// DontRequireReceiver drops the message silently when nothing on the player handles it.
		player.SendMessage("PlayerCollider", other, SendMessageOptions.DontRequireReceiver);
		
		tLevelCollider collider = other.gameObject.GetComponent<tLevelCollider>();
		if (collider != null)
		{
			mPlayerController.fLevelCollisionEnter(collider);
		}
	}
	
	private void OnTriggerExit(Collider other) 
	{
		// Exit sends no message, only the level-collider exit call.
		tLevelCollider collider = other.gameObject.GetComponent<tLevelCollider>();
		if (collider != null)
		{
			mPlayerController.fLevelCollisionExit(collider);
		}
	}
}
