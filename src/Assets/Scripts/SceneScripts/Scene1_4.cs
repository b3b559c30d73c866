/*
 * Stages a queen wake-up sequence and its tutorials in an Act 1 scene. Start wires triggers, a
 * lever, a sword and a power-up spawner to handlers. On a repeat visit (player flag
 * MiniTutorialQueenTease04) it hides the demo queen, opens QueenGate and skips the tease and sword
 * steps. Otherwise triggerQueenTease enables the sword after four seconds, and pulling it runs
 * fQueenAwoken. That animates DemoQueen and starts fQueenDemo, which holds the prince at the
 * queen's grab point, then returns control, unlocks the ability and shows PowerTap. Activating the
 * power-up leads on to the drag tutorial triggers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_4")]
public class tScene1_4 : tSceneScript
{		
	
	public tLevelTrigger triggerStart						= null; 				// Standard level trigger.
	public tLevelTrigger triggerQueen						= null; 				// Standard level trigger.
	public tLevelTrigger triggerQueenDemo					= null; 				// Standard level trigger.
	public tLevelTrigger triggerDispelDrag					= null; 				// Standard level trigger.	
	public tLevelTrigger triggerSpawnDrag					= null; 				// Standard level trigger.	
	public tLevelTrigger triggerQueenTease					= null; 				// Standard level trigger.	
	
	public GameObject QueenPoof								= null;
	public GameObject SleepingQueen							= null;					// Queen Object Reference
	public GameObject QueenFollowMarker						= null;					// Queen Object Reference
	public GameObject DemoQueen								= null;
	public GameObject LockedAbility							= null;
	public GameObject QueenAbility							= null;
	public GameObject QueenAwakeFX							= null;
	public GameObject DragText								= null;
	public GameObject DragGlove								= null;	
	public GameObject PowerTap								= null;
	public GameObject QueenTap								= null;
	public GameObject LeverTap								= null;
	public GameObject RepeatVisitQueens						= null;

	public tCameraShot QueenCam								= null;
	
	public tPath pathQueen									= null; 				
	
	public tGate gate1 										= null; 				// Standard level gate.
	
	public tGate QueenGate									= null; 				// Standard level gate.

	public tLeverController leverGate1						= null; 				// Standard level lever.	
	public AudioSource musicPrinceExploration				= null;
	public AudioSource musicStingerPuzzle					= null;
	
	public AudioSource QueenSFX 							= null;
	
	public GameObject LockedExit							= null;					// Exit for Queen to Demo Trigger
	
	public LockedSword QueenUnlockTrigger					= null;					// Unlocked door for old boss mechanic;
	
	public AudioSource musicPrinceChallenge              	= null; 				
	public tPowerUpSpawner QueenSpawner						= null;					// Spawn point for powerup
	
	/// <summary>
	/// Set true by fQueenDemo only after DemoQueen is destroyed; fTriggerQueen shows its
	/// instructions only once this is true.
	/// </summary>
	private bool QueenAwake			 						= false;
	/// <summary>
	/// Loop condition for fQueenFollowPathRoutine.
	/// </summary>
	private bool QueenPathing		 						= false;
	/// <summary>
	/// Guards the lever handler so gate1's opening sequence runs once, however often OnLeverPull
	/// fires.
	/// </summary>
	private bool mLeverGate1Pulled	 						= false;
	private bool mQueenPreviouslyObtained					= false;
	
	private tRoyalAbilityController RoyalPowers				= null;					// Shortcut back to global powers controller
	public GameObject _TutorialMessageDrag					= null;

	
	protected override void Start() {
		base.Start();

		triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerQueen.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerQueenDemo.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		
		triggerSpawnDrag.OnTriggerEntered += new EventHandler<EventArgs>(fSpawnDragTutorial);
		triggerQueenTease.OnTriggerEntered += new EventHandler<EventArgs>(fLoadQueenTapSequence);
		
		leverGate1.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);

		triggerDispelDrag.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		// Entering triggerDispelDrag matches no branch in fOnTriggerEntered; only leaving it hides
		// the drag prompt.
		triggerDispelDrag.OnTriggerExited += new EventHandler<EventArgs>(fDisableDragTutorial);

		QueenSpawner.OnPowerUpActivated += new EventHandler<EventArgs>(fActivateQueenInstruction);
		
		QueenUnlockTrigger.OnSwordPulled += new EventHandler<EventArgs>(fAwakenQueen);
		
		string AnimationToPlay = "QueenSleepingAnnotated";
		DemoQueen.GetComponent<Animation>().Play(AnimationToPlay);
		
		RoyalPowers = (tRoyalAbilityController) FindObjectOfType(typeof(tRoyalAbilityController));
		
		// A set flag means the queen was obtained before. The block below then hides the demo
		// queen, sword, tap hints and tease trigger and opens QueenGate, skipping the wake
		// sequence.
		mQueenPreviouslyObtained = tGame.Instance.Player.fGetFlag("MiniTutorialQueenTease04");
		
		if (mQueenPreviouslyObtained) {
			DemoQueen.SetActive(false);
			QueenUnlockTrigger.gameObject.SetActive(false);
			QueenTap.SetActive(false);
			RepeatVisitQueens.SetActive(true);
			QueenGate.fOpen();
			LeverTap.SetActive(false);
			triggerQueenTease.gameObject.SetActive(false);
		}
		
		// Royal timers are set only on a first visit and only when a tRoyalAbilityController
		// exists in the scene.
		if (RoyalPowers && ! mQueenPreviouslyObtained) {
			RoyalPowers.fSetRoyalTimers(10,	//Queen 'Anger'
										8, //Magic 'Confusion'
										30, //Time 'Regression'
										25	); //Upside 'Illusions'	
		}

	}
	
	// triggerplanes
	private void fOnTriggerEntered(object sender,
	                               EventArgs e)
	{
		tLevelTrigger t = (sender) as tLevelTrigger;
		
		if (t == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if (t == triggerQueen)
		{
			StartCoroutine(fTriggerQueen());
		}
		else if (t == triggerQueenDemo)
		{
			StartCoroutine(fQueenDemo(false));
		}
		else if (t == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
	}

	private void fOnLeverPulled(object sender,
	                            EventArgs e)
	{
		tLeverController l = (sender) as tLeverController;
		
		// Both the sender check and the flag must pass. The flag is set before the coroutine
		// starts, so a second pull event cannot start it again.
		if (l == leverGate1 && ! mLeverGate1Pulled)
		{
			mLeverGate1Pulled = true;
			StartCoroutine(fLeverGate1Pulled());
		}
	}
	
	private void fAwakenQueen(object sender, EventArgs e)
	{
		// The clock stops and input is removed at once; fQueenDemo restores both at the end of the
		// sequence.
		fStopLevelTime();
		tGame.Instance.Prince.fSetInputEnabled(false);
		StartCoroutine(fQueenAwoken());
	}
	private void fActivateQueenInstruction(object sender, EventArgs e)
	{
		PowerTap.SetActive(false);
		// Activating triggerSpawnDrag's object lets entering it start fSpawnDragTutorial.
		triggerSpawnDrag.gameObject.SetActive(true);
	}
	
	private void fSpawnDragTutorial(object sender, EventArgs e)
	{
		DragText.SetActive(true);
		DragGlove.SetActive(true);	
		// Activating triggerDispelDrag here means its exit, which hides the prompt, can only come
		// after the prompt is shown.
		triggerDispelDrag.gameObject.SetActive(true);
		_TutorialMessageDrag.SetActive(true);
	}

	private void fDisableDragTutorial(object sender, EventArgs e)
	{
		StartCoroutine(fDragDisable());	
	}

	private void fLoadQueenTapSequence(object sender, EventArgs e)
	{
		StartCoroutine(fEnableQueenTriggers());	
	}
	
	
	private IEnumerator fEnableQueenTriggers()
	{		
		// Four seconds after the tease trigger, the sword and its tap hint appear; pulling the
		// sword leads to fAwakenQueen.
		yield return new WaitForSeconds(4.0f);
		QueenUnlockTrigger.gameObject.SetActive(true);
		QueenTap.SetActive(true);
	}

	private IEnumerator fDragDisable()
	{	
		yield return null;
		DragText.SetActive(false);
		DragGlove.SetActive(false);
	}


	private IEnumerator fTriggerStart()
    {
		// Cinematic mode covers the first four seconds, and the challenge music starts as it ends.
		fSetCinematicModeEnabled(true);
		
		yield return new WaitForSeconds(4);
        musicPrinceChallenge.Play();
		
		fSetCinematicModeEnabled(false);

    }
    	
	/// <summary>
	/// mSnapPrinceToQueen skips the glide. The triggerQueenDemo route passes false, so the prince
	/// moves from where he stands; fQueenAwoken passes true.
	/// </summary>
	private IEnumerator fQueenDemo(bool mSnapPrinceToQueen)
	{
		QueenGate.fOpen();
		
		tPrinceLogic mPrinceLogic = tGame.Instance.Prince;
		
		float lerp = 0;
		Vector3 abilityPosition = Vector3.zero;
		GameObject princeGameObject = mPlayerController.gameObject;
		Vector3 initialPrincePosition = princeGameObject.transform.position;
		
		tQueenBubbleTemp queenBubbleComponent = DemoQueen.GetComponentInChildren<tQueenBubbleTemp>();
		Transform mQueenGrabPoint = queenBubbleComponent.transformGrabPoint;

		Transform princeTransform = princeGameObject.transform;
		float duration = 0f;
        
        // Ragdoll physics stays off for the whole glide and hold, and is turned back on after it.
        mPlayerController.mPlayerRagdoll.fEnablePhysics( false);
        mPrinceLogic.fMakeFall();
		
		// The target sits 0.35 below the grab point with z forced to 0; for example, a grab point
		// at (4, 2, 1) gives (4, 1.65, 0).
		abilityPosition = new Vector3(	mQueenGrabPoint.position.x,
										mQueenGrabPoint.position.y - 0.35f,
										0.0f);

        if (!mSnapPrinceToQueen)
        {
            // lerp grows by the frame time, so the glide takes about one second (about 60 frames
            // at 60 fps). The last frame may stop short of lerp 1, which the hold loop then
            // covers.
            while (lerp < 1f)
            {
                princeGameObject.transform.position = Vector3.Lerp(initialPrincePosition, abilityPosition, lerp);
                
                lerp += Time.deltaTime;
                
                yield return null;
            }
        }
        
		// For 3.5 seconds the target is recomputed each frame, so the prince follows the grab
		// point as the queen moves and takes the queen's rotation.
		while (duration < 3.5f) {
			abilityPosition = new Vector3(	mQueenGrabPoint.position.x,
											mQueenGrabPoint.position.y - 0.35f,
											0.0f);

			princeTransform.position = abilityPosition;
			princeTransform.rotation = DemoQueen.transform.rotation;
			
            duration += Time.deltaTime;
			
			yield return null;
		}
		
		// Enable input and turn physics back on
		mPlayerController.mPlayerRagdoll.fEnablePhysics( true);
		mPrinceLogic.fSetInputEnabled(true);
		fStartLevelTimer();
		
		tGame.Instance.CameraLogic.fRemoveShot(QueenCam);     
		
		// Poof & destroy Demo Queen (local)
		Vector3 QueenPoofOffset = new Vector3(0,0.5f,-1);
		
		Instantiate(QueenPoof, DemoQueen.transform.position + QueenPoofOffset, Quaternion.Euler(0, 0, 0));
		
		yield return new WaitForSeconds(0.35f);		
		
		GameObject.Destroy(DemoQueen);
		
		QueenAwake = true;		
		// Poof Display Queen (and spawn powerup) (persistent)
	
		Vector3 LockedPoofOffset = new Vector3(0,0,-1);
		
		// A second poof covers swapping LockedAbility for QueenAbility, which happens 0.35 seconds
		// later.
		Instantiate(QueenPoof, LockedAbility.transform.position + LockedPoofOffset, Quaternion.Euler(0, 0, 0));
		
		yield return new WaitForSeconds(0.35f);			
		
		LockedAbility.SetActive(false);
		QueenAbility.SetActive(true);
		
		PowerTap.SetActive(true);
		
		yield return new WaitForSeconds(1.0f);
		
		// The unlock popup starts one second after PowerTap appears, and the tutorial 0.1 seconds
		// after that.
		StartCoroutine(fQueenPowerUnlockMenu());
		
		yield return new WaitForSeconds(0.1f);
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialQueenTease04",true,null,false);
		tGameCenter.fReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
	}
		
	private IEnumerator fTriggerQueen()
	{	
		if (QueenAwake){
			// Destroying the trigger component means the instructions show on the first entry
			// after the queen is awake. Entries before that do nothing and leave the trigger in
			// place.
			Destroy(triggerQueen);
			tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialQueenInstructions01",true,null,false);
			yield break;
		}	
	}
	
	private IEnumerator fQueenAwoken()
	{
		yield return null;
		QueenTap.SetActive(false);
		QueenUnlockTrigger.allowSwordPull = false;
		tGame.Instance.CameraLogic.fAddShot(QueenCam,false);
		string AnimationToPlay = "QueenWakeAnnotated";
		DemoQueen.GetComponent<Animation>().Play(AnimationToPlay);
		
		float lerp = 0;
		// The target keeps x and y and sets z to 0. Each frame lerps from the current position
		// with a growing factor, so the queen eases onto z 0 within about a second.
		Vector3 QueenTargetPosition = new Vector3(DemoQueen.transform.position.x, DemoQueen.transform.position.y,0.0f);
		
		yield return new WaitForSeconds(0.11f);
		while (lerp < 1f){
			DemoQueen.transform.position = Vector3.Lerp(DemoQueen.transform.position,QueenTargetPosition,lerp);
			lerp += Time.deltaTime;
			yield return null;
		}
	
		// Timed beats: the FX appear after 1 s, the sound 2.5 s later, and the move to the pelvis
		// 3 s after that.
		yield return new WaitForSeconds(1.0f);
		
		QueenAwakeFX.SetActive(true);
		
		yield return new WaitForSeconds(2.5f);
		
		QueenSFX.Play();
		
		yield return new WaitForSeconds(3.0f);
		
		
		Transform telePos = DemoQueen.transform.FindChild("queen_ref_frame/pelvis");
		if (telePos == null) 
		{
			Debug.LogWarning("Didn't grab the telePos");
		}
		
		// Moves DemoQueen to the pelvis bone's x and y (y lowered by 0.5181826) with z 0 before
		// the demo starts.
		DemoQueen.transform.position = new Vector3(telePos.position.x,
													telePos.position.y - 0.5181826f,
													0.0f);
		
		// fQueenDemo and the path routine started below run at the same time: the prince is held
		// at the grab point while the queen travels pathQueen after a one-second wait.
		StartCoroutine(fQueenDemo(true));
				
		Vector3 QueenWakePoofOffset = new Vector3(0,0,-1);
		Instantiate(QueenPoof, DemoQueen.transform.position + QueenWakePoofOffset, Quaternion.Euler(0, 0, 0));
				
		AnimationToPlay = "QueenIdleAnnotated";
		DemoQueen.GetComponent<Animation>().Play(AnimationToPlay);

		StartCoroutine(fGameObjectPathRoutine(DemoQueen,pathQueen,cWaitForInGameScreenPush,false,1.0f));
		
	}
	
	private IEnumerator fLeverGate1Pulled()
	{
		yield return new WaitForSeconds(1);
		// One second after the pull, the stinger plays, gate1 opens, and LockedExit's particles
		// and position tween start.
		fPlayStinger(musicPrinceExploration, musicStingerPuzzle);
		
		LeverTap.SetActive(false);
			
		gate1.fOpen();
		
		LockedExit.particleSystem.Play();
		
		LockedExit.GetComponent<TweenPosition>().Play(true);
	}
	
	/// <summary>
	/// Moves Target through each path node in turn. Each segment's time is its length over the
	/// path's total length, times mPathTime.
	/// </summary>
	private IEnumerator fGameObjectPathRoutine(GameObject Target, tPath pathFollow, float mPathTime, bool SnapToStartNode, float WaitTimeBeforeStart)
	{
		float lerp = 0f;
		
		Transform[] pathTransforms = pathFollow.pNodeList;
		float pathTotalDistance = pathFollow.pTotalLength;
		float normalizedDistance = 1;
		
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialQueenTease03",true,null,false);
		
		yield return new WaitForSeconds(WaitTimeBeforeStart);
        
		if (SnapToStartNode)
		{
			Target.transform.position = pathTransforms[0].position;
		}
                             
        foreach (Transform t in pathTransforms)
        {
			// For example, a 5-unit segment on a 20-unit path with mPathTime 2 takes 5 / 20 * 2 =
			// 0.5 s, so lerp grows by deltaTime / 0.5 each frame. A zero-length segment, such as
			// the first one after SnapToStartNode, gives an infinite step and ends after one
			// frame.
			normalizedDistance = (t.position - Target.transform.position).magnitude / pathTotalDistance;
			
            normalizedDistance *= mPathTime;
			
			Vector3 startPosition = Target.transform.position;
			
			lerp = 0f;
            while (lerp < 1f)
            {
                Target.transform.position = Vector3.Lerp(startPosition, t.position, lerp);
             	lerp += Time.deltaTime / normalizedDistance;
                 
                 yield return null;
            }		
		
		}
	}

	private IEnumerator fQueenFollowPathRoutine(GameObject Target)
	{
			
		// Each frame copies QueenFollowMarker's position onto Target while QueenPathing is true.
		while(QueenPathing){
			if (Target.gameObject != null){
				Target.transform.position = QueenFollowMarker.transform.position;
			}
			yield return null;
		}

	}

	private IEnumerator fQueenPowerUnlockMenu(){
		tGame.Instance.MenuFramework.ChangePopupMenu(eMenuID.PowerUpUnlock);
		// The popup is requested first and then looked up by type, so the unlock call depends on
		// ChangePopupMenu having made a tPowerUpUnlockMenu findable.
		tPowerUpUnlockMenu mPowerUpUnlockMenu = (tPowerUpUnlockMenu) FindObjectOfType(typeof(tPowerUpUnlockMenu));
		mPowerUpUnlockMenu.fUnlockPowerUp(tRoyalAbilityController.RoyalAbility.PowerUpQueen);
		yield return null;
	}

}
