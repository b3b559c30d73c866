/*
 * Sets up a level in which the demo GUI marks the prince as having a sword, the ambient cloud
 * particles play, and the start, exit and fail triggers all feed one handler that starts a
 * coroutine for each. The start trigger begins the in-game music after a one-second delay. A
 * per-frame routine keeps the cloud object trailing the player.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_10")]
public class tScene1_10 : tSceneScript
{
	public tLevelTrigger triggerStart;
	public tLevelTrigger triggerFail;
	public GameObject ambientClouds;

	public AudioSource musicPrinceIngame;
	

	
	private bool mSuppressClouds = false;
	private bool mExited = false;
	
	protected override void Start()
	{
		base.Start();

		DemoInGameGUI.princeHasSword = true;
		
		var hasSword = false;
		
		triggerFail.OnTriggerEntered += fOnTriggerEntered;
		
		// With both flags false as they are set here, the else branch runs and plays every child
		// particle system under ambientClouds.
		if (mSuppressClouds || hasSword) {
			mSuppressClouds = true;
			foreach (ParticleSystem cloud in ambientClouds.GetComponentsInChildren<ParticleSystem>()) {
				cloud.Stop();
			}
		} else {
			foreach (ParticleSystem cloud in ambientClouds.GetComponentsInChildren<ParticleSystem>()) {
				cloud.Play();
			}
		}
		
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		
		if (!mSuppressClouds) {
			StartCoroutine(fAmbientCloudsRoutine());
		}
		
	}
	
	/// <summary>
	/// The sender is compared by reference with the three triggers, so any other sender is ignored.
	/// </summary>
	void fOnTriggerEntered (object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		
		if(trigger == triggerStart) {
			StartCoroutine(fTriggerStart());
		} else if (trigger == triggerExit) {
			StartCoroutine(fTriggerExit());
		} else if (trigger == triggerFail) {
			StartCoroutine(fTriggerFail());
		}
	}
	
	private IEnumerator fTriggerStart ()
	{
		yield return new WaitForSeconds(1f);
		musicPrinceIngame.Play();
	}
	
	private IEnumerator fAmbientCloudsRoutine ()
	{	
		Transform ambientCloudsTransform = ambientClouds.transform;
		Transform playerTransform = mPlayerController.transform;

		if (ambientClouds != null) {
			// Each frame the clouds are placed 10 units left of the player, at the player's height
			// and pinned to z = -2, until mExited becomes true.
			while(mExited == false) {
				ambientCloudsTransform.position = new Vector3(
					playerTransform.position.x - 10, 
					playerTransform.position.y, 
					-2);
				yield return null;
			}
		}
	}
}
