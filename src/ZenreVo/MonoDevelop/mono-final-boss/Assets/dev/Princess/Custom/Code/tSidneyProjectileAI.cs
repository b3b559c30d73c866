/*
 * Moves a projectile toward a target point each frame and ends it after 3 seconds, on reaching the
 * target, on touching the wall layer, or on hitting a player. Start plays the spawn sound and
 * starts fMove. A player hit knocks the player over and raises OnHitPlayer. The shared ended flag
 * lets the end sequence run once: particle, enlarged explosion, sounds and destruction.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(AudioSource))]
public class tSidneyProjectileAI : tComponent {
	
	#region Fields & Properties
	public GameObject mImpactParticle;
	public AudioClip mClipSpawn;
	public AudioClip mClipDestroy;

	public float mLaunchSpeedHorizontal = 3;
	public float mLaunchSpeedVertical = 5;
	public float mMoveRate = 5;

	public bool mHoming;
	public LayerMask mWallLayer;

	public Vector3 target;
	public SphereCollider explosion;

	/// <summary>
	/// Set on the first player contact so later trigger entries apply no second knockback.
	/// </summary>
	private bool triggerHit;
	private bool ended;

	public event EventHandler<EventArgs> OnHitPlayer;
	#endregion
	
	#region Unity Engine Methods
	protected override void Start () 
	{
		base.Start();
		gameObject.SetActive(true);
		this.collider.isTrigger = true; 
		this.collider.enabled = true;

		AudioSource.PlayClipAtPoint(mClipSpawn,transform.position);
		audio.Play();

		StartCoroutine(fMove());
	}

	public void fSetMoveRate(float moveRate)
	{
		mMoveRate = moveRate;
	}
	
	protected void OnTriggerEnter(Collider info)
	{
		if(!triggerHit)
		{
			PlayerCollider pCollider = info.gameObject.GetComponentInChildren<PlayerCollider>();
			if(pCollider != null)
			{
				triggerHit = true;
				collider.enabled = false;
				pCollider.PrinceLogic.fMakeFall();
				
				Vector3 knockbackDirection;
				// Pushes away along x: a player left of the projectile (negative difference) goes
				// left.
				if(((pCollider.gameObject.transform.position - transform.position)).x < 0)
				{
					knockbackDirection = Vector3.left;
				}else
				{
					knockbackDirection = Vector3.right;
				}
				// For a player on the right, the ragdoll velocity is (10, 10, 0).
				pCollider.PlayerController.mPlayerRagdoll.fSetVelocity(knockbackDirection * 10 + Vector3.up * 10);
				
				if(OnHitPlayer != null)
				{
					OnHitPlayer(this, new EventArgs());
				}

				if(!ended)
				{
					StartCoroutine(fEnd());
				}
			}	
		}
	}
	#endregion
	
	#region Coroutines
	private IEnumerator fMove()
	{
		float lifetime = 0;
		//Wait 3 seconds and destroy.
		while(lifetime < 3 && !ended && Physics.OverlapSphere(transform.position, 0.25f, mWallLayer).Length == 0)
		{
			if(lifetime < 3)
			{
				transform.position = Vector3.MoveTowards(transform.position, target, mMoveRate * Time.deltaTime);
			}

			lifetime += Time.deltaTime;
			if(transform.position == target)
			{
				// MoveTowards lands exactly on the target once the step covers the remaining
				// distance, so this ends the loop.
				lifetime = 3;
			}

			yield return null;
		}
		if(!ended)
		{
			StartCoroutine(fEnd());
		}
	}

	private IEnumerator fEnd()
	{
		if(!ended)
		{
			ended = true;
			if(mImpactParticle != null)
			{
				Instantiate(mImpactParticle, gameObject.transform.position, Quaternion.Euler(0f, 0f, 0f)); 
			}
			// The explosion sphere is at radius 2.5 for about 0.1 seconds before the collider is
			// turned off.
			explosion.radius = 2.5f;

			yield return new WaitForSeconds(0.1f);
			collider.enabled = false;
			audio.Stop();

			AudioSource.PlayClipAtPoint(mClipDestroy,transform.position);

			yield return new WaitForSeconds(0.1f);
			Destroy(gameObject);
		}
	}
	#endregion
}
