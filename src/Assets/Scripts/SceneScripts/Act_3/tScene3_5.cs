/*
 * Starts in cinematic mode while a loop keeps ambient spores above the player. The start trigger
 * ends cinematic mode and plays the challenge music. Either fail trigger marks the level failed
 * and runs the inherited fail routine, and the exit trigger runs the inherited exit routine.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_5")]
public class tScene3_5 : tSceneScript 
{
	public tLevelTrigger triggerStart = null;
	public tLevelTrigger triggerFail1 = null;
	public tLevelTrigger triggerFail2 = null;
	public ParticleSystem ambientSpores = null;
	
	public AudioSource musicPrinceChallenge = null;
	
	private bool mExited = false;
	private bool mFailed = false;
	
	protected override void Start()
	{
		base.Start();
		triggerStart.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerFail1.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerFail2.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerExit.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		
		fSetCinematicModeEnabled(true);
		
		StartCoroutine(fAmbientSporeRoutine());
	}
	
	private void fOnTriggerEntered(System.Object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		if (trigger == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if (trigger == triggerFail1 || trigger == triggerFail2)
		{
			// The flag is set before the fail routine starts, so the spore loop stops following
			// the player on its next frame.
			mFailed = true;
			StartCoroutine(fTriggerFail());
		}
		else if (trigger == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
	}
	
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(0.5f);
		fSetCinematicModeEnabled(false);
		musicPrinceChallenge.Play();
	}
	
	private IEnumerator fAmbientSporeRoutine()
	{
		Transform ambientSporesTransform = ambientSpores.transform;
		Transform playerTransform = mPlayerController.transform;
		
		// Each frame the spores are placed 4 units above the player at depth -1.5, until an exit
		// or a fail.
		while (!mExited && !mFailed)
		{
			ambientSporesTransform.position = new Vector3 ( playerTransform.position.x, playerTransform.position.y + 4.0f, -1.5f);
			yield return null;
		}
	}
}
