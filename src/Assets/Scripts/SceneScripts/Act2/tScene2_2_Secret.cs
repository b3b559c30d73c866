/*
 * Runs a level with windmills that turn constantly, zone-based bat spawners, several fail triggers
 * and a cloud layer that follows the player. Start plays or stops the cloud emitters and hooks
 * each trigger group to its own handler. It also records the windmill and grab-controller
 * transforms and sets mWindmillsRotate, which FixedUpdate reads every fixed step to turn the
 * windmills while holding the grab controllers steady. Each bat zone enables its spawner on entry
 * and disables it on exit, with a delayed clean-up. The intro cinematic plays only when the global
 * GUI reports that the level was not reloaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("SceneScripts/Act 2/tScene2_2_Secret")]
public class tScene2_2_Secret : tSceneScript
{
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerIntro;
    public tLevelTrigger[] triggerFail;
    public tLevelTrigger triggerBats1;
    public tLevelTrigger triggerBats2;
    public tLevelTrigger triggerBats3;
    public GameObject[] windmills;
    public tSlimeBatSpawner spawnerBats1;
    public tSlimeBatSpawner spawnerBats2;
    public tSlimeBatSpawner spawnerBats3;
    public GameObject ambientClouds;
    public AudioSource musicPrinceIngame;

    private bool mExited = false;
    private bool mFailed = false;
    /// <summary>
    /// When true, Start stops every cloud emitter and does not start the cloud-following routine.
    /// </summary>
    private bool mSuppressClouds = false;

    // Members for rotating the windmills.
    private Vector3     mTurnRate;
    /// <summary>
    /// A world rotation forced onto every grab controller each fixed step, so the grab controllers
    /// stay level while their windmill turns.
    /// </summary>
    private Quaternion  mWindmillGrabNodeOrientation;
    private bool        mWindmillsRotate = false;
    private List< Transform >   mWindmillTransforms = new List< Transform >();
    private List< Transform >   mWindmillGrabControllerTransforms = new List< Transform >();

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        DemoInGameGUI.princeHasSword = true;

        if( mSuppressClouds == true )
        {
            mSuppressClouds = true;

            // GetComponentsInChildren includes ambientClouds itself as well as its children at any
            // depth.
            foreach( ParticleSystem smokeEmitter in ambientClouds.GetComponentsInChildren< ParticleSystem >() )
            {
                smokeEmitter.Stop();
            }
        }
        else
        {
            foreach( ParticleSystem smokeEmitter in ambientClouds.GetComponentsInChildren< ParticleSystem >() )
            {
                smokeEmitter.Play();
            }
        }

        triggerStart.OnTriggerEntered += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );

        triggerIntro.OnTriggerEntered += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );
        triggerExit.OnTriggerEntered += new System.EventHandler<System.EventArgs>( fOnTriggerEntered );

        // Every fail trigger in the array leads to the same fail coroutine, so the array can hold
        // any number of triggers, including none.
        foreach( tLevelTrigger fail in triggerFail )
        {
            fail.OnTriggerEntered += new System.EventHandler<System.EventArgs>( fOnFailTriggerEntered );
        }

        triggerBats1.OnTriggerEntered += new System.EventHandler<System.EventArgs>( fOnBatTriggerEntered );
        triggerBats1.OnTriggerExited  += new System.EventHandler<System.EventArgs>( fOnBatTriggerExited  );

        triggerBats2.OnTriggerEntered += new System.EventHandler<System.EventArgs>( fOnBatTriggerEntered );
        triggerBats2.OnTriggerExited  += new System.EventHandler<System.EventArgs>( fOnBatTriggerExited  );

        triggerBats3.OnTriggerEntered += new System.EventHandler<System.EventArgs>( fOnBatTriggerEntered );
        triggerBats3.OnTriggerExited  += new System.EventHandler<System.EventArgs>( fOnBatTriggerExited  );

        mWindmillGrabNodeOrientation = Quaternion.Euler( new Vector3( 0.0f, 90.0f, 0.0f ) );

        foreach( GameObject windmill in windmills )
        {
            // windmill6 starts turned 45 degrees about z; the other windmills keep their scene
            // rotation.
            if( windmill.name == "windmill6" )
            {
                windmill.transform.rotation = Quaternion.Euler( 0.0f, 0.0f, 45.0f );
            }
            
            mWindmillTransforms.Add( windmill.transform );

            tGrabController[] grabControllers = windmill.GetComponentsInChildren< tGrabController >();

            foreach( tGrabController grabController in grabControllers )
            {
                Transform t = grabController.gameObject.transform;
                mWindmillGrabControllerTransforms.Add( t );
                t.rotation = mWindmillGrabNodeOrientation;
            }
        }

        // At 45 degrees per second with a 0.02 s fixed step, each windmill turns 0.9 degrees per
        // step, and a full turn takes 8 s.
        mTurnRate           = 45.0f * Vector3.forward;
        mWindmillsRotate    = true;

        if( !mSuppressClouds )
        {
            StartCoroutine( fAmbientCloudsRoutine() );
        }
    }

    protected void FixedUpdate()
    {
        if( mWindmillsRotate )
        {
            foreach( Transform windmill in mWindmillTransforms )
            {
                // Rotating in world space makes every windmill turn about the same world z axis,
                // whatever its own orientation.
                windmill.Rotate( mTurnRate * Time.fixedDeltaTime, Space.World );
            }

            foreach( Transform grabController in mWindmillGrabControllerTransforms )
            {
                grabController.rotation = mWindmillGrabNodeOrientation;
            }
        }
    }
    
    void fOnTriggerEntered( object sender, System.EventArgs e )
    {
        tLevelTrigger   trigger     = sender as tLevelTrigger;
        
        // This is a separate if rather than part of the chain below, so the intro and exit checks
        // still run after it.
        if( trigger == triggerStart )
        {
            StartCoroutine( fTriggerStart() );
        }

        if( trigger == triggerIntro )
        {
            StartCoroutine( fTriggerIntro() );
        }
        else if( trigger == triggerExit )
        {
            StartCoroutine( fTriggerExit() );
        }
    }

    void fOnFailTriggerEntered( object sender, System.EventArgs e )
    {
        StartCoroutine( fTriggerFail() );
    }

    void fOnBatTriggerEntered( object sender, System.EventArgs e )
    {
        tLevelTrigger   trigger     = sender as tLevelTrigger;
        
        if( trigger == triggerBats1 )
        {
            // Only a spawner that is currently off is enabled.
            if( !spawnerBats1.fIsEnabled() )
            {
                spawnerBats1.fEnable( true );
            }
        }
        else if( trigger == triggerBats2 )
        {
            if( !spawnerBats2.fIsEnabled() )
            {
                spawnerBats2.fEnable( true );
            }
        }
        else if( trigger == triggerBats3 )
        {
            if( !spawnerBats3.fIsEnabled() )
            {
                spawnerBats3.fEnable( true );
            }
        }
    }

    /// <summary>
    /// The zone's spawner is disabled at once. Its bats are removed 1 s later only if the spawner
    /// is still off by then, so re-entering within that second keeps them.
    /// </summary>
    void fOnBatTriggerExited( object sender, System.EventArgs e )
    {
        tLevelTrigger   trigger     = sender as tLevelTrigger;
        
        if( trigger == triggerBats1 )
        {
            spawnerBats1.fEnable( false );
            
            StartCoroutine( fDelayedBatExit( spawnerBats1 ) );
        }
        else if( trigger == triggerBats2 )
        {
            spawnerBats2.fEnable( false );
            
            StartCoroutine( fDelayedBatExit( spawnerBats2 ) );
        }
        else if( trigger == triggerBats3 )
        {
            spawnerBats3.fEnable( false );
            
            StartCoroutine( fDelayedBatExit( spawnerBats3 ) );
        }
    }

    IEnumerator fDelayedBatExit( tSlimeBatSpawner t )
    {
        yield return new WaitForSeconds( 1.0f );

        // The null check covers a spawner that is destroyed during the wait.
        if( t != null && !t.fIsEnabled() )
        {
            t.fDestroyBats( true );
        }
    }

    IEnumerator fTriggerStart()
    {
        yield return new WaitForSeconds( 1.0f );

        musicPrinceIngame.Play();
    }

    IEnumerator fTriggerIntro()
    {
        tDemoGlobalGUI gui = fGetGlobalGUI();

        // The 4 s cinematic is skipped when there is no global GUI or when the level was reloaded.
        if( gui != null && !gui.mLevelReloaded )
        {
            fSetCinematicModeEnabled( true );

            yield return new WaitForSeconds( 4.0f );

            fSetCinematicModeEnabled( false );
        }
    }

    IEnumerator fAmbientCloudsRoutine()
    {
        Transform ambientCloudsTransform    = ambientClouds.transform;
        Transform playerTransform           = mPlayerController.transform;
        
        if( ambientClouds != null )
        {
            // The clouds are repositioned once per frame until mExited or mFailed becomes true.
            while( !mExited && !mFailed )
            {
                // The clouds sit 10 units ahead of the player in x, at the player's height, on a
                // fixed z of -2.
                ambientCloudsTransform.position = new Vector3( playerTransform.position.x + 10.0f,
                                                               playerTransform.position.y,
                                                               -2.0f );
                yield return null;
            }
        }
    }
}
