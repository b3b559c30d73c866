/*
 * Starts the level in cinematic mode, leaves it four seconds after the start volume is entered,
 * and starts the in-game music when the inside volume is entered. The first lever pull opens the
 * gate, enables the exit light tween and the exit trigger, and plays the puzzle stinger over the
 * in-game music. Later pulls are ignored by way of mLeverPulled.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_7")]
public class tScene1_7 : tSceneScript
{	
	public 		tLevelTrigger 		triggerStart;
	public 		tLevelTrigger 		triggerInside;
	public 		tLevelTrigger 		triggerNearExit;
	
	public 		tLeverController 	lever;
	public 		tGate 				gate;
	public 		TweenPosition		ExitLight;
	
	// Audio 
	public 		AudioSource musicPrinceIngame;
	public 		AudioSource musicStingerPuzzle;
	
	// Misc.
	private 	bool 				mLeverPulled = false;
	
	protected override void Start()
	{
		base.Start();

		// Register for trigger volume events
        triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerInside.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerNearExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        lever.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);	
		
		// Cinematic mode is switched on here in Start, so it is already active before any trigger
		// fires. fTriggerStart only switches it off.
		fSetCinematicModeEnabled(true);
	}	
	

    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;

		if (trigger == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
		else if (trigger == triggerInside)
		{
			fTriggerInside();
		}
		else if (trigger == triggerNearExit)
		{
			fTriggerNearExit();
		}
        else if (trigger == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
    }
	

    void fOnLeverPulled(System.Object sender, EventArgs e)
    {
        if (mLeverPulled == false)
        {
			mLeverPulled = true;
			
			// The flag is set before the coroutine starts, so a second pull in the same frame
			// cannot start the sequence again.
			StartCoroutine(fLeverExitPulled());			
		}
	}
	
	
	private IEnumerator fTriggerStart()
	{
		// Cinematic Mode.  Canned camera shots for a nice reveal to drop the player in the level.
		yield return new WaitForSeconds(4f);
		fSetCinematicModeEnabled(false);		
	}
	

	private void fTriggerInside()
	{
		musicPrinceIngame.Play();		
	}
	

	private void fTriggerNearExit()
	{
		
	}
	
	
	private IEnumerator fLeverExitPulled()
	{
		gate.fOpen();
		
		ExitLight.enabled = true;

		// The exit trigger is enabled only after the gate has opened, so leaving the level follows
		// the lever pull.
		triggerExit.fEnable(true);
	
        // fPlayStinger gets both the running in-game music and the stinger source.
        fPlayStinger(musicPrinceIngame, musicStingerPuzzle);
		
		yield return new WaitForSeconds(3);
	}
	
}
