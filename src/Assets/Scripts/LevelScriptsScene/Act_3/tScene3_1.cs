/*
 * Sets the static sword flag on Start. Entering the start trigger waits one second, shows the
 * tutorial keyed "MiniTutorialActThreeOpening01" and then plays the challenge music. The exit
 * trigger runs the inherited exit coroutine.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_1")]
public class tScene3_1 : tSceneScript
{
    //------------------------------------------
    // Attributes
    //------------------------------------------
    public tLevelTrigger triggerStart;
    public AudioSource MusicPrinceChallenge;

    //------------------------------------------
    // Methods
    //------------------------------------------
    protected override void Start ()
    {
        base.Start();

        // This is static, so it persists beyond this scene until other code changes it.
        DemoInGameGUI.princeHasSword = true;

        triggerStart.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);

    }
	
    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
        if(trigger == triggerStart)
            StartCoroutine(fTriggerStart());
        
        else if(trigger == triggerExit)
            StartCoroutine(fTriggerExit());
       
    }
        
    IEnumerator  fTriggerStart()
    {

        tDemoGlobalGUI global = fGetGlobalGUI();
        if(global != null && !global.mLevelReloaded)
        {
        }
        
        // Both the tutorial and the music wait for this one-second delay, and the tutorial call
        // comes first, so it is requested before the music starts.
        yield return new WaitForSeconds(1.0f);

        tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActThreeOpening01", true);
        MusicPrinceChallenge.Play();
    }
}
