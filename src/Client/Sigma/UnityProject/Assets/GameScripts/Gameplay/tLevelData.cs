/*
 * Tracks one level's progress: stars, the gear, gems and coins picked up, gems spent, elapsed time
 * and a magic meter. fInitialize reads the level name from persistent data. It then estimates the
 * gems available by scanning the scene for gems, spawners, breakables and enemies. Between
 * fOnEnable and fOnDisable it listens to messenger events for pickups, purchases and star failure
 * and updates its counters, while fUpdate advances the timer and magic meter each frame.
 * fInitialize, fUpdate, fOnEnable and fOnDisable all call into the magic meter, so they need an
 * instance built with a non-null meter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quamebex;
using nMessenger;

public class tLevelData
{
	/// <summary>
	/// Messenger event name that passes on the tPickUp whenever a magic drop is picked up.
	/// </summary>
	public const string cMagicDropCollected = "MagicCollected";
	
	private const string cGemCountFormat = "{0}";
	
	public enum tEvents
	{
		cMagicMeterUpdateEvent,
		cUseMagicEvent,
	}
	
	/// <summary>
	/// Star flags stay false until fStarCollected sets them; a "star_fail" message clears all three
	/// at once.
	/// </summary>
	bool mStar1Collected;
	bool mStar2Collected;
	bool mStar3Collected;
	bool mGearCollected;
	int mGemsCollected;
	int mZCoinsCollected;
	int mTotalGemsInLevel;
	int mGemsSpent;
	
	/// <summary>
	/// Created in the constructor, advanced by fUpdate with the frame delta, and started and
	/// stopped by fStartLevelTimer and fStopLevelTimer.
	/// </summary>
	tTimer mLevelTimer;
	
	string mLevelName;
	
	tMagicMeter mMagicMeter;
	
	List<GameObject> spawnerEnemyList;
	
	/// <summary>
	/// Passes a null magic meter, so an instance built this way cannot be initialized, updated,
	/// enabled or disabled.
	/// </summary>
	public tLevelData( ) : this( null ) // To make tLevelComplete's awake work.  Dumb but easier.
	{
	}
	
	public tLevelData( tMagicMeter magicMeter ) 
	{
		mGearCollected = false;
		mGemsCollected = 0;
		mZCoinsCollected = 0;
		mTotalGemsInLevel = 0;
		mGemsSpent = 0;
		mLevelTimer = new tTimer( );
		mMagicMeter = magicMeter;
	}
	
	/// <summary>
	/// Call once the level's objects are in the scene; calling it again recomputes the total from
	/// scratch, because the gem count is assigned here before anything is added.
	/// </summary>
	public void fInitialize( ) 
	{
		mLevelName = PersistentData.GetString( PersistentData.LevelTitleName );
		
		// For testing
		if( string.IsNullOrEmpty( mLevelName ) )
		{
			mLevelName = "Testing";
			
		}
		
		if( string.IsNullOrEmpty( mLevelName ) )
		{
			tLogger.fLogWarning( "tLevelData::Awake( ) - level name was not found in persistent data!" );
		}
		// We need to count gems for level complete (display them) so find them here
		tGem[] gems = UnityEngine.Object.FindObjectsOfType( typeof( tGem ) ) as tGem[];
		
		if( gems != null )
		{
			mTotalGemsInLevel = gems.Length;
		}
		else
		{
			mTotalGemsInLevel = 0;
		}
		
		tSpawnerLogic[] spawners = UnityEngine.Object.FindObjectsOfType( typeof( tSpawnerLogic ) ) as tSpawnerLogic[];
		
		if( spawners != null )
		{
			for( int i = 0; i < spawners.Length; ++i )
			{
				// Each spawner adds 5 gems per enemy it will spawn; for example, 3 loose gems plus
				// a spawner of 4 enemies gives 3 + 20 = 23.
				mTotalGemsInLevel += ( 5 * spawners[ i ].fGetNumberOfEnemiesToSpawn() );
			}
		}
		
		tBreakable[] breakables = UnityEngine.Object.FindObjectsOfType( typeof( tBreakable ) ) as tBreakable[];
		
		if( breakables != null )
		{
			for( int i = 0; i < breakables.Length; ++i )
			{
				// Only breakables whose drop prefab carries a tGem add one gem each; other drops
				// and empty drops add nothing.
				GameObject item = breakables[ i ].fGetItemDrop();

				if( item != null )
				{
					if( item.GetComponent<tGem>() ) 
					{
						mTotalGemsInLevel += 1;
					}
				}
			}
		}
		
		// Each placed brute, knight, grunt and spider counts as 5 gems, the same rate as a spawned
		// enemy; adding 2 grunts to the 23 above gives 33.
		tSlimeBruteLogic[] brutes = UnityEngine.Object.FindObjectsOfType( typeof( tSlimeBruteLogic ) ) as tSlimeBruteLogic[];
		
		if( brutes != null )
		{
			mTotalGemsInLevel += ( 5 * brutes.Length );
		}
		
		tSlimeKnightLogic[] knights = UnityEngine.Object.FindObjectsOfType( typeof( tSlimeKnightLogic ) ) as tSlimeKnightLogic[];
		
		if( knights != null )
		{
			mTotalGemsInLevel += ( 5 * knights.Length );
		}
		
		tSlimeGruntLogic[] grunts = UnityEngine.Object.FindObjectsOfType( typeof( tSlimeGruntLogic ) ) as tSlimeGruntLogic[];
		
		if( grunts != null )
		{
			mTotalGemsInLevel += ( 5 * grunts.Length );
		}
		
		tSlimeSpiderLogic[] spider = UnityEngine.Object.FindObjectsOfType( typeof( tSlimeSpiderLogic ) ) as tSlimeSpiderLogic[];
		
		if( spider != null )
		{
			mTotalGemsInLevel += ( 5 * spider.Length );
		}
		
		mMagicMeter.fInitialize( );
	}
	
	public void fUpdate( float dt )
	{
		mLevelTimer.fUpdate( dt );
		mMagicMeter.fUpdate( dt );
	}
	
	public void fStartLevelTimer( )
	{
		mLevelTimer.fStart( );
	}
	
	public void fStopLevelTimer( )
	{
		mLevelTimer.fStop( );
	}
	
	public void fOnEnable( )
	{
		// Each listener added here must be removed in fOnDisable with the same handler, or pickups
		// keep reaching this object after it is disabled.
		tMessenger<tPickUp>.fAddListener( "player_pickup", fOnItemPickup );
		tMessenger<tPowerUp.PowerUp, int>.fAddListener( "player_purchase", fOnPowerUpPurchase );
		tMessenger.fAddListener( "star_fail", fOnStarCollectionFail );
		
		mMagicMeter.fOnEnable( );
	}
	
	public void fOnDisable( )
	{
		tMessenger<tPickUp>.fRemoveListener( "player_pickup", fOnItemPickup );
		tMessenger<tPowerUp.PowerUp, int>.fRemoveListener( "player_purchase", fOnPowerUpPurchase );
		tMessenger.fRemoveListener( "star_fail", fOnStarCollectionFail );
		
		mMagicMeter.fOnDisable( );
	}
	
	public int fGetLevelZCoinCount( )
	{
		return mZCoinsCollected;
	}
	
	public int fGetLevelGemCount( )
	{
		return mGemsCollected;
	}
	
	/// <summary>
	/// Lets a single pickup add several gems at once, as the GemBag branch does with its award
	/// value.
	/// </summary>
	public void fAddToLevelGemCount( int toAdd )
	{
		mGemsCollected += toAdd;
	}
		
	public int fGetLevelGemSpent( )
	{
		return mGemsSpent;
	}
	
	public int fGetLevelTotalGemCount( )
	{
		return mTotalGemsInLevel;
	}
	
	public string fGetFormattedGemCount( )
	{
		return string.Format( cGemCountFormat, mGemsCollected );
	}
	
	public bool fGetStar1Collected( )
	{
		return mStar1Collected;
	}
	
	public bool fGetStar2Collected( )
	{
		return mStar2Collected;
	}
	
	public bool fGetStar3Collected( )
	{
		return mStar3Collected;
	}
	
	public string fGetFormattedLevelTime( )
	{
		return mLevelTimer.fGetFormattedTime( );
	}
	
	public string fGetLevelName( )
	{
		return mLevelName;
	}
	
	public float fGetLevelTime( )
	{
		return mLevelTimer.fGetTime( );
	}
	
	public bool fGetLevelGearCollected( )
	{
		return mGearCollected;
	}
	
	public tMagicMeter fGetMagicMeter( )
	{
		return mMagicMeter;
	}
	
	public void fStarCollected( tStar.Star starNumber )
	{
		switch( starNumber )
		{
		case tStar.Star.Star1:
			mStar1Collected = true;
			break;
		case tStar.Star.Star2:
			mStar2Collected = true;
			break;
		case tStar.Star.Star3:
			mStar3Collected = true;
			break;
		}
	}
	
	/// <summary>
	/// Returns 0 to 3, counting each flag set by fStarCollected since the last star failure.
	/// </summary>
	public int fStarCollectedCount ()
	{
		int stars = 0;
		if( mStar1Collected )
		{
			++stars;
		}
		if( mStar2Collected )
		{
			++stars;
		}
		if( mStar3Collected )
		{
			++stars;
		}
		return stars;
	}
	
	void fOnItemPickup( tPickUp item )
	{
		
		// Dispatches on the pickup's item name string; any name not matched here is ignored.
		if( item.mItemName == "gem" )
		{
			++mGemsCollected;
			// In scene "1_0" the gem still counts and goes to the inventory, but no
			// "gem_collected" message is sent.
			if( tGame.Instance.SceneName != "1_0" )
			{
				tMessenger<Vector3, int>.fInvoke( "gem_collected", item.transform.position, mGemsCollected );
			}
			tGame.Instance.Player.PlayerState.Inventory.fAddOneGem();
		}
		else if( item.mItemName == "magic_drop" )
		{
			tMessenger<tPickUp>.fInvoke( cMagicDropCollected, item );
		}
		else if( item.mItemName == "gear" )
		{
			mGearCollected = true;
		}
		else if( item.mItemName == "zcoin" )
		{
			++mZCoinsCollected;
			tMessenger.fInvoke( "zcoin_collected" );
		}
		else if ( item.mItemName == "GemBag" && item.AwardPrefab != null )
		{
			// The award value comes from tGameData, so tGameData.Instance must exist. It is shown
			// as a world award, added to the scene's level gem count and granted to the inventory
			// as an unsigned amount.
			int award = tGameData.Instance.mGemBagData.gemValue;
			tWorldAward worldGemAward = UnityEngine.Object.Instantiate( item.AwardPrefab, item.transform.position, Quaternion.identity ) as tWorldAward;
			worldGemAward.fSetReward( "gem", award );
			tGame.Instance.Scene.LevelData.fAddToLevelGemCount( award );
			tGame.Instance.Player.PlayerState.Inventory.fAwardItem( "gem", ( uint )award, "chest_reward", 0 );
		}
	}
	
	/// <summary>
	/// Adds the cost whatever power-up was bought, so gems spent is a running total for the level.
	/// </summary>
	void fOnPowerUpPurchase( tPowerUp.PowerUp powerUp, int cost )
	{
		mGemsSpent += cost;
	}
	
	void fOnStarCollectionFail()
	{
		mStar1Collected = false;
		mStar2Collected = false;
		mStar3Collected = false;
	}
}
