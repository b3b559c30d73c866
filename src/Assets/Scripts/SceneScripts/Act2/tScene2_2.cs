/*
 * Opens with the player locked out and the level clock stopped, then hands control back once the
 * start trigger has run its short cinematic delay. Triggers go through one dispatcher keyed on the
 * sender. Pulling the lever plays a puzzle stinger, enables the exit trigger and opens the gate
 * after a delay. The leverPulled flag makes the lever sequence run only once, and it also stops
 * the brute trigger from playing the slime stinger after the lever is pulled.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 2/tScene2_2")]
public class tScene2_2 : tSceneScript
{
    public tLevelTrigger    triggerStart;
    public tLevelTrigger    triggerSpawner1;
    public tLevelTrigger    triggerBrute;
    public tGate            gate;
    public tLeverController leverGate;
    public GameObject       weight;
    public AudioSource      musicPrinceIngame;
    public AudioSource      musicStingerPuzzle;
    public AudioSource      musicStingerSlime;
    public AudioClip        weightAudio;
    public AudioClip        weightImpactAudio;

    /// <summary>
    /// Set on the first lever pull; it keeps fLeverPulled from starting again and silences the
    /// brute trigger's stinger afterwards.
    /// </summary>
    private bool leverPulled;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        triggerStart.OnTriggerEntered   += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        triggerSpawner1.OnTriggerEntered += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        triggerBrute.OnTriggerEntered   += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        triggerExit.OnTriggerEntered    += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );

        leverGate.OnLeverPull           += new System.EventHandler<System.EventArgs>( fOnLeverPulled );

        // The level starts locked, with cinematic mode on, input off and level time stopped, until
        // fTriggerStart undoes all three.
        fSetCinematicModeEnabled( true );
        tGame.Instance.Prince.fSetInputEnabled( false );
        fStopLevelTime();
    }

    void fOnTriggerEntered( object sender, System.EventArgs e )
    {
        tLevelTrigger   trigger     = sender as tLevelTrigger;
        
        if( trigger == triggerStart )
        {
            StartCoroutine( fTriggerStart() );
        }
        else if( trigger == triggerSpawner1 )
        {
            fTriggerSpawner1();
        }
        else if( trigger == triggerBrute )
        {
            fTriggerBrute();
        }
        else if( trigger == triggerExit )
        {
            StartCoroutine( fTriggerExit() );
        }
    }

    void fOnLeverPulled( object sender, System.EventArgs e )
    {
        if( !leverPulled )
        {
            leverPulled = true;

            StartCoroutine( fLeverPulled() );
        }
    }

    IEnumerator fTriggerStart()
    {
        // Cinematic mode lasts 3 s after the trigger; 1 s later, the music, input and level timer
        // resume.
        yield return new WaitForSeconds( 3.0f );
        fSetCinematicModeEnabled( false );
        yield return new WaitForSeconds( 1.0f );
        musicPrinceIngame.Play();

        tGame.Instance.Prince.fSetInputEnabled( true );

        fStartLevelTimer();
    }

    void fTriggerSpawner1()
    {
    }

    void fTriggerBrute()
    {
        if( !leverPulled )
        {
            // The slime stinger plays only before the lever has been pulled.
            fPlayStinger( musicPrinceIngame, musicStingerSlime );
        }
    }

    IEnumerator fLeverPulled()
    {
        fPlayStinger( musicPrinceIngame, musicStingerPuzzle );

        // The exit trigger is enabled and the gate opened 2.25 s after the pull, not at once.
        yield return new WaitForSeconds( 2.25f );

        triggerExit.Enabled = true;

        gate.fOpen();
    }
}
