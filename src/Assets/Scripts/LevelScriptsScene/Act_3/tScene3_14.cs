/*
 * Configures a scene of spinning saws. Start sets the playback speed of the "WindMillSpin"
 * animation state on five groups of saws, subscribes the start, fail and exit triggers to one
 * handler, and subscribes the lever to another. The start trigger begins the challenge music after
 * one second. Each lever pull event, one second later, passes the exploration music and puzzle
 * stinger to fPlayStinger and opens the gate.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_14")]
public class tScene3_14 : tSceneScript
{
    //------------------------------------------
    // Attributes
    //------------------------------------------

    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerFail;
    public tLeverController lever;
    public tGate gate;
    /// <summary>
    /// Each group gets one speed in Start: -1, -2 and -0.5 for the counter-clockwise groups, and 2
    /// and 0.5 for the others. A negative AnimationState speed plays the clip backwards.
    /// </summary>
    public Animation[] sawsCounterClockwise;
    public Animation[] sawsCounterClockwiseDoubleSpeed;
    public Animation[] sawsCounterClockwiseHalfSpeed;
    public Animation[] sawsDoubleSpeed;
    public Animation[] sawsHalfSpeed;
	public AudioSource musicPrinceChallenge;
 	public AudioSource musicPrinceExploration;
    public AudioSource musicStingerPuzzle;
    
    //------------------------------------------
    // Methods
    //------------------------------------------
    protected override void Start ()
    {
        base.Start();

        triggerStart.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerFail.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
            
        lever.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);
        // The speeds are assigned once here; nothing else in this class changes them.
        foreach(Animation counterClock in sawsCounterClockwise)
        {
            counterClock["WindMillSpin"].speed = -1;
        }
        foreach(Animation counterClockDX in sawsCounterClockwiseDoubleSpeed)
        {
            counterClockDX["WindMillSpin"].speed = -2;
        }
        foreach(Animation counterClockHX in sawsCounterClockwiseHalfSpeed)
        {
            counterClockHX["WindMillSpin"].speed = -0.5f;
        }
        foreach(Animation dx in sawsDoubleSpeed)
        {
            dx["WindMillSpin"].speed = 2;
        }
        foreach(Animation hx in sawsHalfSpeed)
        {
            hx["WindMillSpin"].speed = 0.5f;
        }        	
    }
	
    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
        // These are separate ifs, so a trigger assigned to more than one field starts each
        // matching coroutine.
        if(trigger == triggerStart)
            StartCoroutine(fTriggerStart());
        if(trigger == triggerFail)
            StartCoroutine(fTriggerFail());
        if(trigger == triggerExit)
            StartCoroutine(fTriggerExit());
        
    }
    
    void fOnLeverPulled(System.Object sender, EventArgs e)
    {
        // Every pull event starts a new coroutine, so repeated pulls each play the stinger and
        // call fOpen again.
        StartCoroutine(fLeverPulled());
    }
    
    IEnumerator  fLeverPulled()
    {
        yield return new WaitForSeconds(1f);
        fPlayStinger(musicPrinceExploration, musicStingerPuzzle);
        gate.fOpen();
    }
    
    IEnumerator fTriggerStart()
    {

		yield return new WaitForSeconds(1f);
        musicPrinceChallenge.Play();
    }
}
