/*
 * Mirrors the prince's magic stat into mCurrentMagic on each fUpdate and broadcasts the meter to
 * level listeners. When the value reaches zero, it either consumes a magic refill from the
 * inventory or sends cMagicDepleted. fInitialize must run before fUpdate or fGetMeterRatio,
 * because it fetches the stats component they read. fOnEnable and fOnDisable add and remove the
 * same three message listeners and are meant to be called in pairs. Prince damage lowers the stat
 * by a fixed step, and collected magic pickups are reported as a consumed item.
 */
using System;

using UnityEngine;
using nMessenger;

[Serializable]
public class tMagicMeter {
	private int mDecrementAmount;
	private int mDecrementTimeInterval;

	private float mCurrentMagic;

	public bool PauseRefillUsageChecking { get; set; }

	public void fInitialize() {
		mPrinceStatsHandle = tGame.Instance.Prince.GetComponent<tStatsInstance>();
		
		// A zero or negative interval falls back to 2.
		if (mDecrementTimeInterval <= 0) {
			mDecrementTimeInterval = 2;
		}
	}

	public void fOnEnable() {
		tMessenger<tInputTrigger, bool>.fAddListener("input_trigger_hit", fOnInputTriggerHit);
		tMessenger<tPickUp>.fAddListener("MagicCollected", fOnMagicDropCollected);
		tMessenger.fAddListener (cPrinceDamaged, fOnPrinceDamaged);
	}

	public void fOnDisable() {
		tMessenger<tInputTrigger, bool>.fRemoveListener("input_trigger_hit", fOnInputTriggerHit);
		tMessenger<tPickUp>.fRemoveListener("MagicCollected", fOnMagicDropCollected);
		tMessenger.fRemoveListener (cPrinceDamaged, fOnPrinceDamaged);
	}

	public void fUpdate(float dt) {

		if (mPrinceStatsHandle != null) {
			mCurrentMagic = mPrinceStatsHandle.fGetStatValue (tScalingStat.tStatType.cStat_MagicMeter);
			
			// Listeners receive this meter after the fresh read, so fGetMeterRatio reflects the
			// current stat when they query it.
			tMessageSystem<tLevelData.tEvents, tMagicMeter>.fInvoke (tLevelData.tEvents.cMagicMeterUpdateEvent, this);

			// Refill handling is skipped while paused or while the prince is not Pickable.
			if (!PauseRefillUsageChecking && mCurrentMagic <= 0f && tGame.Instance.Prince.Pickable) {
				// Clamps a negative reading so later fGetMeterRatio calls return 0 rather than a
				// negative ratio.
				mCurrentMagic = 0f;

				// The refill count is unsigned, so this only checks that at least one refill is
				// held.
				if (tGame.Instance.Player.PlayerState.Inventory.fSTORE_MagicRefillCount() > 0u) {
					fConsumeMagicRefill();
				} else {
					tMessenger.fInvoke (cMagicDepleted);
				}
			}
		}
	}

	public const float cDecrementAmount = -4.0f;

	public const tScalingStat.tStatType cMagicStatId = tScalingStat.tStatType.cStat_MagicMeter;

	private tStatsInstance mPrinceStatsHandle = null;
	
	private void fDecrementMeter(float decrementAmount) {
		// Adds cDecrementAmount, which is -4, to the magic stat as a value change.
		mPrinceStatsHandle.fUpdateStatValue (tScalingStat.tStatType.cStat_MagicMeter, tBuff.tChangeType.cChangeType_Value, cDecrementAmount);
	}

	public void fConsumeMagicRefill()
	{
		tGame.Instance.Player.PlayerState.Inventory.fConsumeItem("refillMagicFull");
		tMessenger.fInvoke (cMagicRefilled);
	}

	/// <summary>
	/// Get the ratio of the current magic meter value to the
	/// max magic meter value.
	/// </summary>
	/// <returns>The meter ratio.</returns>
	public float fGetMeterRatio() {
		// Divides the cached reading by the stat's maximum; for example, 30 of 120 gives 0.25.
		return (mCurrentMagic / mPrinceStatsHandle.fGetStatMax (tScalingStat.tStatType.cStat_MagicMeter));
	}
	
	private void fOnInputTriggerHit(tInputTrigger trigger, bool isPlayer) {
	}

	public const string cPrinceDamaged = "prince_damaged";
	public const string cMagicDepleted = "magic_depleted";
	public const string cMagicRefilled = "magic_refilled";


	private void fOnPrinceDamaged() {
		fDecrementMeter (cDecrementAmount);
	}

	private void fOnMagicDropCollected(tPickUp item) {
		nMessenger.tMessenger<tInventoryItemDef, GameObject>.fInvoke("itemConsumed", tInventoryData.fGetItemDef("magicPickup"), null);
	}
}
