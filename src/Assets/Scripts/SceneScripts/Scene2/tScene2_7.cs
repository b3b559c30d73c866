/*
 * Runs a garden room with a slime lever, queen and knight triggers, and king enemies. Start routes
 * six level triggers to one dispatcher, hooks the lever, and subscribes to the kill event of every
 * enemy in KingEnemies. Cinematic mode is on from Start until 3 s after the intro trigger. A kill
 * made while the prince is grabbing shows the king-attack tutorial. The knight trigger plays the
 * puddle's scale tween, and the lever slides the slime gate aside and then hides the garden-court
 * tutorial trigger.
 */
using System;
using System.Collections;
using UnityEngine;
[UnityEngine.AddComponentMenu("SceneScripts/Act 2/tScene2_7")]
public class tScene2_7 : tSceneScript
{
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerIntro;
    public tLevelTrigger triggerQueen;
    public tLevelTrigger triggerQueenExit;
    public tLevelTrigger triggerKnight;
    /// <summary>
    /// Not hooked to any handler here; it is only deactivated once the slime gate has moved.
    /// </summary>
    public tTutorialTrigger triggerGardenCourtGate;

    public GameObject KnightPuddle;
    public tLeverController SlimeLever;
    public GameObject SlimeGate;

    public AudioSource MusicPrinceChallenge;
    public AudioSource musicStingPuzzle;

    /// <summary>
    /// Each element's kill event is subscribed in Start.
    /// </summary>
    public tSlimeCharacterLogic[] KingEnemies;

    public Texture2D headQueen;

    protected override void Start()
    {
        base.Start();
		
        triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerIntro.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerQueen.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        triggerQueenExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerKnight.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        SlimeLever.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);

        foreach (tSlimeCharacterLogic k in KingEnemies)
        {
            k.OnEnemyKill += new EventHandler<EventArgs>(fOnKingEnemyKilled);
        }
		

        fSetCinematicModeEnabled(true);
    }

    private void fOnTriggerEntered(object sender, EventArgs e)
    {
        tLevelTrigger triggerObj = sender as tLevelTrigger;

        // triggerStart is tested in its own if, outside the else-if chain below. If one trigger
        // were assigned to both triggerStart and another field, both coroutines would start.
        if (triggerObj == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }

        if (triggerObj == triggerIntro)
        {
            StartCoroutine(fTriggerIntro());
        }
        else if (triggerObj == triggerQueen)
        {
            StartCoroutine(fTriggerQueen());
        }
        else if(triggerObj == triggerQueenExit)
        {
            StartCoroutine(fTriggerQueenExit());
        }
        else if (triggerObj == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
        else if(triggerObj == triggerKnight)
        {
            // Plays the puddle's TweenScale forward each time the knight trigger is entered.
            KnightPuddle.GetComponent<TweenScale>().Play(true);
        }
    }

    private void fOnLeverPulled(object sender, EventArgs e)
    {
        // Each pull starts a new slide from wherever the gate is at that moment, so a second pull
        // moves it another 3.2 units.
        StartCoroutine(fLeverPulled());
    }

    private void fOnKingEnemyKilled(object sender, EventArgs e)
    {
		// The tutorial shows only if the prince is grabbing at the moment of the kill.
		if(tGame.Instance.Prince.IsGrabbing)
		{
        	tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKingAttack", true);
		}
    }

    private IEnumerator fTriggerStart()
    {
        yield return new WaitForSeconds(1.0f);

        yield return new WaitForSeconds(1.0f);
    }

    private IEnumerator fTriggerIntro()
    {
        yield return new WaitForSeconds(3.0f);
        // Cinematic mode, turned on in Start, ends 3 s after the intro trigger.
        fSetCinematicModeEnabled(false);
    }

    private IEnumerator fTriggerQueen()
    {
        yield return new WaitForSeconds(1.0f);
    }

    private IEnumerator fTriggerQueenExit()
    {
        yield return new WaitForSeconds(1.0f);

        yield return new WaitForSeconds(1.0f);
    }

    private IEnumerator fLeverPulled()
    {
        // The gate slides 3.2 units in +x over about 2 s, because lerp grows by deltaTime/2 each
        // frame.
        musicStingPuzzle.Play();

        float lerp = 0.0f;
        Vector3 startPosition = SlimeGate.gameObject.transform.position;
        Vector3 endPosition = startPosition + new Vector3(3.2f, 0.0f, 0.0f);

        lerp = 0.0f;
        while (lerp < 1.0f)
        {
            SlimeGate.gameObject.transform.position = Vector3.Lerp(startPosition, endPosition, lerp);
            lerp += Time.deltaTime / 2;
            yield return null;
        }

        // The tutorial trigger is optional; when present it is deactivated after the slide so it
        // no longer fires.
        if (triggerGardenCourtGate != null)
            triggerGardenCourtGate.gameObject.SetActive(false);
    }
}
