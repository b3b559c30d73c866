/*
 * Tracks one applied buff on a target. fActivate applies the stat change and may spawn a particle
 * effect on the target; fTick advances timers and returns true when the buff should end;
 * fDeactivate reverses non-Value changes and stops the effect.
 */
using UnityEngine;

public class tBuffInstance 
{
	/// Private Types
	
	private delegate bool tTick();
	
	//--Members--
	
	private tBuff 					mBuffDef;
	
	private GameObject				mCaster;
	private GameObject				mTarget;
	
	private tStatsInstance			mStatsInstance;
	
	private float					mElapsedDurationTime;
	private float					mElapsedTickTime;
	
	/// <summary>
	/// Chosen once in the constructor; fTick runs it after advancing both timers.
	/// </summary>
	private tTick					mTickDelegate;
	
	private ParticleSystem			mSpawnedEffect;

	/// Constructors
	
	public tBuffInstance( tBuff buffDef, GameObject caster, GameObject target, tStatsInstance statsInstance )
	{
		mElapsedDurationTime = 0.0f;
		
		mBuffDef = buffDef;
		
		mCaster = caster;
		mTarget = target;
		
		mStatsInstance = statsInstance;
		
		mTickDelegate = fSetTickDelegate( mBuffDef );
	}
	
	/// Public Methods
	
	public void fActivate()
	{
		mStatsInstance.fUpdateStatValue( mBuffDef.StatType, mBuffDef.ChangeType, mBuffDef.Value );
		
		// An empty FXPath spawns nothing, leaving mSpawnedEffect null so fDeactivate skips it.
		if( mBuffDef.FXPath.Length > 0 )
		{
			GameObject template = Resources.Load( mBuffDef.FXPath, typeof( GameObject ) ) as GameObject;
			GameObject instance = GameObject.Instantiate( template ) as GameObject;
			
			mSpawnedEffect = instance.GetComponent<ParticleSystem>();
			
			mSpawnedEffect.transform.parent = mTarget.transform;
			mSpawnedEffect.transform.localScale = Vector3.one;
			mSpawnedEffect.transform.localPosition = Vector3.zero;
			mSpawnedEffect.transform.localRotation = Quaternion.identity;
		}
	}
	
	//Return true to deactivate the buff
	public bool fTick( float dt )
	{
		// Both timers advance by the same dt; only the tick timer is reset when a periodic
		// application fires.
		mElapsedDurationTime += dt;
		mElapsedTickTime += dt;
		
		return mTickDelegate();
	}
	
	public void fDeactivate()
	{
		// For a non-Value change the negated value is applied, so an add of +5 is undone with -5.
		if( mBuffDef.ChangeType != tBuff.tChangeType.cChangeType_Value && mTarget != null )
		{
			mStatsInstance.fUpdateStatValue( mBuffDef.StatType, mBuffDef.ChangeType, -mBuffDef.Value );
		}
		
		if( mSpawnedEffect != null )
		{
			mSpawnedEffect.Stop();

            // Destroy is delayed by the effect's duration so live particles can fade instead of
            // vanishing.
            GameObject.Destroy( mSpawnedEffect.gameObject, mSpawnedEffect.duration );
		}
	}
	
	public GameObject fGetCaster()
	{
		return mCaster;
	}
	
	/// Private Methods

	private tTick fSetTickDelegate( tBuff buff )
	{
		// Add and Scalar changes, or a non-positive TickRate, apply only at activation and just
		// wait out Duration.
		if( buff.ChangeType == tBuff.tChangeType.cChangeType_Add || buff.ChangeType == tBuff.tChangeType.cChangeType_Scalar || buff.TickRate <= 0.0f )
		{
			return fInternalUpdateWithoutTickRate;
		}
		else
		{
			return fInternalUpdateWithTickRate;
		}
	}
	
	private bool fInternalUpdateWithTickRate()
	{
		if( mTarget == null )
		{
			return true;
		}
		
		// With TickRate 0.5 and 0.2 s frames, this fires at 0.6 s and resets to zero, dropping the
		// leftover 0.1 s.
		if( mElapsedTickTime > mBuffDef.TickRate )
		{
			mElapsedTickTime = 0.0f;
			mStatsInstance.fUpdateStatValue( mBuffDef.StatType, mBuffDef.ChangeType, mBuffDef.Value );
		}
		
		return fDurationComplete();
	}
	
	private bool fInternalUpdateWithoutTickRate()
	{
		return fDurationComplete();
	}
		
	private bool fDurationComplete()
	{
		// With Duration 3, the buff ends on the first tick after elapsed time exceeds 3.
		if( mElapsedDurationTime > mBuffDef.Duration )
		{
			return true;
		}
		
		return false;
	}
}
