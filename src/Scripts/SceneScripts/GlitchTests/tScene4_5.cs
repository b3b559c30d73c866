/*
 * Runs a puzzle level from one trigger handler and one lever handler, both subscribed in Start
 * after the shared scene setup. The trigger handler tells the three triggers apart by sender.
 * Either fail trigger locks the camera axes, then reports failure through the in-game GUI one
 * second later. Pulling the named lever opens the gate and plays a stinger over the challenge
 * music.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("SceneScripts/Act 4/tScene4_5")]
public class tScene4_5 : tSceneScript
{
	public tLevelTrigger triggerStart;
	public tLevelTrigger triggerFail01;
	public tLevelTrigger triggerFail02;
	
	public AudioSource MusicPrinceChallenge;
	
	public tLeverController KingGateLever;
	public tGate KingGate;
	public AudioSource musicStingerPuzzle;


	public tScene4_5()
	{
	}


	protected override void Start()
	{
		base.Start();

	    triggerStart.OnTriggerEntered += fOnTriggerEntered;
	    triggerFail01.OnTriggerEntered += fOnTriggerEntered;
	    triggerFail02.OnTriggerEntered += fOnTriggerEntered;
		KingGateLever.OnLeverPull += fOnLeverPulled;
	}


	void fOnTriggerEntered(object sender, System.EventArgs e)
	{
		var lTrigger = sender as tLevelTrigger;
		if(lTrigger == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if(lTrigger == triggerFail01)
		{
			// Both fail triggers run the same coroutine, so entering either one gives the same
			// failure.
			StartCoroutine(fTriggerFail());
		}
		else if(lTrigger == triggerFail02)
		{
			StartCoroutine(fTriggerFail());
		}		
	}


	void fOnLeverPulled(object sender, System.EventArgs e)
	{
		var lKingGateLever = sender as tLeverController;
		if(lKingGateLever == KingGateLever)
		{
			KingGate.fOpen();
			// The challenge music ducks to silence, the stinger plays, and the music returns to
			// its earlier volume once the clip length plus one second has passed.
			fPlayStinger(MusicPrinceChallenge, musicStingerPuzzle);
		}
	}


	IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1.0f);
	}


	IEnumerator fTriggerFail()
	{
		// turn off the camera joystick controller
		tTargetTransform tt = tGame.Instance.CameraLogic.GetComponentInChildren<tTargetTransform>();
		// The lock happens at once, before the wait, so the camera stops responding during the
		// delay before the fail screen.
		if(tt != null)
			tt.fSetAxesLocked();

		yield return new WaitForSeconds(1.0f);
		
		DemoInGameGUI.fFail();
	}
}
