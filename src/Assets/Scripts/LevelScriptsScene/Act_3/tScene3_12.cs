/*
 * Handles a scene's exit, intro, exit-collider and two fail triggers through one handler. The
 * intro trigger starts the challenge music after one second. The exit-collider trigger activates
 * the fExitCollision object, and either fail trigger runs the inherited fail coroutine.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_12")]
public class tScene3_12 : tSceneScript
{
    //------------------------------------------
    // Attributes
    //------------------------------------------
    public tLevelTrigger[] triggerGlass;
    public tLevelTrigger triggerIntro;
    public tLevelTrigger triggetExitCollider;
    public tLevelTrigger triggerFail01;
    public tLevelTrigger triggerFail02;
    public GameObject fExitCollision;
    public AudioClip clipGlass;
    public AudioSource MusicPrinceChallenge;
    
    //------------------------------------------
    // Methods
    //------------------------------------------
    protected override void Start ()
    {
        base.Start();
        
        triggerExit.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerIntro.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggetExitCollider.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerFail01.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerFail02.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);


    }
	
    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;

        
        // The exit and intro tests are independent ifs. The exit-collider test begins an else
        // chain with the two fail triggers, so those are checked only when the sender is not
        // triggetExitCollider.
        if(trigger == triggerExit)
            StartCoroutine(fTriggerExit());
        
        if(trigger == triggerIntro)
            StartCoroutine(fTriggerIntro());
        if(trigger == triggetExitCollider)
        {
            // Once activated, the object is not deactivated anywhere in this class.
            fExitCollision.SetActive(true);
        }
        
        else if(trigger == triggerFail01)
            StartCoroutine(fTriggerFail());
        
        else if(trigger == triggerFail02)
            StartCoroutine(fTriggerFail());

    }
    
    void fOnWindowTriggerEntered(System.Object sender, EventArgs e)
    {
        // Plays the glass clip at full volume at the player's position at the time of the call,
        // rather than at any trigger.
        AudioSource.PlayClipAtPoint(clipGlass, mPlayerController.transform.position, 1f);
         
    }
        
    IEnumerator  fTriggerIntro()
    {
        yield return new WaitForSeconds(1.0f);
        MusicPrinceChallenge.Play();
    }
}
