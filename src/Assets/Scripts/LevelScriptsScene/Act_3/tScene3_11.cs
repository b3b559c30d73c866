/*
 * Drives a scene with two lever-operated gates. Each lever has its own handler and latch; its
 * first pull waits one second, passes the exploration music and puzzle stinger sources to
 * fPlayStinger, then opens its gate. Start also sets the static sword flag and routes the start,
 * chandelier and exit triggers through one handler. The start trigger starts tspMusic after one
 * second.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_11")]
public class tScene3_11 : tSceneScript
{
    //------------------------------------------
    // Attributes
    //------------------------------------------
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerChandeliers;
    public tLeverController leverGate1;
    public tLeverController leverGate2;
    public tGate gate1;
    public tGate gate2;
    public AudioSource tspMusic;
    public AudioSource musicPrinceExploration;
    public AudioSource musicStingerPuzzle;
    /// <summary>
    /// There is one latch per lever. Each is set on the first accepted pull and never cleared, so
    /// each gate sequence runs once per scene load.
    /// </summary>
    private bool mLeverGate1Pulled = false;
    private bool mLeverGate2Pulled = false;

    //------------------------------------------
    // Methods
    //------------------------------------------
    protected override void Start ()
    {
        base.Start();

        DemoInGameGUI.princeHasSword = true;

        triggerStart.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerChandeliers.OnTriggerEntered +=
                new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        
        leverGate1.OnLeverPull += new EventHandler<EventArgs>(fOnLever1Pulled);
        leverGate2.OnLeverPull += new EventHandler<EventArgs>(fOnLever2Pulled);
        
    }
	
    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
        if(trigger == triggerStart)
            StartCoroutine(fTriggerStart());

        else if(trigger == triggerChandeliers)
            fTriggerChandeliers();
        
        else if(trigger == triggerExit)
            StartCoroutine(fTriggerExit());
        
    }
    
    void fOnLever1Pulled(System.Object sender, EventArgs e)
    {
        tLeverController lever = sender as tLeverController;
        // The sender test lets only leverGate1's events through; a different or null sender is
        // ignored.
        if(lever == leverGate1 && !mLeverGate1Pulled)
        {
            mLeverGate1Pulled = true;
            StartCoroutine(fLeverGate1Pulled());
        }
    }
    
    void fOnLever2Pulled(System.Object sender, EventArgs e)
    {
        tLeverController lever = sender as tLeverController;
        if(lever == leverGate2 && !mLeverGate2Pulled)
        {
            mLeverGate2Pulled = true;
            StartCoroutine(fLeverGate2Pulled());
        }
    }
    
    IEnumerator  fTriggerStart()
    {
        
        yield return new WaitForSeconds(1.0f);
        
        tspMusic.Play();
        
    }
    
    void  fTriggerChandeliers()
    {
    }
    
    IEnumerator fLeverGate1Pulled()
    {
        yield return new WaitForSeconds(1f);
        fPlayStinger(musicPrinceExploration, musicStingerPuzzle);
        gate1.fOpen();
    }
    
    IEnumerator fLeverGate2Pulled()
    {
        // WaitForSeconds(1) converts the int to float, so this is the same one-second delay as in
        // fLeverGate1Pulled.
        yield return new WaitForSeconds(1);
        fPlayStinger(musicPrinceExploration, musicStingerPuzzle);
        gate2.fOpen();
    }
}
