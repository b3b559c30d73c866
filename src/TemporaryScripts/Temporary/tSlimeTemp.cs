using System;
using UnityEngine;
using System.Collections;

public class tSlimeTemp : tComponent {
	
	public bool mEnabled = false; //Whether or not the slime is currently killable.
	public GameObject mMesh; //A mesh to disable when the slime dies.
	public AudioClip mDeathSound; //An audio clip played when the slime dies.
	public ParticleSystem mSlimeExplosion; //A particle system that should emit paricles on death.
	public ParticleSystem slimeIdle; //A particle system that should emit while idle.
	public ParticleSystem slimeDots; //A particle system that should emit while idle.
	public GameObject mChainToEnable; //A grab chain to enable after the slime is defeated. 

	public event EventHandler<EventArgs> OnSlimeDeath; //Raised when a slime is killed.
	public bool slimeAlive = true;
	
	//Set up the base Start call and disable the grab chain until the slime is defeated.
	protected override void
	Start ()
	{
		base.Start ();
		if (collider != null) {
			// Contact is detected through OnTriggerEnter, so the collider must not block
			// physically.
			collider.isTrigger = true;
		}
		
		if (mChainToEnable != null) {
			// The chain stays ungrabbable until death re-enables these.
			tGrabController[] mGrabs = mChainToEnable.GetComponentsInChildren<tGrabController> ();
			foreach (tGrabController g in mGrabs) {
				g.enabled = false;
			}
		}
	}

	public void
	fActivateSlimeDeath()
	{
		// This is cleared on every call, even when the guard below skips the rest.
		slimeAlive = false;
		// mEnabled starts false, so death is ignored until fResetSlime runs; it also makes repeat
		// hits do nothing.
		if (mEnabled) {
			mEnabled = false;
			// power down particles
			if(slimeIdle != null)
			{
				slimeIdle.Stop();
			}
			if(slimeDots != null)
			{
				slimeDots.Stop();
			}
			if (mDeathSound != null) {
				AudioSource.PlayClipAtPoint (mDeathSound, this.transform.position);
			}
			
			
			SkinnedMeshRenderer meshy = GetComponentInChildren<SkinnedMeshRenderer>();
			if( meshy != null)
			{
				meshy.enabled = false;
			}
			// This search includes this object's own collider, so the trigger may stop firing.
			Collider childCollider = GetComponentInChildren<Collider>();
			if( childCollider != null)
			{
				childCollider.enabled = false;
			}
			
			if (mChainToEnable != null) {
				tGrabController[] mGrabs = mChainToEnable.GetComponentsInChildren<tGrabController> ();
				foreach (tGrabController g in mGrabs) {
					g.enabled = true;
				}
			}
			
			if (mSlimeExplosion != null) {
				mSlimeExplosion.Play ();
			}
			
			//Invoke OnSlimeDeath if anyone cares... and then destroy this slime when we're done.
			if (OnSlimeDeath != null) {
				OnSlimeDeath (this, new EventArgs ());
				// Destruction is scheduled only when OnSlimeDeath has subscribers; otherwise the
				// slime remains, just hidden.
				StartCoroutine (fDestroySlime ());
			}
		}
	}
	
	public void
	fResetSlime ()
	{
		if (!mEnabled) {
			mEnabled = true;
			
			SkinnedMeshRenderer meshy = GetComponentInChildren<SkinnedMeshRenderer>();
			if( meshy != null)
			{
				meshy.enabled = true;
			}
			Collider childCollider = GetComponentInChildren<Collider>();
			if( childCollider != null)
			{
				childCollider.enabled = true;
			}
		}
	}
	
	private IEnumerator
	fDestroySlime ()
	{
		yield return new WaitForSeconds (1);
		Destroy (gameObject);
	}
	
	//Upon collision with an attacking player or a projectile, activate slime death.
	protected void
	OnTriggerEnter (Collider info)
	{
		PlayerCollider princeCollider = info.gameObject.GetComponentInChildren<PlayerCollider>();
		
		if (princeCollider != null)
		{
			// A player kills only while attacking; any projectile kills regardless.
			if (princeCollider.PrinceLogic.IsAttacking)
			{
				fActivateSlimeDeath ();
			}
		}
		else if(info.gameObject.GetComponent<tProjectileLogic>() != null)
		{
			fActivateSlimeDeath();
		}
	}
}
