/*
 * Swaps an intact model for a prefab of loose rigidbody pieces when it is hit hard enough, then
 * scatters and clears them. fBreakWithForce is reached from OnCollisionEnter with the relative
 * velocity, or from fOnKingCollision with the king's run force and the minimum skipped. It rejects
 * repeat breaks, weak forces and missing state objects. When mCausesKingToStop is set, it also
 * rejects breakers that are neither a king nor a projectile. Otherwise the pieces are freed and
 * pushed out from the breaker, and an optional item drops. After two seconds the pieces are hidden
 * and the broken instance destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tBreakable : MonoBehaviour
{
	/// <summary>
	/// Rigidbodies among the direct children of the broken instance, filled on break; the list is
	/// created in Awake, so Awake must run before any break.
	/// </summary>
	private List<Rigidbody> mBreakables;
	private bool mBroken;
	private GameObject mBrokenStateInstance;

	[ SerializeField ]
	private bool mCausesKingToStop;
	[ SerializeField ]
	private AudioClip mBreakSound;
	[ SerializeField ]
	private GameObject mBreakParticlePrefab;
	[ SerializeField ]
	private GameObject mIntactState;
	[ SerializeField ]
	private GameObject mBrokenStatePrefab;
	[ SerializeField ]
	private GameObject mItemDrop = null;
	[ SerializeField ]
	private float mMinBreakForce = 1.0f;
	[ SerializeField ]
	private float mExplosionMultiplier = 1.0f;
	[ SerializeField ]
	private float mExplosionRadius = 1.0f;

	public void fBreakWithForce( GameObject breaker, Vector3 force )
	{
		fBreakWithForce( breaker, force, false );
	}
	
	public void fBreakWithForce( GameObject breaker, Vector3 force, bool ignoreMinimumForce )
	{
		if( mBroken )
		{
			Debug.LogWarning( "tBreakable: attempted double break on a breakable [" + name + "]." );
			return;
		}
		
		// The comparison is strict: with mMinBreakForce 1, a force of magnitude exactly 1 does not
		// break the object.
		if( !ignoreMinimumForce && force.magnitude <= mMinBreakForce )
		{
			return;
		}
		
		if( mBrokenStatePrefab == null )
		{
			Debug.LogError( "tBreakable: no broken state definition specified [" + name + "]." );
			return;
		}
		
		if( mIntactState == null )
		{
			Debug.LogError( "tBreakable: no intact state specified [" + name + "]." );
			return;
		}
		
		// Only a king or a projectile may break an object that stops the king; other hits leave it
		// intact.
		if( mCausesKingToStop && breaker.GetComponent<tKingLogic>( ) == null && breaker.GetComponent<tProjectileLogic>( ) == null )
		{
			return;
		}
		
		// Marked broken before anything is spawned, so any later call is rejected with a warning
		// and the pieces exist only once.
		mBroken = true;
		
		mBrokenStateInstance = Instantiate( mBrokenStatePrefab, mIntactState.transform.position, mIntactState.transform.rotation ) as GameObject;
		mBrokenStateInstance.transform.parent = transform;
		
		// Only direct children are scanned; rigidbodies nested deeper are neither freed nor
		// pushed.
		foreach( Transform child in mBrokenStateInstance.transform )
		{
			Rigidbody rigidbody = child.GetComponent<Rigidbody>( );
			
			if( rigidbody )
			{
				mBreakables.Add( rigidbody );
			}
		}
		
		Destroy( mIntactState );
		
		// Disabling this object's collider stops further collisions from reaching
		// OnCollisionEnter.
		if( collider != null )
		{
			collider.enabled = false;
		}
		
		if( mBreakSound != null )
		{
			AudioSource.PlayClipAtPoint( mBreakSound, transform.position, 0.5f );
		}
		
		if( mBreakParticlePrefab != null )
		{
			GameObject particlesInstance = Instantiate( mBreakParticlePrefab, transform.position, transform.rotation ) as GameObject;
			particlesInstance.transform.parent = mBrokenStateInstance.transform;
			ParticleSystem[ ] particleSystems = particlesInstance.GetComponentsInChildren<ParticleSystem>( );
			
			foreach( ParticleSystem particleSystem in particleSystems )
			{
				particleSystem.Play( );
			}
		}
		
		for( int i = 0; i < mBreakables.Count; i++ )
		{
			mBreakables[ i ].isKinematic = false;
			mBreakables[ i ].useGravity = true;
			
			// Explosion strength scales with the hit, centred on the breaker; e.g. a force of
			// magnitude 4 with multiplier 2 gives 8.
			mBreakables[ i ].AddExplosionForce( force.magnitude * mExplosionMultiplier, breaker.transform.position, mExplosionRadius );
		}

		fSpawnItem( );
		
		StartCoroutine( fCleanupBreakables( 2.0f ) ); // 2 seconds
	}

	public GameObject fGetItemDrop()
	{
		if(mItemDrop)
		{
			return mItemDrop;
		}

		return null;
	}
	
	protected virtual void Awake( )
	{
		mBrokenStateInstance = null;
		
		mBreakables = new List<Rigidbody>( );
		
		if( mBrokenStatePrefab == null )
		{
			Debug.LogError( "tBreakable: no broken state definition specified [" + name + "]." );
		}
		
		if( mIntactState == null )
		{
			Debug.LogError( "tBreakable: no intact state specified [" + name + "]." );
		}
	}
	
	private void OnCollisionEnter( Collision info )
	{
		fBreakWithForce( info.gameObject, info.relativeVelocity );
	}

	private void fSpawnItem()
	{
		if(mItemDrop != null)
		{
			Instantiate(mItemDrop, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.5f, gameObject.transform.position.z), Quaternion.identity);
		}
	}
	
	private void fOnKingCollision( tKingLogic kingLogic )
	{
		if( kingLogic == null )
		{
			Debug.LogWarning( "tBreakable.fOnKingCollision - king logic parameter is null." );
			return;
		}
		
		// Passing true bypasses the minimum force check, so only the other guards can prevent a
		// king from breaking it.
		fBreakWithForce( kingLogic.gameObject, kingLogic.transform.forward * kingLogic.RunForce, true );
		
		// The stop is requested even when the break was rejected, for example on an already broken
		// object.
		if( mCausesKingToStop )
		{
			kingLogic.fCauseStop( );
		}
	}
	
	private IEnumerator fCleanupBreakables( float time )
	{
		yield return new WaitForSeconds( time );
		
		for( int i = 0; i < mBreakables.Count; i++ )
		{
			// The pieces are hidden and frozen before their parent instance is destroyed.
			mBreakables[ i ].gameObject.renderer.enabled = false;
			mBreakables[ i ].isKinematic = true;
		}
		
		Destroy( mBrokenStateInstance );
		mBrokenStateInstance = null;
	}
}
