/*
 * Keeps a table of buff definitions loaded from XML and the list of buffs currently running. Buffs
 * arrive as target events on "buffTargetEvent"; each target with a tStatsInstance gets a new
 * tBuffInstance that is activated at once, ticked by every fUpdate call, and deactivated and
 * dropped when its tick reports it finished. fInitialize must run before fUpdate or fApplyBuff.
 */
using UnityEngine;
using Quamebex;
using System.Collections.Generic;
using nMessenger;


public class tBuffController 
{
	public const string cResourcePath = "Tables/BuffTable";
	
	//--Members--
	
	private tBuff[]					mBuffDefs;
	private List<tBuffInstance>		mActiveBuffs;
	private List<tBuffInstance>		mTempBuffList;
	
	/// Public Methods
	
	public void fInitialize()
	{
		mActiveBuffs = new List<tBuffInstance>();
		mTempBuffList = new List<tBuffInstance>();
		
		fLoadBuffDefs();
		
		tMessenger<tBuffTargetEvent>.fAddListener( "buffTargetEvent", fOnBuffTargetEvent );
	}
	
	public void fUpdate()
	{
		// Iterating over a copy lets finished buffs be removed from mActiveBuffs mid-loop;
		// clearing it afterwards keeps the copy from growing across frames.
		mTempBuffList.AddRange( mActiveBuffs );
		
		for( int iIndex = 0; iIndex < mTempBuffList.Count; iIndex++ )
		{
			if( mTempBuffList[ iIndex ].fTick( Time.deltaTime ) )
			{
				mTempBuffList[ iIndex ].fDeactivate();
				
				mActiveBuffs.Remove( mTempBuffList[ iIndex ] );
			}
		}
		
		mTempBuffList.Clear();
	}
	
	public void fApplyBuff( tBuff.tBuffType buffType, GameObject caster, GameObject target )
	{
		tStatsInstance stats;

		// Targets without a tStatsInstance are skipped silently.
		if( !fDoesContainStats( target, out stats ) )
		{
			return;
		}

		// The definition is found by the enum's integer value, which only matches when the sorted
		// table holds one entry per buff type starting at zero.
		tBuffInstance instance = new tBuffInstance( mBuffDefs[ (int)buffType ], caster, target, stats );
		instance.fActivate();

		mActiveBuffs.Add( instance );
	}

	/// Private Methods

	private void fLoadBuffDefs()
	{
		List<tBuff> buffs = tXmlSerializer.fXmlDeserializeType<List<tBuff>>( cResourcePath );
		
		if( buffs != null )
		{
			// Sorting by type makes each definition's array position follow the enum order.
			buffs.Sort( ( tBuff x, tBuff y ) => { return x.BuffType.CompareTo( y.BuffType ); } );
			
			mBuffDefs = buffs.ToArray();
		}
		else
		{
			tLogger.fLogError( "tStatsContainer::fInitialize( ) - Could not deserialize buffs table!" );
		}
	}

	private bool fDoesContainStats( GameObject go, out tStatsInstance statsInstance )
	{
		statsInstance = go.GetComponent<tStatsInstance>();

		if( statsInstance != null )
		{
			return true;
		}

		return false;
	}

	private void fOnBuffTargetEvent( tBuffTargetEvent targetEvent )
	{
		// Each entry in the list gets its own instance, so a repeated target receives the buff
		// twice.
		List<GameObject> targets = targetEvent.fGetTargets();

		if( targets != null )
		{
			for( int iIndex = 0; iIndex < targets.Count; iIndex++ )
			{
				fApplyBuff( targetEvent.fGetBuffType(), targetEvent.fGetCaster(), targets[ iIndex ] );
			}
		}
	}
	
	/// BuffTargetEvent
	
    public class tBuffTargetEvent
    {
		private tBuff.tBuffType		mBuffType;
		private GameObject			mCaster;
		private List<GameObject>	mTargets;

		/// Constructors
		public tBuffTargetEvent( tBuff.tBuffType buffType, GameObject caster )
		{
			mBuffType = buffType;
			mCaster = caster;
			mTargets = new List<GameObject>();
		}
		
		public tBuffTargetEvent( tBuff.tBuffType buffType, GameObject caster, GameObject singleTarget ) : this( buffType, caster )
		{
			mTargets.Add( singleTarget );
		}

		/// Public Methods
		
        public tBuff.tBuffType fGetBuffType()
        {
            return mBuffType;
        }

        public GameObject fGetCaster()
        {
            return mCaster;
        }

        public List<GameObject> fGetTargets()
        {
            return mTargets;
        }

        public void fAddTarget( GameObject gameObject )
        {
            mTargets.Add( gameObject );
        }
    };
}
