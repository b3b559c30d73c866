/*
 * Starts in cinematic mode, and the intro trigger ends it four seconds after it is entered. The
 * start trigger plays the challenge music after one second. The exit and fail triggers run the
 * routines inherited from tSceneScript.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_9")]
public class tScene3_9 : tSceneScript 
{
	public tLevelTrigger triggerStart = null;
	public tLevelTrigger triggerIntro = null;
	
	public tLevelTrigger triggerFail = null;
	
	public AudioSource MusicPrinceChallenge = null;
	
	protected override void Start () 
	{
		base.Start ();
		
		triggerStart.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerIntro.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerExit.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerFail.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		
		fSetCinematicModeEnabled(true);
	}
	
	private void fOnTriggerEntered(System.Object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		if (trigger == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		// This test starts a new if chain, so the exit and fail checks below are made even after
		// the start trigger has been matched.
		if (trigger == triggerIntro)
		{
			StartCoroutine(fTriggerIntro());
		}
		else if (trigger == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
		else if (trigger == triggerFail)
		{
			StartCoroutine(fTriggerFail());
		}
	}
	
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1.0f);
		MusicPrinceChallenge.Play();
	}
	
	private IEnumerator fTriggerIntro()
	{
		yield return new WaitForSeconds(4.0f);
		fSetCinematicModeEnabled(false);
	}
}
