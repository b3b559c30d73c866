/*
 * Turns each "itemConsumed" message into a buff for the prince by sending a single-target event on
 * "buffTargetEvent", the name tBuffController listens on.
 */
using UnityEngine;
using Quamebex;
using nMessenger;



public class tTargetFactory 
{
	public const string cBuffTargetEvent = "buffTargetEvent";
	
	/// Public Methods
	
	public void fInitialize()
	{
		tMessenger<tInventoryItemDef, GameObject>.fAddListener( "itemConsumed", fOnItemConsumedEvent );
	}

	/// Private Methods

	private void fApplyItemToTargets( tInventoryItemDef itemDef, GameObject caster )
	{
		fOnTargetMagicMeter( itemDef.BuffType, caster );
	}

	private void fOnTargetMagicMeter( tBuff.tBuffType buffType, GameObject caster )
	{
		// With no prince, the consumed item's buff is dropped and no event is sent.
		if( tGame.Instance.Prince == null || tGame.Instance.Prince.gameObject == null )
		{
			return;
		}

		GameObject target = tGame.Instance.Prince.gameObject;

		tMessenger<tBuffController.tBuffTargetEvent>.fInvoke( cBuffTargetEvent, new tBuffController.tBuffTargetEvent( buffType, caster, target ) );
	}

	private void fOnItemConsumedEvent( tInventoryItemDef itemDef, GameObject caster )
	{
		fApplyItemToTargets( itemDef, caster );
	}
}
