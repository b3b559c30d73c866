/*
 * Runs the steam-lever room. Start plays or stops every particle system under ambientClouds,
 * routes all seven level triggers to one dispatcher and hooks the lever. The start trigger starts
 * the clouds following the player unless they are suppressed, and starts challenge music after 1
 * s. Any of the three fail triggers runs the inherited fail routine. The lever plays a stinger,
 * then opens the gate and enables the exit trigger.
 */
using System;
using System.Collections;
using UnityEngine;
[UnityEngine.AddComponentMenu("SceneScripts/Act 2/tScene2_4")]
public class tScene2_4 : tSceneScript
{
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerHintExit;
    public tLevelTrigger triggerFail01;
    public tLevelTrigger triggerFail02;
    public tLevelTrigger triggerFail03;
    public tLevelTrigger triggerDismissDragTutorial;

    public GameObject DragTutorial;

    public tGate gate;
    public GameObject ambientClouds;
    public tLeverController leverSteam;
    public ParticleSystem steam;

    public AudioSource musicPrinceChallenge;
    public AudioSource musicStingerPuzzle;
    public AudioClip clipSteam;

    /// <summary>
    /// Only set true inside Start's suppression branch; fTriggerStart reads it to skip the
    /// cloud-follow coroutine.
    /// </summary>
    private bool mSuppressClouds;
    private bool mLeverPulled;
    /// <summary>
    /// The cloud-follow loop runs until this becomes true.
    /// </summary>
    private bool mExited;

    protected override void Start()
    {
        base.Start();

        bool isMediumPerformanceDevice = false;

        // we're on a medium performance device; disable ambient clouds
        if (mSuppressClouds || isMediumPerformanceDevice)
        {
            mSuppressClouds = true;

            // Stopping every child system hides the clouds on this path without deactivating the
            // object, which the follow routine still moves.
            ParticleSystem[] cloudsParticle = ambientClouds.GetComponentsInChildren<ParticleSystem>() as ParticleSystem[];

            foreach (ParticleSystem s in cloudsParticle)
            {
                s.Stop();
            }
        }
        else
        {
            ParticleSystem[] cloudsParticle = ambientClouds.GetComponentsInChildren<ParticleSystem>() as ParticleSystem[];

            foreach (ParticleSystem s in cloudsParticle)
            {
                s.Play();
            }
        }

        DemoInGameGUI.princeHasSword = true;

        triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerHintExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerFail01.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerFail02.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerFail03.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerDismissDragTutorial.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        leverSteam.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);
    }

    /// <summary>
    /// Three separate fail fields feed the same fail coroutine, so any number of fail volumes share
    /// one behaviour.
    /// </summary>
    private void fOnTriggerEntered(object sender, EventArgs e)
    {
        tLevelTrigger triggerObj = sender as tLevelTrigger;

        if (triggerObj == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
        else if (triggerObj == triggerHintExit)
        {
            fTriggerHintExit();
        }
        else if (triggerObj == triggerFail01)
        {
            StartCoroutine(fTriggerFail());
        }
        else if (triggerObj == triggerFail02)
        {
            StartCoroutine(fTriggerFail());
        }
        else if (triggerObj == triggerFail03)
        {
            StartCoroutine(fTriggerFail());
        }
        else if (triggerObj == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
        else if (triggerObj == triggerDismissDragTutorial)
        {
            StartCoroutine(fDismissDragTutorial());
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

    private IEnumerator fDismissDragTutorial()
    {
        // Waits one frame before hiding the drag tutorial.
        yield return null;

        DragTutorial.SetActive(false);
    }

    private IEnumerator fTriggerStart()
    {
        if (!mSuppressClouds)
        {
            StartCoroutine(fAmbientCloudsRoutine());
        }

        yield return new WaitForSeconds(1.0f);

        musicPrinceChallenge.Play();
    }

    private void fTriggerHintExit()
    {

    }

    private IEnumerator fLeverPulled()
    {
        // The stinger runs first, and the gate opens 0.5 s after it.
        fPlayStinger(musicPrinceChallenge, musicStingerPuzzle);

        yield return new WaitForSeconds(0.5f);

        gate.fOpen();
        // The exit trigger is enabled in this class only here, together with the gate opening.
        triggerExit.fEnable(true);

        yield return new WaitForSeconds(cWaitForInGameScreenPush);
    }

    /// <summary>
    /// Each frame places the clouds 10 units ahead of the player in x at the player's height, with
    /// z fixed at -2, until mExited is true.
    /// </summary>
    private IEnumerator fAmbientCloudsRoutine()
    {
        Transform ambientCloudsTransform = ambientClouds.transform;
        Transform playerTransform = mPlayerController.transform;

        if (ambientClouds != null)
        {
            while (!mExited)
            {
                ambientCloudsTransform.position = new Vector3(playerTransform.position.x + 10.0f, playerTransform.position.y, -2);
                yield return null;
            }
        }
    }
}
