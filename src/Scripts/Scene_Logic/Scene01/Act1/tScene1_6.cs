/*
 * Routes entries into four trigger volumes (start, tower, glass, exit) through one shared handler
 * that compares the sender with each field. Entering the start volume runs a four-second cinematic
 * and then starts the in-game music. Entering the glass volume plays a one-shot clip at that
 * trigger's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_6")]
public class tScene1_6 : tSceneScript
{	
	public 		tLevelTrigger 	triggerStart;
	public 		tLevelTrigger 	triggerTower;
	public 		tLevelTrigger 	triggerGlass;
	
	// Audio 
	public 		AudioSource 	musicPrinceIngame;
	public		AudioClip		clipGlass;
	
	protected override void Start()
	{
		// triggerExit and fTriggerExit are inherited from tSceneScript, so base setup must run
		// before the exit handler is wired.
		base.Start();
		
		// Prince should start without a sword.
		DemoInGameGUI.princeHasSword = false;

        triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerTower.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerGlass.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);		
		
	}	
	

    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        // A sender that is not a tLevelTrigger becomes null and matches none of the assigned
        // triggers.
        tLevelTrigger trigger = sender as tLevelTrigger;

        if (trigger == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
		else if (trigger == triggerTower)
		{
			fTriggerTower();
		}
		else if (trigger == triggerGlass)
		{
			fTriggerGlass(triggerGlass);
		}
        else if (trigger == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
    }
	
	
	private IEnumerator fTriggerStart()
	{
		// Cinematic Mode.  Canned camera shots for a nice reveal to drop the player in the level.
		fSetCinematicModeEnabled(true);
		
		yield return new WaitForSeconds(4f);
		
		fSetCinematicModeEnabled(false);
		
		// The music starts only after cinematic mode is switched off, four seconds after entry.
		musicPrinceIngame.Play();
	}
	
	private void fTriggerTower()
	{
		
	}
	
	
	private void fTriggerGlass(tLevelTrigger t)
	{
		// PlayClipAtPoint spawns a temporary source, so the sound comes from the glass trigger's
		// position.
		AudioSource.PlayClipAtPoint(clipGlass, t.transform.position);
	}
}
