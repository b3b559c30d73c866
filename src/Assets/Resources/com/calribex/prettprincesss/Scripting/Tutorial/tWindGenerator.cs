/*
 * Pushes the prince with a constant 2D force on each physics step while he stays in this trigger,
 * unless a queen or king ability is active.
 */
using UnityEngine;

public class tWindGenerator : MonoBehaviour {
	
	[SerializeField]
	private Vector2 mAirDirection;
	
	private tRoyalAbilityController mRoyalAbilityController;
	
	public void OnTriggerEnter(Collider mPotentialPlayer)
	{
		if(mRoyalAbilityController == null)
		{
			// The controller is looked up once, on first entry, and reused by OnTriggerStay.
			mRoyalAbilityController = FindObjectOfType(typeof(tRoyalAbilityController)) as tRoyalAbilityController;
		}
	}
	
	public void OnTriggerStay(Collider collider)
	{
		if(mRoyalAbilityController.fGetQueenAbilityActive() || mRoyalAbilityController.fGetKingAbilityActive())
		{
			return;	
		}
		
		//Make sure that prince is not "stuck"
		if(collider.gameObject == tGame.Instance.Prince.AttackRoot)
		{
			// An attack root inside the wind ends the attack instead of being pushed.
			tGame.Instance.Prince.fAttackStop();
		}else if(collider.gameObject == tGame.Instance.Prince.gameObject)
		{
			Vector3 lAirDirection = new Vector3(mAirDirection.x, mAirDirection.y, 0.0f);
			collider.rigidbody.AddForce(lAirDirection);
		}
	}
}
