/*
 * Scripts a scene that sets the static DemoInGameGUI.princeHasSword flag to true on Start and
 * routes four level triggers through one handler. The start trigger plays the challenge music, and
 * the exit and fail triggers hand off to the inherited fTriggerExit and fTriggerFail coroutines.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 2/tScene2_9")]
public class tScene2_9 : tSceneScript
{
    //------------------------------------------
    // Attributes
    //------------------------------------------
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerFail;
    public tLevelTrigger triggerChasm;
    public AudioSource MusicPrinceChallenge;
		public Texture2D headQueen;

    //------------------------------------------
    // Methods
    //------------------------------------------
    protected override void Start ()
    {
        base.Start();

	    // This is a static field, so the value stays true after this scene until other code
	    // changes it.
	    DemoInGameGUI.princeHasSword = true;

        triggerStart.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
       triggerFail.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerChasm.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);

    }
	
    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
        // An else-if chain, so each event starts at most one coroutine, chosen by the first field
        // the sender equals.
        if(trigger == triggerStart)
            StartCoroutine(fTriggerStart());
        
        else if(trigger == triggerChasm)
            StartCoroutine(fTriggerChasm());
        
        else if(trigger == triggerExit)
            StartCoroutine(fTriggerExit());
        
        else if(trigger == triggerFail)
            StartCoroutine(fTriggerFail());
    }
        
    IEnumerator  fTriggerStart()
    {
        
 
        // The music starts at once; the one-second wait that follows delays nothing else.
        MusicPrinceChallenge.Play();
        
        yield return new WaitForSeconds(1.0f);
    }

    
    IEnumerator  fTriggerChasm()
    {
        
    	yield return new WaitForSeconds(1.0f);

    }

}
