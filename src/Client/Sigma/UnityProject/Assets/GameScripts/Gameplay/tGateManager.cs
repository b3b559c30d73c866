/*
 * Decides whether a gate blocks play after the player's last unlocked level, and unlocks it with
 * medals, keys, a key ring or a store purchase. Each public check takes the level table's last
 * unlocked level and the level after it, tests them with the private fGateLocked, then looks up
 * the gate in mGateTable by act and group and picks a method with fRequirementsMet. fGateUnlock
 * removes all keys and key rings, records the unlock on the player, replaces mGateOperation and
 * asks the request manager to validate. Purchase paths end in fGateUnlock through callbacks.
 */
using System;
using UnityEngine;
using Quamebex;

public class tGateManager : MonoBehaviour
{
	/// <summary>
	/// Instance value passed to both fConsumeAllItems calls in fGateUnlock.
	/// </summary>
	private const string cEmptyInstanceValue = "0 ";
	
	tGateOperation mGateOperation = null;
	tGateTable mGateTable = new tGateTable();

	/// <summary>
	/// Starts with a completed operation that has method None and no gate, so GateOperation is not
	/// null before the first unlock.
	/// </summary>
	public tGateManager( )
	{
		mGateOperation = new tGateOperation( eGateUnlockMethod.None, null );
		mGateOperation.fComplete();
	}

	public tGateOperation GateOperation
	{
		get { return mGateOperation; }
	}
	
	public tGateDef fGateDefTryGet( tLevelStats.tActId actId, tLevelStats.tGroupId groupId )
	{
		return mGateTable.fTryGet( actId, groupId );
	}

	//returns true if locked
	public bool fGateLocked()
	{
		tLevelStats lastUnlocked = tGame.Instance.LevelTable.fGetLastUnlocked();
		// The next level is found through the last unlocked level's NextLevelActId and
		// NextLevelId.
		tLevelStats nextStats = tGame.Instance.LevelTable.fGetLevelStats( lastUnlocked.NextLevelActId, lastUnlocked.NextLevelId );
		return fGateLocked( lastUnlocked, nextStats );
	}
	
	public bool fGateTryUnlock()
	{
		tLevelStats lastUnlocked = tGame.Instance.LevelTable.fGetLastUnlocked();
		tLevelStats nextStats = tGame.Instance.LevelTable.fGetLevelStats( lastUnlocked.NextLevelActId, lastUnlocked.NextLevelId );
		
		// If the gate is locked - unlock it using appropriate methods
		if( fGateLocked( lastUnlocked, nextStats ) == true )
		{
			// Uses the same act and group key as fGateLocked, so when the gate is locked this
			// lookup has already been shown to return a gate.
			tGateDef gateDef = mGateTable.fTryGet( lastUnlocked.ActId, lastUnlocked.GroupId );
			eGateUnlockMethod unlockMethod = fRequirementsMet( gateDef );
			
			if( unlockMethod != eGateUnlockMethod.None )
			{
				// Only reached when some requirement is met; otherwise a locked gate stays locked
				// and false is returned.
				fGateUnlock( unlockMethod );
				return true;
			}
		}
		
		return false;
	}
	
	public bool fGateCanMedalUnlock()
	{
		tLevelStats lastUnlocked = tGame.Instance.LevelTable.fGetLastUnlocked();
		tLevelStats nextStats = tGame.Instance.LevelTable.fGetLevelStats( lastUnlocked.NextLevelActId, lastUnlocked.NextLevelId );
		if( fGateLocked( lastUnlocked, nextStats ) == true )
		{
			tGateDef gateDef = mGateTable.fTryGet( lastUnlocked.ActId, lastUnlocked.GroupId );
			eGateUnlockMethod unlockMethod = fRequirementsMet( gateDef );
			
			// True only when medals are the first method fRequirementsMet finds; if medals fall
			// short but keys suffice, this still returns false.
			if( unlockMethod == eGateUnlockMethod.Medals )
			{
				return true;
				
			}
		}
		
		return false;
	}
	
	public bool fGateTryMedalUnlock()
	{
		if( fGateCanMedalUnlock() == true )
		{
			fGateUnlock( eGateUnlockMethod.Medals );
			return true;
		}
		
		return false;
	}
	
	// Called by menus
	public void fGateTryUnlockPurchase( string offerId )
	{
		iOffer offer = tInventoryData.fSTORE_GetOffer( offerId );
		
		// A cash cost goes through the confirmation menu, whose callback is fKeyRingTryPurchase. A
		// gem offer is bought at once if the gem count covers GemCost; otherwise the mini gem
		// purchase menu opens.
		if( !string.IsNullOrEmpty( offer.CashCost ) )
		{
			tGame.Instance.MenuFramework.fShowPurchaseConfirm( offer, fKeyRingTryPurchase );
		}
		else if( offer.GemCost <= tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount() )
		{
			tGame.Instance.Player.PlayerState.Inventory.fSTORE_PurchaseOfferWithGems( offer, ( args ) =>
			{
				// The gate unlocks only if the gem purchase succeeds.
				if( args.Succeeded )
				{
					// Unlock the gate.
					fGateUnlock( eGateUnlockMethod.KeyRing );
				}
			});
		}
		else
		{
			tGame.Instance.MenuFramework.fShowMiniGemPurchase( gameObject );
		}
	}
	
	/// <summary>
	/// Does nothing unless the response is a successful purchase response with an offer. The
	/// analytics tags record cash or gem cost, depending on whether the offer has a cash cost.
	/// </summary>
	private void fPurchaseKeyRing( tGameServer.tResponseArgs args )
	{
		// Response.
		var response = args as tGameServer.tPurchaseResponseArgs;
		
		// Say that the recipe was successfully purchased.
		if( response != null && response.Succeeded )
		{
			iOffer offer = response.Offer;
			
			// Do stuffs..
			if( offer != null )
			{
				fKeyRingTryPurchase( offer, ePurchaseStatus.Purchase );
				
				// Track the purchase.
				if( !String.IsNullOrEmpty( offer.CashCost ) )
				{
					tAnalytics.fFireEvent( tAnalytics.eEventType.BoostGained, new tAnalytics.tStep( offer.InventoryItemId ), new tAnalytics.tLevel( tGame.Instance.CurrentSceneStats ), tAnalytics.fCreateTags( "cost", offer.CashCost, "source", "buy", "currency", "cash", "count", offer.Count ) );
				}
				else
				{
					tAnalytics.fFireEvent( tAnalytics.eEventType.BoostGained, new tAnalytics.tStep( offer.InventoryItemId ), new tAnalytics.tLevel( tGame.Instance.CurrentSceneStats ), tAnalytics.fCreateTags( "cost", offer.GemCost, "source", "buy", "currency", "gem", "count", offer.Count ) );
				}
			}
		}
	}

	void fKeyRingTryPurchase( iOffer offer, ePurchaseStatus purchaseStatus )
	{
		// Only the Purchase status does anything; other statuses are ignored.
		switch( purchaseStatus )
		{
		case ePurchaseStatus.Purchase:
			{
				// The congrats menu shows the "Key Ring - Gems" offer, whichever offer was bought.
				// The unlock waits until the menu calls back.
				iOffer newOffer = tInventoryData.fSTORE_GetOffer( "Key Ring - Gems" );
				
				tGame.Instance.MenuFramework.fShowPurchaseCongratsMenu( newOffer, "Store_PurchaseCongrats_Desc", ( ) =>
				                                         {
					// Unlock
					fGateUnlock( eGateUnlockMethod.KeyRing );
				});
			}
			break;
		}
	}
	
	/// <summary>
	/// Reports locked only if every test passes in order: the current level has a nonzero score, it
	/// is not earlier than the player's level, the next level is in another group, and a gate is
	/// defined for the current act and group.
	/// </summary>
	bool fGateLocked( tLevelStats currLevelStats, tLevelStats nextLevelStats )
	{
		// Get the player's last level played
		tPlayer player = tGame.Instance.Player;

		// If the levels aren't identical -  see if the next group is locked
		int currLevelIndex = tLevelStatsExtension.fGetLevelIndex( currLevelStats.ActId, currLevelStats.LevelId );
		if( player.fLevelScore( currLevelIndex ) == 0 )
		{	
			return false;
		}
		
		// If the player has not reached this level yet, this gate is not active.
		int lastPlayedLevelIndex = tLevelStatsExtension.fGetLevelIndex( player.ActId, player.LevelId );
		// Example: current index 5 and player index 7 give false, because the player is past this
		// gate.
		if( currLevelIndex < lastPlayedLevelIndex )
		{
			return false;
		}
		
		// If the levels are in the same group, this gate is not active.
		bool fGroupsIdentical = ( currLevelStats.GroupId == nextLevelStats.GroupId );
		if( fGroupsIdentical )
		{
			return false;
		}
		
		// If there is no gate in front of this level, return false;
		tGateDef gateDef = mGateTable.fTryGet( currLevelStats.ActId, currLevelStats.GroupId );
		
		if( gateDef == null )
		{
			return false;
		}
		
		return true;
	}
	
	
	void fGateUnlock( eGateUnlockMethod unlockMethod )
	{
		// Use as many keys as possible / remove the keyring.
		var inventory = tGame.Instance.Player.PlayerState.Inventory;
		
		// Keys and key rings are removed for every unlock method, including medals and purchases.
		inventory.fConsumeAllItems( "key", cEmptyInstanceValue );
		inventory.fConsumeAllItems( "keyRing", cEmptyInstanceValue );
		
		// Unlock next act.
		tPlayer player = tGame.Instance.Player;
		// Read before Player.fGateUnlock, so the gate lookup uses the act and group in front of
		// the gate being opened.
		tLevelStats lastUnlocked = tGame.Instance.LevelTable.fGetLastUnlocked();
		tLevelStats.tActId actId = lastUnlocked.ActId;
		tLevelStats.tGroupId groupId = lastUnlocked.GroupId;
		tGame.Instance.Player.fGateUnlock( actId, groupId );
		tGateDef gateDef = mGateTable.fTryGet( actId, groupId );
		
		// Construct sources.
		mGateOperation = new tGateOperation( unlockMethod, gateDef );
		
		// Save playerstate.
		tGame.Instance.RequestManager.fValidate();
	}
	
	eGateUnlockMethod fRequirementsMet( tGateDef gateDef )
	{
		if( fRequirementsMetMedals( gateDef ) == true )
		{
			return eGateUnlockMethod.Medals;
		}
		
		// A KeyCount of zero or less never passes the key check.
		if( fRequirementsMetKeys( gateDef.KeyCount ) == true )
		{
			return eGateUnlockMethod.Keys;
		}
		
		if( fRequirementsMetKeyRing() == true )
		{
			return eGateUnlockMethod.KeyRing;
		}
		
		return eGateUnlockMethod.None;
	}
	
	bool fRequirementsMetKeyRing()
	{
		uint itmCount = tGame.Instance.Player.PlayerState.Inventory.fGetItemCount( "keyRing" );
		return itmCount != 0;
	}

	bool fRequirementsMetKeys( int keyCountRequired )
	{
		uint itmCount = tGame.Instance.Player.PlayerState.Inventory.fGetItemCount( "key" );
		// Example: KeyCount 3 with 2 keys gives false; with 3 or more it gives true.
		return keyCountRequired > 0 && itmCount >= keyCountRequired;
	}
	
	bool fRequirementsMetMedals( tLevelStats.tMedal medalTypeRequired, int medalCountRequired )
	{
		// A required medal type of cNone never counts as met.
		if( medalTypeRequired == tLevelStats.tMedal.cNone )
		{
			return false;
		}
		
		int medalCount = tGame.Instance.Player.ScoreTracker.fMedalCount( medalTypeRequired );
		return medalCount >= medalCountRequired;
	}
	
	bool fRequirementsMetMedals( tGateDef gateDef )
	{
		// Counts the player's medals of the gate's MedalType within the gate's ActId and needs at
		// least MedalCount.
		if( tGame.Instance.Player.PlayerState.LevelProgress.fMedalCountByActId( gateDef.ActId, gateDef.MedalType ) >= gateDef.MedalCount )
		{
			return true;
		}
		return false;
	}
}
