/*
 * Scripts one scene. Awake registers IntroShot as the game's start-of-scene shot. Start subscribes
 * one shared handler to five level triggers and a lever handler to leverGate1, then calls
 * fSetCinematicModeEnabled(true). Entering a trigger starts a coroutine chosen by reference: the
 * start trigger plays the in-game music, the intro trigger sets the prince's velocity and passes
 * false to fSetCinematicModeEnabled three seconds later, and the camera-end trigger removes
 * IntroShot and activates IntroGate. The first leverGate1 pull opens gate1 after a one-second
 * delay.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 2/tScene2_8")]
public class tScene2_8 : tSceneScript
{
    //------------------------------------------
    // Attributes
    //------------------------------------------
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerIntro;
    public tLevelTrigger triggerQueen;
    public tLevelTrigger triggerIntroCameraEnd;
    public tCameraShot IntroShot;
    public tGate gate1;
    public tLeverController leverGate1;

    public GameObject IntroGate;
    
    public AudioSource musicPrinceInGame;
    public AudioSource musicPrinceExploration;
    public AudioSource musicStingerPuzzle;
    public Texture2D headQueen;
    /// <summary>
    /// Latches after the first accepted leverGate1 pull, so later pull events cannot restart the
    /// gate sequence.
    /// </summary>
    private bool mLeverGate1Pulled = false;
    

    //------------------------------------------
    // Methods
    //------------------------------------------
    protected override void Awake ()
    {
        base.Awake ();		
        // Unity calls Awake before Start, so this assignment happens before any of the trigger and
        // lever subscriptions below.
        tGame.Instance.StartOfSceneShot = IntroShot;


    }

    protected override void Start ()
    {
        base.Start();
        
        triggerExit.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerStart.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerIntro.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerQueen.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerIntroCameraEnd.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        
        leverGate1.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);
        
        fSetCinematicModeEnabled(true);

    }
	
    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
        // These are separate ifs rather than an else chain, so a trigger object assigned to more
        // than one field starts each matching coroutine.
        if(trigger == triggerStart)
            StartCoroutine(fTriggerStart());

        
        if(trigger == triggerIntro)
            StartCoroutine(fTriggerIntro());

         if(trigger == triggerExit)
            StartCoroutine(fTriggerExit());

        if(trigger == triggerIntroCameraEnd)
            StartCoroutine(fTriggerIntroCam());
            
    }
    
    void fOnLeverPulled(System.Object sender, EventArgs e)
    {
        tLeverController lever = sender as tLeverController;
        // Checks both the sender and the latch; a null or different sender fails the equality test
        // and does nothing.
        if(lever == leverGate1 && !mLeverGate1Pulled)
        {
            mLeverGate1Pulled = true;
            StartCoroutine(fLeverGate1Pulled());
        }
    }
    
    IEnumerator  fTriggerStart()
    {       
        musicPrinceInGame.Play();
        // The zero-second wait gives the method a yield, so it compiles as an iterator for
        // StartCoroutine; it resumes on a later frame with nothing left to do.
        yield return new WaitForSeconds(0.0f);
    }

    
    IEnumerator  fTriggerIntro()
    {

        // Sets a velocity of 22.5 along x only, then leaves the player moving for three seconds
        // before the cinematic setting is switched off.
        tGame.Instance.Prince.fSetPrinceVelocity(new Vector3(22.5f, 0, 0));

        yield return new WaitForSeconds(3.0f);

        fSetCinematicModeEnabled(false); 
    }
    
    IEnumerator  fTriggerIntroCam()
    {
        // IntroShot was handed to tGame in Awake; removing it here ends that shot when the player
        // reaches the camera-end trigger.
        tGame.Instance.CameraLogic.fRemoveShot(IntroShot); 
        IntroGate.SetActive(true);
        yield return new WaitForSeconds(0.0f);
    }
    
    IEnumerator fLeverGate1Pulled()
    {
        yield return new WaitForSeconds(1f);
        fPlayStinger(musicPrinceExploration, musicStingerPuzzle);
        gate1.fOpen();
    }
}
