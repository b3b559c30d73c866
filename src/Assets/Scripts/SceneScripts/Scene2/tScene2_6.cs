/*
 * Runs a timed room that opens in cinematic mode with level time stopped. The intro trigger plays
 * and fades the outdoor ambience, and the start trigger, 1 s later, leaves cinematic mode, starts
 * the level timer and starts the in-game music. Every hay trigger in the array and the glass
 * trigger play one-shot sounds at the player. Bats spawn only while the player is inside the bat
 * trigger, and leftover bats are cleared after leaving. The lever opens the gate once.
 */
using System;
using System.Collections;
using UnityEngine;
[UnityEngine.AddComponentMenu("SceneScripts/Act 2/tScene2_6")]
public class tScene2_6 : tSceneScript
{
    public tLevelTrigger triggerIntro;
    public tLevelTrigger triggerStart;
	
    /// <summary>
    /// Each element gets its own subscription to the hay sound handler, so the array may hold any
    /// number of triggers, including none.
    /// </summary>
    public tLevelTrigger[] triggerHaypile;

    public tLevelTrigger triggerBats;
    public tLevelTrigger triggerGlass;
    public tSlimeBatSpawner spawnerBats;

    public AudioClip audioHaypile;
    public AudioClip audioGlass;

    public AudioSource audioAmbientOutdoors;
    public AudioSource musicPrinceIngame;
    public AudioSource musicPrinceChallenge;
    public AudioSource musicStingerPuzzle;

    public tGate gate;
    public tLeverController levergate;

    private bool mLeverPulled;

    protected override void Start()
    {
        base.Start();
		
        triggerIntro.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        triggerGlass.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        foreach (tLevelTrigger trigger in triggerHaypile)
        {
            trigger.OnTriggerEntered += new EventHandler<EventArgs>(fOnHayTriggerEntered);
        }

        triggerBats.OnTriggerEntered += new EventHandler<EventArgs>(fBatTriggerEntered);
        triggerBats.OnTriggerExited += new EventHandler<EventArgs>(fBatTriggerExited);

        levergate.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);
		
        // Cinematic mode and the stopped clock last until fTriggerStart undoes both.
        fSetCinematicModeEnabled(true);
        fStopLevelTime();
    }

    private void fOnTriggerEntered(object sender, EventArgs e)
    {
        tLevelTrigger triggerObj = sender as tLevelTrigger;

        if (triggerObj == triggerIntro)
        {
            fTriggerIntro();
        }
        else if (triggerObj == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
        else if (triggerObj == triggerGlass)
        {
            fTriggerGlass();
        }
        else if (triggerObj == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
    }

    private void fOnHayTriggerEntered(object sender, EventArgs e)
    {
        AudioSource.PlayClipAtPoint(audioHaypile, mPlayerController.transform.position, 1.0f);
    }

    private void fBatTriggerEntered(object sender, EventArgs e)
    {
        spawnerBats.fEnable(true);
    }

    /// <summary>
    /// Disabling stops new bats at once, while bats already out get one more second before the
    /// cleanup check.
    /// </summary>
    private void fBatTriggerExited(object sender, EventArgs e)
    {
        spawnerBats.fEnable(false);

        // mop up remaining enemies onscreen
        StartCoroutine(fDelayedBatExit(spawnerBats));
    }

    private IEnumerator fDelayedBatExit(tSlimeBatSpawner t)
    {
        yield return new WaitForSeconds(1.0f);

        // The re-check keeps the bats if the player came back in time: leaving at 0 s and
        // re-entering at 0.5 s re-enables the spawner, so nothing is destroyed at 1 s.
        if (t != null && !t.fIsEnabled())
        {
            t.fDestroyBats(true);
        }
    }
    /// <summary>
    /// Only the first lever event counts; later pulls are ignored.
    /// </summary>
    private void fOnLeverPulled(object sender, EventArgs e)
    {
        if (mLeverPulled == false)
        {
            mLeverPulled = true;
            StartCoroutine(fLeverPulled());
        }
    }

    private void fTriggerIntro()
    {
        // The ambience starts and begins its 2-second fade in the same call, so it is heard only
        // while it fades out.
        audioAmbientOutdoors.Play();
        fFadeOutAudio(audioAmbientOutdoors, 2.0f);
    }

    private IEnumerator fTriggerStart()
    {
        yield return new WaitForSeconds(1.0f);
		
        fSetCinematicModeEnabled(false);
		

        // Resumes the level time that Start stopped.
        fStartLevelTimer();

        musicPrinceIngame.Play();
    }

    private void fTriggerGlass()
    {
        AudioSource.PlayClipAtPoint(audioGlass, mPlayerController.transform.position, 1.0f);
    }

    private IEnumerator fLeverPulled()
    {
        // The gate opens 0.5 s after the stinger starts.
        fPlayStinger(musicPrinceChallenge, musicStingerPuzzle);

        yield return new WaitForSeconds(0.5f);

        gate.fOpen();
    }

}
