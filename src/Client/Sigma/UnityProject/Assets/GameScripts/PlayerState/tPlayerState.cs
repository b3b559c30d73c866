/*
 * Builds the player's local state from the game server's player data: level progress, inventory,
 * stats and flags. fInitialize fills all four, falling back to the initial inventory and timers
 * when the server's lists are empty, then sets Complete and invokes OnComplete. fDestroy releases
 * the inventory and clears every part and the callback. The properties stay null until fInitialize
 * has run.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quamebex;

public class tPlayerState
{
	private const string cLevelScoreLoadId = "LevelScoreLoadId";
	private const string cInventoryLoadId = "InventoryLoadId";
	private const string cPlayerStatsLoadId = "PlayerStatsLoadId";
	private const string cFlagsLoadId = "FlagsLoadId";
	
	/// <summary>
	/// Starts as a no-op so fInitialize can call it without a check; after fDestroy sets it to
	/// null, a new handler must be assigned before fInitialize runs again.
	/// </summary>
	public Action OnComplete = () => { };	
	
	public tPlayerState() 
	{ 
		Complete = false;
	}
	
	public bool Complete
	{ 
		get; 
		private set; 
	}
	
	public tLevelProgressData LevelProgress
	{ 
		get; 
		private set; 
	}
	
	public tInventoryData Inventory
	{ 
		get; 
		private set; 
	}
	
	public tPlayerStatsData Stats
	{ 
		get; 
		private set; 
	}
	
	public tFlagData Flags 
	{
		get; 
		private set;
	}
	
	public bool LowOnMagic
	{
		// Both magic checks need Stats and Inventory set; for example, 40 magic with no refills is
		// low but not out, since out needs less than 1.
		get { return Stats.MagicAmount < 50f && Inventory.fSTORE_MagicRefillCount() == 0; }
	}
	
	public bool OutOfMagic
	{
		get { return Stats.MagicAmount < 1f && Inventory.fSTORE_MagicRefillCount() == 0; }
	}
	
	public void fInitialize()
	{
		int unlockedAct, unlockedGroup, unlockedLevel;
		tGame.Instance.GameServer.PlayerData.fLevelProgressUnlocked( out unlockedAct, out unlockedGroup, out unlockedLevel );
		
		int[] scoreData = tGame.Instance.GameServer.PlayerData.fLevelProgressScores().ToArray();
		int[] medalData = tGame.Instance.GameServer.PlayerData.fLevelProgressMedals().ToArray();
		
		LevelProgress = new tLevelProgressData( unlockedAct, unlockedGroup, unlockedLevel, scoreData, medalData );
		
		Dictionary<string, tItem> items = tGame.Instance.GameServer.PlayerData.fInventoryItems();
		
		// An empty server inventory is treated as a new player, who gets the initial items; timers
		// below follow the same rule.
		if( items.Count == 0 )
		{
			// This is the default items given to a player
			items = tGame.Instance.GameServer.PlayerData.fInitialInventory();
		}
		
		List<tItemTimer> timers = tGame.Instance.GameServer.PlayerData.fInventoryTimers();
		
		if( timers.Count == 0 )
		{
			timers = tGame.Instance.GameServer.PlayerData.fInitialTimers();
		}
		
		Inventory = new tInventoryData( 1, items, timers );
		
		Stats = new tPlayerStatsData( tGame.Instance.GameServer.PlayerData.fCurrentMagic() );
		
		Flags = new tFlagData( tGame.Instance.GameServer.PlayerData.fFlagData() );

		// Complete is set before the callback runs, so handlers already see the state as ready.
		Complete = true;
		OnComplete();
	}
	
	public void fDestroy()
	{
		if( Inventory != null )
		{
			// The inventory gets its own fDestroy call before the reference is dropped; the other
			// parts are only cleared.
			Inventory.fDestroy();
			Inventory = null;
		}
		
		OnComplete = null;
		LevelProgress = null;
		Stats = null;
		Flags = null;
		Complete = false;
	}
}
