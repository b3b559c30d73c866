/*
 * Scripts a boss encounter with an intro cutscene when play begins, hint dialogues tied to a
 * trigger and a lever, and a defeat sequence that ends the level. Start wires all three level
 * triggers to one dispatcher that compares the sender against the trigger fields. It also sends
 * both the brute spawner's all-dead event and the bubble's death event to the same defeat
 * coroutine. Cinematic mode is switched on in Start and stays on until one of the two intro
 * coroutines finishes. The outro cutscene is a separate entry point that waits for its tutorial to
 * close and then loads the level map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// tScene2_15
/// </summary>
[AddComponentMenu("SceneScripts/Act 2/tScene2_15")]
public class tScene2_15 : tSceneScript
{
    public GameObject    WindTube;
    public GameObject    SidneySlime;
    public GameObject    SwordTell;
    public GameObject    SydneyBarrier;
    public GameObject    FadeToBlack;
    public tCameraShot   SydneyCam;
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerFail;
    public tLevelTrigger triggerCathedralHint01;
    public tSlimeTemp    SlimeBubble;
    public tSpawnerLogic spawnerBrute;
    public AudioSource   musicSlimeTheme;
    public AudioSource   musicSlimeBattle;
    public AudioSource   musicCutscene;
    public tLeverController WindLever;

    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // All three triggers share fOnTriggerEntered, which tells them apart by comparing the
        // sender to each field.
        triggerStart.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
        triggerFail.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
        triggerCathedralHint01.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);

        // Killing every spawned enemy and popping the bubble both lead to the same defeat
        // sequence.
        spawnerBrute.OnAllEnemiesDead += new System.EventHandler<System.EventArgs>(fOnAllEnemiesDead);
        WindLever.OnLeverPull += new System.EventHandler<System.EventArgs>(fOnLeverPulled);
        SlimeBubble.OnSlimeDeath += new System.EventHandler<System.EventArgs>(fOnBubblePopped);

        // The intro begins at once rather than waiting for triggerStart; entering triggerStart
        // later starts it again.
        StartCoroutine(fTriggerStart());
        // Cinematic mode stays on until fTriggerStart or fDeactivateSydneyBarrier turns it off at
        // the end of the intro.
        fSetCinematicModeEnabled(true);
    }

    public override void fShowCutscene()
    {
        StartCoroutine(fActTwoOutroScene());
    }

    IEnumerator fActTwoOutroScene()
    {
        tGame gameInstance = tGame.Instance;
        gameInstance.MenuFramework.TutorialController.fShowTutorial(
            "Act2EndCutScene",
            true);

        FadeToBlack.SetActive(true);

        // The cutscene music source is optional; without it, the fade and tutorial still run.
        if (musicCutscene != null)
        {
            musicCutscene.Play();
        }

        // Polls once per frame, so the level map loads only after the tutorial reports finished,
        // plus the 0.2 s pause below.
        while (!gameInstance.MenuFramework.TutorialController.fCurrentTutorialFinished())
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);

        gameInstance.fLoadScene("LevelMap");
    }

    /// <summary>
    /// fOnTriggerEntered
    /// </summary>
    void fOnTriggerEntered(object sender, System.EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;

        if (trigger == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
        else if (trigger == triggerFail)
        {
            StartCoroutine(fTriggerFail());
        }
        else if (trigger == triggerCathedralHint01)
        {
            tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialCathedralHint01", true);
        }
    }

    void fOnAllEnemiesDead(object sender, System.EventArgs e)
    {
        StartCoroutine(fBossDefeated());
    }

    void fOnLeverPulled(object sender, System.EventArgs e)
    {
        WindTube.SetActive(true);
        tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialCathedralHint02", true);
        // Disabling the first hint trigger keeps hint 01 from showing again once the lever has led
        // to hint 02.
        triggerCathedralHint01.gameObject.SetActive(false);
    }

    void fOnBubblePopped(object sender, System.EventArgs e)
    {
        StartCoroutine(fBossDefeated());
    }

    IEnumerator fTriggerStart()
    {
        musicSlimeTheme.Play();

        // The long intro plays only while this dialogue flag is unset; otherwise the barrier drops
        // after a shorter wait with no dialogue. On the long path the barrier opens after 0.1 + 5
        // + 1 + 2 + 1 = 9.1 s.
        if (!tGame.Instance.Player.fGetFlag("MiniTutorialCathedralDialogue01"))
        {
            yield return new WaitForSeconds(0.1f);

            //Cutscene Time
            tGame.Instance.Prince.fSetInputEnabled(false);

            yield return new WaitForSeconds(5f);

            // The slime's camera shot is pushed here and removed again before input returns, so
            // the shot does not outlast the cutscene.
            tGame.Instance.CameraLogic.fAddShot(SidneySlime.GetComponent<tCameraShot>());
            yield return new WaitForSeconds(1f);
            tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialCathedralDialogue01", true);
            SidneySlime.GetComponent<Animation>().Blend("SidneySlimeTauntAnnotated");

            yield return new WaitForSeconds(2f);
            SidneySlime.GetComponent<Animation>().Blend("SidneySlimeIdleAnnotated");
            yield return new WaitForSeconds(1f);
            SydneyBarrier.SetActive(false);

            tGame.Instance.CameraLogic.fRemoveShot(SidneySlime.GetComponent<tCameraShot>());
            tGame.Instance.Prince.fSetInputEnabled(true);
            fSetCinematicModeEnabled(false);
        }
        else
        {
            // Input is locked for 0.1 + 5.75 = 5.85 s, and then the barrier drops and cinematic
            // mode ends.
            StartCoroutine(fDeactivateSydneyBarrier());
        }
    }

    private IEnumerator fDeactivateSydneyBarrier()
    {
        yield return new WaitForSeconds(0.1f);
        tGame.Instance.Prince.fSetInputEnabled(false);

        yield return new WaitForSeconds(5.75f);

        tGame.Instance.Prince.fSetInputEnabled(true);
        SydneyBarrier.SetActive(false);
        fSetCinematicModeEnabled(false);
    }

    IEnumerator fBossDefeated()
    {
        fStopLevelTime();

        tGame.Instance.Prince.fMakeFall();
        tGame.Instance.Prince.fSetInputEnabled(false);

        yield return new WaitForSeconds(0.1f);
        SwordTell.SetActive(false);

        SidneySlime.GetComponent<Animation>().Blend("SidneySlimeShieldHitAnnotated");
        yield return new WaitForSeconds(1.3f);
        SidneySlime.GetComponent<Animation>().Blend("SidneySlimeWeakIdleAnnotated");
        tGame.Instance.CameraLogic.fAddShot(SydneyCam);
        yield return new WaitForSeconds(1f);

        tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialCathedralDialogue02", false);

        // lerp grows by Time.deltaTime / 3 each frame, so the move takes about 3 s. At 60 fps,
        // each frame adds about 0.0056, which moves the slime about 0.067 units per axis.
        float lerp = 0.0f;

        Vector3 startPosition = SidneySlime.transform.position;
        // The target is offset by +12 on x, y and z from where the slime stands, so it drifts
        // diagonally away.
        Vector3 endPosition = startPosition + new Vector3(12.0f, 12.0f, 12.0f);

        while (lerp < 1.0f)
        {
            SidneySlime.transform.position = Vector3.Lerp(startPosition, endPosition, lerp);
            lerp += (Time.deltaTime / 3.0f);

            yield return null;
        }

        yield return new WaitForSeconds(1f);

        // The exit sequence starts only after the slime's move and a further 1 s pause.
        StartCoroutine(fTriggerExit());

        tGameCenter.fReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
    }
}
