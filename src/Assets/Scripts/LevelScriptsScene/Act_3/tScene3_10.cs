/*
 * Runs a scene that calls fSetCinematicModeEnabled(true) in Start and passes false again 1.7
 * seconds after the start trigger, when the challenge music begins. Two glass triggers each play
 * clipGlass as a one-shot at their own position. Any pull event from GateLever opens Gate01 and
 * Gate02 together, with no delay or latch. The exit and fail triggers defer to the inherited
 * coroutines.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_10")]
public class tScene3_10 : tSceneScript
{
    //------------------------------------------
    // Attributes
    //------------------------------------------
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerGlass;
    public tLevelTrigger triggerGlass01;
    public tLevelTrigger triggerFail;
    public tLeverController GateLever;
    public tGate Gate01;
    public tGate Gate02;
    
    public AudioClip clipGlass;
    public AudioSource musicPrinceChallenge;
    
    //------------------------------------------
    // Methods
    //------------------------------------------
    protected override void Start ()
    {
        base.Start();
 

        triggerStart.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerGlass.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerGlass01.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerFail.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        GateLever.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);
        fSetCinematicModeEnabled(true);
        	
    }
	
    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
        if(trigger == triggerStart)
            StartCoroutine(fTriggerStart());
            
        // The glass checks are plain ifs, while exit and fail form an else chain hanging off the
        // triggerGlass01 test, so they are reached only when the sender is not triggerGlass01.
        if(trigger == triggerGlass)
            fTriggerGlass(trigger);
        if(trigger == triggerGlass01)
            fTriggerGlass01(trigger);
        
        else if(trigger == triggerExit)
            StartCoroutine(fTriggerExit());
        
        else if(trigger == triggerFail)
            StartCoroutine(fTriggerFail());
        
    }
    
    void fOnLeverPulled(System.Object sender, EventArgs e)
    {
        // Runs on every pull event without checking the sender, so repeated pulls call fOpen again
        // on both gates.
        Gate01.fOpen();
        Gate02.fOpen();
    }
    
    IEnumerator  fTriggerStart()
    {
    	yield return new WaitForSeconds(1.7f);
        musicPrinceChallenge.Play();
		fSetCinematicModeEnabled(false);
    }
    
    void fTriggerGlass(tLevelTrigger t)
    {
        // PlayClipAtPoint plays the clip from a temporary source at the trigger's position, so the
        // sound comes from where the trigger sits rather than from the player.
        AudioSource.PlayClipAtPoint(clipGlass, t.transform.position);
    }
    
    void fTriggerGlass01(tLevelTrigger t)
    {
        AudioSource.PlayClipAtPoint(clipGlass, t.transform.position);
    }
}
