/*
 * Drives a room of stepping gears, bat spawners that switch on and off as the player moves between
 * zones, and a trigger that plays a glass sound. Start hooks the triggers, sets the starting
 * rotation of each gear and keeps lists of the gear transforms and of the grab controllers inside
 * them. It also tunes the gear audio sources. Once the start trigger fires, fGearRoutine
 * alternates a move phase and a rest phase by setting mGearsMove. FixedUpdate reads that flag to
 * turn the gears through one 135-degree step per phase while holding the grab controllers upright.
 * The gear audio coroutines run alongside each phase and share one list of sources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("SceneScripts/Act 2/tScene2_1_Secret")]
public class tScene2_1_Secret : tSceneScript
{
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerFail;
    public tLevelTrigger triggerLowerBats;
    public tLevelTrigger triggerUpperBats;
    public tLevelTrigger triggerGlass;
    public tLevelTrigger triggerHintExit;
    public tSlimeBatSpawner spawnerLowerBats1;
    public tSlimeBatSpawner spawnerLowerBats2;
    public tSlimeBatSpawner spawnerUpperBats1;
    public tSlimeBatSpawner spawnerUpperBats2;
    public GameObject[] gears;
    public Transform[] gearsBackgroundLeft;
    public Transform[] gearsBackgroundRight;
    public GameObject gearAudioSources;
    public tAmbientAudioTrigger ambientAudio;
    public AudioClip audioGlass;
    public AudioClip audioGearsOn;
    public AudioClip audioGearsOff;
    public AudioClip audioGearsTurning;
    public AudioSource musicSlimeBattle;

    /// <summary>
    /// fGearRoutine keeps cycling only while both of these flags are false.
    /// </summary>
    private bool mExited = false;
    private bool mFailed = false;

    /// <summary>
    /// A fixed world rotation for every grab controller, reapplied each fixed step so the grab
    /// controllers do not take on their gear's turn.
    /// </summary>
    private Quaternion uprightAngle;
    
    private List< Transform > mTransformGears = new List< Transform >();
    private List< Transform > mTransformGrabControllers = new List< Transform >();
    /// <summary>
    /// Index of the current 135-degree segment, from 0 to 7. Eight segments make 1080 degrees,
    /// three full turns, so wrapping back to 0 lands on the same visual angle.
    /// </summary>
    private int mGearCase;
    /// <summary>
    /// Progress through the current segment, from 0 to 1; it is reset to 0 when a segment
    /// completes.
    /// </summary>
    private float mGearLerp;
    private bool mGearsMove = false;
    private List< AudioSource > mGearAudioSources = new List< AudioSource >();

    /// <summary>
    /// Together with the next two fields, these are timings in seconds: the wait before the first
    /// move, the length of each move phase and the rest between moves. One cycle lasts 3 + 1.5 =
    /// 4.5 s.
    /// </summary>
    private float mGearInitialDelay = 2.0f;
    private float mGearsOnInterval  = 3.0f;
    private float mGearsOffInterval = 1.5f;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        DemoInGameGUI.princeHasSword = true;
        
        triggerStart.OnTriggerEntered       += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        triggerUpperBats.OnTriggerEntered   += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        triggerGlass.OnTriggerEntered       += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        triggerHintExit.OnTriggerEntered    += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        triggerExit.OnTriggerEntered        += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        triggerFail.OnTriggerEntered        += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        // The lower bat zone has its own enter and exit handlers, so its spawners stop when the
        // player leaves.
        triggerLowerBats.OnTriggerEntered   += new System.EventHandler<System.EventArgs>( fLowerBatTriggerEntered );
        triggerLowerBats.OnTriggerExited    += new System.EventHandler<System.EventArgs>( fLowerBatTriggerExited );

        uprightAngle = Quaternion.Euler( new Vector3( 0.0f, 90.0f, 0.0f ) );

        Transform t;

        foreach( GameObject gear in gears )
        {
            t = gear.transform;
            mTransformGears.Add( t );

            // gear1 and gear5 start with an extra -45 degree z turn; FixedUpdate keeps that offset
            // through rotationSmall.
            if( gear.name == "gear1" || gear.name == "gear5" )
            {
                t.rotation = Quaternion.Euler( new Vector3( 0.0f, 180.0f, -45.0f ) );
            }
            else
            {
                t.rotation = Quaternion.Euler( new Vector3( 0.0f, 180.0f, 0.0f ) );
            }

            // Grab controllers are collected from each gear's children at any depth and snapped
            // upright.
            tGrabController[] grabControllers = gear.GetComponentsInChildren< tGrabController >();

            foreach( tGrabController gc in grabControllers )
            {
                t = gc.transform;
                t.rotation = uprightAngle;
                mTransformGrabControllers.Add( t );
            }
        }

        foreach( Transform gear in gearsBackgroundLeft )
        {
            gear.rotation = Quaternion.Euler( new Vector3( 0.0f, 180.0f, 0.0f ) );
        }

        foreach( Transform gear in gearsBackgroundRight )
        {
            gear.rotation = Quaternion.Euler( new Vector3( 0.0f, 180.0f, 0.0f ) );
        }

        // Each child audio source is lowered slightly in pitch and quieted, then kept for the on
        // and off routines.
        AudioSource[] gearSrcs = gearAudioSources.GetComponentsInChildren< AudioSource >();

        foreach( AudioSource gearSrc in gearSrcs )
        {
            mGearAudioSources.Add( gearSrc );
            gearSrc.pitch   = 0.85f;
            gearSrc.volume  = 0.25f;
        }

    }

    protected void FixedUpdate()
    {
        if( mGearsMove )
        {
            float gearRotation = 0.0f;

            // Clamping lets the last increment overshoot 1 and still land exactly on the segment
            // end on the next step, which the equality test below relies on. With a 0.02 s fixed
            // step, each step adds 0.02 / 3 ≈ 0.0067. After about 150 steps (3 s), the value
            // passes 1, is clamped to 1 and the segment finishes.
            mGearLerp = Mathf.Clamp01( mGearLerp );

            // Each case eases from one multiple of 135 to the next; for example, case 2 at
            // mGearLerp 0.5 gives 337.5 degrees. An index outside 0 to 7 would leave gearRotation
            // at 0.
            switch( mGearCase )
            {
                case 0:
                {
                    gearRotation = Mathf.SmoothStep( 0.0f, 135.0f, mGearLerp );
                }
                break;
                case 1:
                {
                    gearRotation = Mathf.SmoothStep( 135.0f, 270.0f, mGearLerp );
                }
                break;
                case 2:
                {
                    gearRotation = Mathf.SmoothStep( 270.0f, 405.0f, mGearLerp );
                }
                break;
                case 3:
                {
                    gearRotation = Mathf.SmoothStep( 405.0f, 540.0f, mGearLerp );
                }
                break;
                case 4:
                {
                    gearRotation = Mathf.SmoothStep( 540.0f, 675.0f, mGearLerp );
                }
                break;
                case 5:
                {
                    gearRotation = Mathf.SmoothStep( 675.0f, 810.0f, mGearLerp );
                }
                break;
                case 6:
                {
                    gearRotation = Mathf.SmoothStep( 810.0f, 945.0f, mGearLerp );
                }
                break;
                case 7:
                {
                    gearRotation = Mathf.SmoothStep( 945.0f, 1080.0f, mGearLerp );
                }
                break;
            }

            // Left gears and right background gears turn in opposite z directions by the same
            // amount. The small gears keep their -45 degree offset, so at gearRotation 0 every
            // gear matches the pose set in Start.
            Quaternion rotationLeft     = Quaternion.Euler( new Vector3( 0.0f, 180.0f, -gearRotation ) );
            Quaternion rotationRight    = Quaternion.Euler( new Vector3( 0.0f, 180.0f,  gearRotation ) );
            Quaternion rotationSmall    = Quaternion.Euler( new Vector3( 0.0f, 180.0f, -gearRotation - 45.0f ) );

            foreach( Transform transform in mTransformGears )
            {
                if( transform.gameObject.name == "gear1" || transform.gameObject.name == "gear5" )
                {
                    transform.rotation = rotationSmall;
                }
                else
                {
                    transform.rotation = rotationLeft;
                }
            }

            foreach( Transform transform in gearsBackgroundLeft )
            {
                transform.rotation = rotationLeft;
            }

            foreach( Transform transform in gearsBackgroundRight )
            {
                transform.rotation = rotationRight;
            }

            // This runs after the parent gears turn, so the grab controllers keep a fixed world
            // orientation.
            foreach( Transform gc in mTransformGrabControllers )
            {
                gc.rotation = uprightAngle;
            }

            // At the segment end, movement stops until fGearRoutine sets mGearsMove again, and the
            // next segment starts from where this one ended.
            if( mGearLerp == 1.0f )
            {
                mGearsMove  = false;
                mGearLerp   = 0.0f;

                ++mGearCase;
                // After case 7 (1080 degrees), the index wraps to 0 and starts again at 0 degrees,
                // which is the same angle modulo 360.
                if( mGearCase > 7.0f )
                {
                    mGearCase = 0;
                }
            }
            else
            {
                mGearLerp+= Time.fixedDeltaTime / mGearsOnInterval;
            }
        }
    }

    void fOnTriggerEntered( object sender, System.EventArgs e )
    {
        tLevelTrigger   trigger     = sender as tLevelTrigger;
        
        if( trigger == triggerStart )
        {
            StartCoroutine( fTriggerStart() );
        }
        else if( trigger == triggerFail )
        {
            StartCoroutine( fTriggerFail() );
        }
        else if( trigger == triggerUpperBats )
        {
            fTriggerUpperBats();
        }
        else if( trigger == triggerGlass )
        {
            fTriggerGlass( sender as tLevelTrigger );
        }
        else if( trigger == triggerHintExit )
        {
            fTriggerHintExit();
        }
        else if( trigger == triggerExit )
        {
            StartCoroutine( fTriggerExit() );
        }
    }

    void fLowerBatTriggerEntered( object sender, System.EventArgs e )
    {
        spawnerLowerBats1.fEnable( true );
        spawnerLowerBats2.fEnable( true );
    }

    /// <summary>
    /// Each spawner is switched off at once, but its bats are destroyed only after 1 s and only if
    /// it is still off. Stepping back in within that second keeps them.
    /// </summary>
    void fLowerBatTriggerExited( object sender, System.EventArgs e )
    {
        if( spawnerLowerBats1.fIsEnabled() )
        {
            spawnerLowerBats1.fEnable( false );

            StartCoroutine( fDelayedBatExit( spawnerLowerBats1 ) );
        }
        if( spawnerLowerBats2.fIsEnabled() )
        {
            spawnerLowerBats2.fEnable( false );

            StartCoroutine( fDelayedBatExit( spawnerLowerBats2 ) );
        }
    }

    IEnumerator fDelayedBatExit( tSlimeBatSpawner t )
    {
        yield return new WaitForSeconds( 1.0f );

        // The spawner can be destroyed during the wait, hence the null check before use.
        if( t != null && !t.fIsEnabled() )
        {
            t.fDestroyBats( true );
        }
    }

    /// <summary>
    /// The battle music starts 1 s after the trigger; the gears first move 2 s later, after
    /// fGearRoutine's own delay.
    /// </summary>
    IEnumerator fTriggerStart()
    {
        yield return new WaitForSeconds( 1.0f );
        
        StartCoroutine( fGearRoutine() );

        musicSlimeBattle.Play();
    }

    void fTriggerUpperBats()
    {
        spawnerUpperBats1.fEnable( true );
        spawnerUpperBats2.fEnable( true );
    }

    void fTriggerGlass( tLevelTrigger t )
    {
        AudioSource.PlayClipAtPoint( audioGlass, t.transform.position );
    }

    void fTriggerHintExit()
    {
    }

    IEnumerator fGearRoutine()
    {
        // mGearsMove is cleared first so that nothing moves during the initial delay. Each loop
        // then sets it for one segment: 3 s of movement, then a 1.5 s rest. FixedUpdate clears the
        // flag itself when the segment ends.
        mGearsMove = false;
        yield return new WaitForSeconds( mGearInitialDelay );
        
        // The flags are checked only once per 4.5 s cycle, so a change takes effect at the next
        // cycle boundary.
        while( !mExited && !mFailed )
        {
            mGearsMove = true;
            
            StartCoroutine( fGearAudioOnRoutine() );
            yield return new WaitForSeconds( mGearsOnInterval );
            
            StartCoroutine( fGearAudioOffRoutine() );
            yield return new WaitForSeconds( mGearsOffInterval );
        }
    }
    
    IEnumerator fGearAudioOnRoutine()
    {
        foreach( AudioSource gearSrc in mGearAudioSources )
        {
            gearSrc.clip = audioGearsOn;
            gearSrc.Play();
        }

        // Every source switches to the turning clip after three quarters of the start clip has
        // played, so the turning sound begins before the start sound would end.
        yield return new WaitForSeconds( audioGearsOn.length * 0.75f );

        foreach( AudioSource gearSrc in mGearAudioSources )
        {
            gearSrc.clip = audioGearsTurning;
            gearSrc.Play();
        }
    }

    IEnumerator fGearAudioOffRoutine()
    {
        foreach( AudioSource gearSrc in mGearAudioSources )
        {
            gearSrc.clip = audioGearsOff;
            gearSrc.Play();
        }

        // Every source is silenced once the full length of the stop clip has passed.
        yield return new WaitForSeconds( audioGearsOff.length );

        foreach( AudioSource gearSrc in mGearAudioSources )
        {
            gearSrc.Stop();
        }
    }
}
