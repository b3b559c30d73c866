/*
 * Runs the room where the prince wakes the knight, gains the sword power and opens the gates with
 * a lever. Start routes the level triggers, the touch input on the knight and the lever to
 * handlers, then branches on the saved "MiniTutorialKnightTalk03" flag, which is the same key the
 * cutscene later passes to fShowTutorial. On a first visit the knight waits for a tap, and a slime
 * death swaps the sword hint for the lever hint. On a repeat visit the knight and tutorial props
 * are hidden, and grunt waves 3 to 6 are armed only after waves 1 and 2 report their enemies dead.
 * The cutscene and the gate sequence are coroutines timed by fixed waits and per-frame lerps.
 */
using System;
using System.Collections;
using UnityEngine;
[UnityEngine.AddComponentMenu("SceneScripts/Act 2/tScene2_3")]
public class tScene2_3 : tSceneScript
{
    public tLevelTrigger triggerStart;
    public tLevelTrigger triggerEnter;

    public tLeverController leverShutter;
    public tSlimeTemp slimeShutter;
    public tGate shutter;

    public tPath pathShutter;
    public tPath pathKnight;

    public GameObject TopGateLeft;
    public GameObject TopGateRight;

    public GameObject SideGate;

    public GameObject TopGateCollision;
    public GameObject SideGateCollision;
    public GameObject spawnerReturnEnemy1;
    public GameObject spawnerReturnEnemy2;
    public GameObject spawnerReturnEnemy3;
    public GameObject spawnerReturnEnemy4;

    public GameObject LockedAbility01;
    public GameObject SwordAbility01;
    public GameObject LockedAbility02;
    public GameObject SwordAbility02;

    public GameObject KnightAwakeFX;
    public GameObject KnightVanishFX;

	public GameObject TapText;
	public GameObject TapGlove;
    public GameObject Knight;
    public GameObject SwordText;
    public GameObject SwordHint;
    public GameObject LeverText;
    public GameObject LeverHint;
    public GameObject UpHint;
	public GameObject UpArrow;
	public GameObject RepeatVisitsSwords;
    public tCameraShot KnightCam;
	public tSpawnerLogic KnightEventGrunt01;
    public tSpawnerLogic KnightEventGrunt02;
    public tSpawnerLogic KnightEventGrunt03;
    public tSpawnerLogic KnightEventGrunt04;
    public tSpawnerLogic KnightEventGrunt05;
    public tSpawnerLogic KnightEventGrunt06;
    public GenericTouchInputScript SwordUnlockTrigger;
    public tAmbientAudioTrigger ambientAudio;

    // audio/soundtrack
    public AudioSource musicPrinceExploration;
    public AudioSource musicPrinceChallenge;
    public AudioSource musicStingPuzzle;

	public Animation KnightAnims;
    /// <summary>
    /// Set on the first lever event so the gate sequence runs at most once per scene load.
    /// </summary>
    private bool mLeverPulled;
	/// <summary>
	/// Read once in Start and used only there to choose the first-visit or repeat-visit setup.
	/// </summary>
	private bool mSwordPreviouslyObtained;
	/// <summary>
	/// Counts OnAllEnemiesDead events from grunt spawners 1 and 2; it is only subscribed on a
	/// repeat visit.
	/// </summary>
	private int NonTutorialGruntsDead;

    protected override void Start()
    {
        base.Start();

        // Set on entry whichever branch below runs, so the in-game GUI treats the prince as armed
        // in this room.
        DemoInGameGUI.princeHasSword = true;

        triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerEnter.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

		SwordUnlockTrigger.OnInputDetected += new EventHandler<EventArgs>(fKnightEventStart);
		
		// triggerExit comes from tSceneScript and goes through the same dispatcher, which tells
		// triggers apart by comparing the sender against each field.
		triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

        leverShutter.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);
		
		musicPrinceExploration.Play();
		
		mSwordPreviouslyObtained = tGame.Instance.Player.fGetFlag("MiniTutorialKnightTalk03");
			
		if(mSwordPreviouslyObtained)
		{
			Knight.SetActive(false);
			TapText.SetActive(false);
			TapGlove.SetActive(false);
			SwordUnlockTrigger.gameObject.SetActive(false);
			
			SwordHint.SetActive(false);
            SwordText.SetActive(false);

			KnightEventGrunt01.OnAllEnemiesDead += new EventHandler<EventArgs>(fNonTutorialGruntDead);
			KnightEventGrunt02.OnAllEnemiesDead += new EventHandler<EventArgs>(fNonTutorialGruntDead);
			
			RepeatVisitsSwords.SetActive(true);
			// On a repeat visit waves 1 and 2 are armed at once with the prince as tripper,
			// instead of partway through the knight cutscene.
			KnightEventGrunt01.fSetTripper(tGame.Instance.Prince.gameObject);
			KnightEventGrunt02.fSetTripper(tGame.Instance.Prince.gameObject);
		}
		else
		{
	        // First visit only: killing the shutter slime starts the short coroutine that replaces
	        // the sword prompt with the lever prompt.
	        slimeShutter.OnSlimeDeath += new EventHandler<EventArgs>(fSwordHintClear);
		}
    }

    private void fOnTriggerEntered(object sender, EventArgs e)
    {
        // A sender that is not a tLevelTrigger becomes null here and falls through every branch.
        tLevelTrigger triggerObj = sender as tLevelTrigger;

        if (triggerObj == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
        else if (triggerObj == triggerEnter)
        {
            fTriggerEnter();
        }
        else if (triggerObj == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
    }

    private void fOnLeverPulled(object sender, EventArgs e)
    {
        if (mLeverPulled == false)
        {
            mLeverPulled = true;
            StartCoroutine(fLeverPulled());
        }
    }

    private void fKnightEventStart(object sender, EventArgs e)
    {
		// Hides the tap prompt right away so it is gone while the cutscene plays.
		TapGlove.SetActive(false);
		TapText.SetActive(false);
		
		StartCoroutine(fWakeUpKnight());
    }
	
	private void fSwordHintClear(object sender, EventArgs e)
	{
		StartCoroutine(fDisableSwordHint());
	}
	
	/// <summary>
	/// Repeat visits only. The first event sets the count to 1 and does nothing; the second sets it
	/// to 2 and arms waves 3 to 6; any later event calls fSetTripper on them again.
	/// </summary>
	private void fNonTutorialGruntDead(object sender, EventArgs e)
	{
		NonTutorialGruntsDead++;
		
		if(NonTutorialGruntsDead >= 2)
		{
			KnightEventGrunt03.fSetTripper(tGame.Instance.Prince.gameObject);
			KnightEventGrunt04.fSetTripper(tGame.Instance.Prince.gameObject);
			KnightEventGrunt05.fSetTripper(tGame.Instance.Prince.gameObject);
			KnightEventGrunt06.fSetTripper(tGame.Instance.Prince.gameObject);
		}
		
	}

    private IEnumerator fTriggerStart()
    {
		
        yield return null;
    }
	
	/// <summary>
	/// The sword prompt goes after 0.1 s and the lever prompt appears 0.2 s later, about 0.3 s
	/// after the slime dies.
	/// </summary>
	private IEnumerator fDisableSwordHint()
    { 

        yield return new WaitForSeconds(0.1f);

 
		SwordHint.SetActive(false);
		SwordText.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        LeverText.SetActive(true);
        LeverHint.SetActive(true);
    }
    private void fTriggerEnter()
    {

    }

    /// <summary>
    /// The camera shot is pushed and input turned off first, and input stays off until the end of
    /// the timeline, so the coroutine must run that far. After 0.5 s the wake animation starts, the
    /// first talk tutorial follows 3.29 s later, and waves 1 and 2 are armed 0.16 s after that.
    /// Then the spin animation and path move begin, the knight vanishes and is destroyed, the
    /// power-up menu opens, input returns, the ability pickups swap, and waves 3 to 6 arm last.
    /// </summary>
    private IEnumerator fWakeUpKnight()
    {

        tGame.Instance.CameraLogic.fAddShot(KnightCam, false);
        tGame.Instance.Prince.fSetInputEnabled(false);


        // Knight FX here
        GameObject EmpowerFX = Instantiate(KnightAwakeFX, Knight.transform.FindChild("pelvis").position, Quaternion.identity) as GameObject;
		// Parenting the effect to the pelvis bone keeps it on the knight while the animation moves
		// him.
		EmpowerFX.transform.parent = Knight.transform.FindChild("pelvis");
        yield return new WaitForSeconds(0.5f);
		
		KnightAnims.Stop();
		// Stop clears whatever clip is playing, so the blend goes from a clean state into the wake
		// clip.
		KnightAnims.Blend("KnightWakeAnnotated");
		
		yield return new WaitForSeconds(3.14f);
		
		
		yield return new WaitForSeconds(0.15f);
		
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKnightTalk01", true);
		

        yield return new WaitForSeconds(0.16f);
		
		KnightEventGrunt01.fSetTripper(tGame.Instance.Prince.gameObject);
		KnightEventGrunt02.fSetTripper(tGame.Instance.Prince.gameObject);


        yield return new WaitForSeconds(1.57f);

        KnightAnims.Stop();
        KnightAnims.Blend("KnightSpinLoopAnnotated");
		
		// The path move runs as its own coroutine with no delay and a snap to the first node. The
		// wait below uses the same cWaitForInGameScreenPush, so the vanish effect spawns about
		// when the path time has run out.
		StartCoroutine(fGameObjectPathRoutine(Knight, pathKnight, cWaitForInGameScreenPush, true, 0));
		
        yield return new WaitForSeconds(cWaitForInGameScreenPush);
		

        
		Vector3 KnightPoofOffset = new Vector3(0.5f, 0.5f, -1.0f);
        // The z offset of -1 places the puff in front of the knight.
        Instantiate(KnightVanishFX, Knight.transform.position + KnightPoofOffset, Quaternion.Euler(0, 0, 0));

		
        yield return new WaitForSeconds(0.35f);

        // The knight is destroyed 0.35 s after the puff. The camera shot is removed in the same
        // frame.
        Destroy(Knight);
        tGame.Instance.CameraLogic.fRemoveShot(KnightCam);
		
		yield return new WaitForSeconds(0.25f);
		
		// The unlock menu runs as a separate coroutine, so this timeline keeps going; input comes
		// back 0.5 s later, 0.75 s after the knight is destroyed.
		StartCoroutine(fSwordPowerUnlockMenu());
		
		yield return new WaitForSeconds(0.5f);
		

		
		tGame.Instance.Prince.fSetInputEnabled(true);
		
		Vector3 LockedPoofOffset = new Vector3(0.0f,0.0f, -1.0f);
		
		Instantiate(KnightVanishFX, LockedAbility01.transform.position + LockedPoofOffset, Quaternion.Euler(0,0,0));
		Instantiate(KnightVanishFX, LockedAbility02.transform.position + LockedPoofOffset, Quaternion.Euler(0,0,0));
		
		// Swaps the locked pickups for the sword versions behind the same puff effect used for the
		// knight.
		LockedAbility01.SetActive(false);
		LockedAbility02.SetActive(false);
		SwordAbility01.SetActive(true);
		SwordAbility02.SetActive(true);
		
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKnightTalk03", true);
		
		tGameCenter.fReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
		
		// Waves 3 to 6 are armed 0.75 s after the final talk tutorial.
		yield return new WaitForSeconds(0.75f);
		KnightEventGrunt03.fSetTripper(tGame.Instance.Prince.gameObject);
		KnightEventGrunt04.fSetTripper(tGame.Instance.Prince.gameObject);
		KnightEventGrunt05.fSetTripper(tGame.Instance.Prince.gameObject);
		KnightEventGrunt06.fSetTripper(tGame.Instance.Prince.gameObject);
    }

    /// <summary>
    /// Both gate colliders are turned off before any motion, so the way is open while the gates are
    /// still moving. The side gate rises 1.6 units over about 2 s, because lerp grows by
    /// deltaTime/2 each frame. After 1 s the top gates slide 3.2 units apart over about 2 s. The
    /// return spawners are then activated and the music switches, and the up arrow stays on for
    /// roughly 13 s in all.
    /// </summary>
    private IEnumerator fLeverPulled()
    {
        LeverText.SetActive(false);
        LeverHint.SetActive(false);

		
		UpArrow.SetActive(true);
		
        musicStingPuzzle.Play();

        float lerp = 0.0f;
        Vector3 startPositionS = SideGate.gameObject.transform.position;
        Vector3 endPositionS = startPositionS + new Vector3(0.0f, 1.6f, 0.0f);

        Vector3 startPositionTR = TopGateRight.gameObject.transform.position;
        Vector3 endPositionTR = startPositionTR + new Vector3(3.2f, 0.0f, 0.0f);

        Vector3 startPositionTL = TopGateLeft.gameObject.transform.position;
        Vector3 endPositionTL = startPositionTL - new Vector3(3.2f, 0.0f, 0.0f);

        SideGateCollision.SetActive(false);
        TopGateCollision.SetActive(false);

        while (lerp < 1.0f)
        {
            SideGate.gameObject.transform.position = Vector3.Lerp(startPositionS, endPositionS, lerp);
            lerp += Time.deltaTime / 2;
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);

        lerp = 0.0f;
        while (lerp < 1.0f)
        {
            TopGateRight.gameObject.transform.position = Vector3.Lerp(startPositionTR, endPositionTR, lerp);
            TopGateLeft.gameObject.transform.position = Vector3.Lerp(startPositionTL, endPositionTL, lerp);
            lerp += Time.deltaTime / 2;
            yield return null;
        }
		
		spawnerReturnEnemy1.SetActive(true);
		spawnerReturnEnemy2.SetActive(true);
		spawnerReturnEnemy3.SetActive(true);
		spawnerReturnEnemy4.SetActive(true);
		
        
        // Exploration music fades over 0.25 s, and the challenge track starts 1 s later so the two
        // don't overlap.
        fFadeOutAudio(musicPrinceExploration, 0.25f);

        yield return new WaitForSeconds(1.0f);

        musicPrinceChallenge.Play();

		yield return new WaitForSeconds(7.0f);
		UpArrow.SetActive(false);
    }

    /// <summary>
    /// Moves Target through the path nodes in order. Each segment is timed as mPathTime times that
    /// segment's share of pTotalLength: a 4-unit segment on a 10-unit path with mPathTime 2 takes
    /// 0.8 s. Each segment is measured from Target's current position.
    /// </summary>
    private IEnumerator fGameObjectPathRoutine(GameObject Target, tPath pathFollow, float mPathTime, bool SnapToStartNode, float WaitTimeBeforeStart)
    {
		float lerp = 0.0f;
		Transform[] pathTransforms = pathFollow.pNodeList;
		float pathTotalDistance = pathFollow.pTotalLength;
		float normalizedDistance = 1.0f;

        yield return new WaitForSeconds(WaitTimeBeforeStart);
        
        if(SnapToStartNode)
		{
			// With the snap on, the first segment has length 0. Its time is then 0, the step
			// becomes infinite and that loop ends after one frame.
			Target.transform.position = pathTransforms[0].position;
		}
		

		foreach(Transform t in pathTransforms)
		{

			normalizedDistance = ((Vector3)t.position - Target.transform.position).magnitude / pathTotalDistance;
			normalizedDistance *= mPathTime;
			lerp = 0.0f;
			Vector3 startPosition = Target.transform.position;
			
			while(lerp < 1.0f)
			{
				Target.transform.position = Vector3.Lerp(startPosition, t.position, lerp);
				
				lerp += Time.deltaTime / normalizedDistance;
				yield return null;
			}
		}
    }
	
	/// <summary>
	/// FindObjectOfType only finds an active menu, so this depends on ChangePopupMenu having
	/// brought the power-up menu into the scene in the same call.
	/// </summary>
	private IEnumerator fSwordPowerUnlockMenu()
    {
		tGame.Instance.MenuFramework.ChangePopupMenu(eMenuID.PowerUpUnlock);
		tPowerUpUnlockMenu mPowerUpUnlockMenu = FindObjectOfType(typeof(tPowerUpUnlockMenu)) as tPowerUpUnlockMenu;
		mPowerUpUnlockMenu.fUnlockPowerUp(tRoyalAbilityController.RoyalAbility.PowerUpSword);
		

		
		yield return null;
	}
}
