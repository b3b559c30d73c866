/*
 * Drives a single level's opening: Start subscribes the level triggers, the ring touch input and
 * every gem present at that moment to handlers, sets the camera field of view and prince velocity,
 * then picks one of two intro coroutines from the player's "OpeningCutScene" flag. With the flag
 * set, the ring objects are removed and input is briefly locked; without it, the scene pauses for
 * the cutscene tutorial, fades in the magic bar and runs fTriggerRing. fTriggerRing starts the
 * glove swipe tutorial, in which pathRingFollower loops along pathGlove and the glove tween
 * repeats. Both loops keep running until leaving triggerGloveTutorialClose clears the
 * mShowGloveTutorial and mPlayTweenGlove flags.
 */
using System.Collections;
using UnityEngine;


[AddComponentMenu("SceneScripts/Act 1/tScene1_1")]
public class tScene1_1 : tSceneScript
{
	public tLevelTrigger triggerStart;
	public tLevelTrigger triggerRing;
	public tLevelTrigger triggerGloveTutorialClose;
	public tHintArrow hintGlove;
	public GenericTouchInputScript RingStartTrigger;
	public tCameraShot IntroShot;
	public GameObject RingDespawnFX;
	public GameObject MagicRing;
	public GameObject pathRingFollower;
	public GameObject RingWalls;
	public GameObject glovedHandsSwipe;
	public GameObject swipeText;
	public GameObject tapText;
	public TweenPosition gloveTween;
	public GameObject glassWall;
	
	public tPath pathRing;
	public tPath pathGlove;
	
	public AudioSource musicPrinceIngame;
	public AudioSource musicStingPuzzle;
	public AudioSource musicStingSlime;
	
	/// <summary>
	/// Set the first time each count is reached, so the star mini tutorial is requested at most
	/// once.
	/// </summary>
	private bool mOneCoinFound;
	private bool mThreeCoinsFound;
	
	// Ring Path Follower
	private bool mRingFollowPath = false;
	
	private bool mGemCollected = false;
	
	/// <summary>
	/// Makes fTriggerRing one-shot; both triggerRing and fOpeningTutorials can start it.
	/// </summary>
	private bool mRingTriggered = false;
	
	// Glove tutorial variables
	private bool mShowGloveTutorial = false;
	/// <summary>
	/// Polled by fCycleGlovesTween and by fTriggerRing's delayed swipe text; cleared by
	/// fSetGlovesOff.
	/// </summary>
	private bool mPlayTweenGlove = false;
	
	
	protected override void Start()
	{
		base.Start();

		DemoInGameGUI.princeHasSword = false;
		
		// triggerExit is inherited; all four trigger entries share one handler that dispatches on
		// the sender.
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerRing.OnTriggerEntered += fOnTriggerEntered;
		triggerGloveTutorialClose.OnTriggerEntered += fOnTriggerEntered;
		triggerGloveTutorialClose.OnTriggerExited += fDisableGloveTutorial;

		RingStartTrigger.OnInputDetected += fStartRingMoveRoutine;
		
		var collectableList = FindObjectsOfType(typeof(tGem)) as tGem[];

		foreach (var c in collectableList) {
			c.OnGemCollected += fGemCollected;
		}
		
		Camera camera = tGame.Instance.CameraLogic.fGetCurrentCamera().GetComponent<Camera>();
		if(camera != null){
			camera.fieldOfView = 40;	
		}
		
		tGame.Instance.Prince.fSetPrinceVelocity(new Vector3(15, 15, 0));
			
		// The flag is set once the opening cutscene tutorial has been seen, so later visits skip
		// the tutorials.
		if (tGame.Instance.Player.fGetFlag("OpeningCutScene") == true) {
			StartCoroutine(fNonTutorialMode());
		} else {
			StartCoroutine(fOpeningTutorials());
		}
	}
	
	/// <summary>
	/// Entering triggerGloveTutorialClose matches no branch and does nothing; only its exit, via
	/// fDisableGloveTutorial, has an effect.
	/// </summary>
	void fOnTriggerEntered (object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		
		if(trigger == triggerStart) {
			StartCoroutine(fPrinceIntro());
		} else if (trigger == triggerExit) {
			StartCoroutine(fEndLevel());
		} else if (trigger == triggerRing) {
			StartCoroutine(fTriggerRing());
		} 
	}
	
	void fGemCollected(object sender, System.EventArgs e)
	{
		if (!mGemCollected){
			mGemCollected = true;
		}
	}
	
	void fStarCollected(object sender, System.EventArgs e){
		StartCoroutine(fCoinCollectedRoutine());
	}
	
	/// <summary>
	/// Clearing mShowGloveTutorial stops fPathRingRoutine from restarting itself once its current
	/// pass ends.
	/// </summary>
	void fDisableGloveTutorial(object sender, System.EventArgs e){
		mShowGloveTutorial = false;
		StartCoroutine(fSetGlovesOff());
	}
	
	void fStartRingMoveRoutine(object sender, System.EventArgs e){
		// Moves the follower along pathRing in 2 seconds in total, starting from wherever it
		// currently is.
		StartCoroutine(fPathRingRoutine(pathRing, 2.0f, false, 0));	
	}
	
	private IEnumerator fEndLevel() {
		StartCoroutine(fTriggerExit());
		// The achievement is reported one second after the exit sequence is started, not after it
		// finishes.
		yield return new WaitForSeconds(1f);
		tGameCenter.fReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
	}
	
	private IEnumerator fPrinceIntro()
	{		
		yield return null;
	}
	
	private IEnumerator fSetGlovesOff()
	{
		mPlayTweenGlove = false;
		
		yield return null;
		glovedHandsSwipe.SetActive(false);
		swipeText.SetActive(false);
	}
	
	private IEnumerator fCycleGlovesTween()
	{
		mPlayTweenGlove = true;
		yield return new WaitForSeconds(0.5f);
		gloveTween.Play(true);
		yield return new WaitForSeconds(2.3f);
		// The flag is read only once per 2.8-second cycle (0.5 s pause plus 2.3 s play), so the
		// loop can still replay once after the flag is cleared.
		while(mPlayTweenGlove){
			gloveTween.Reset();
			yield return new WaitForSeconds(0.5f);
			gloveTween.Play(true);
			yield return new WaitForSeconds(2.3f);
		}
	}
	
	private IEnumerator fNonTutorialMode ()
	{	
		tGame gameInstance = tGame.Instance;
		// Input stays locked for the 2-second wait while the ring objects are destroyed and before
		// the glass wall appears.
		gameInstance.Prince.fSetInputEnabled(false);
		
		Destroy(MagicRing);
		Destroy(RingWalls);
		Destroy(RingStartTrigger.gameObject);
		
		yield return new WaitForSeconds(2.0f);
		
		glassWall.SetActive(true);
		
		gameInstance.Prince.fSetInputEnabled(true);
		
		yield return null;
	}
	
	private IEnumerator fOpeningTutorials ()
	{	
		tGame gameInstance = tGame.Instance;
		
		Destroy(RingWalls);
		Destroy(MagicRing);
		
		gameInstance.Prince.fSetInputEnabled(false);
		
		fAlphaOutHUD();
		
		// The scene stays paused until the tutorial controller reports the cutscene tutorial
		// finished, polled once per frame.
		tGame.Instance.fSetScenePaused(true);
		gameInstance.MenuFramework.TutorialController.fShowTutorial("OpeningCutScene", true);
		while(!gameInstance.MenuFramework.TutorialController.fCurrentTutorialFinished()){
			yield return null;	
		}
		tGame.Instance.fSetScenePaused(false);
		fStopLevelTime();
		yield return new WaitForSeconds(4.0f);

		glassWall.SetActive(true);		
		
		StartCoroutine(fFadeInUI_MAGICBAR(1.0f));
		// The inherited wait gives the magic bar fade time before the ring sequence starts.
		yield return new WaitForSeconds(cWaitForInGameScreenPush);
		StartCoroutine(fTriggerRing());
	}
	
	private IEnumerator fTriggerRing ()
	{	
		if (mRingTriggered) {
			yield break;
		}
		mRingTriggered = true;
		GameObject princeGameObject = mPlayerController.gameObject;
		// The effect is parented to the prince's pelvis bone so it moves with him.
		GameObject EmpowerFX = Instantiate(RingDespawnFX, princeGameObject.transform.FindChild("bind_pelvis").position, Quaternion.identity) as GameObject;
		EmpowerFX.transform.parent = princeGameObject.transform.FindChild("bind_pelvis");
		if (RingStartTrigger != null) {
			RingStartTrigger.gameObject.SetActive(false);
		}
		
		tGame gameInstance = tGame.Instance;
		
		tInGameScreen Menu = FindObjectOfType(typeof(tInGameScreen)) as tInGameScreen;
		// The OK button appears 2 s later and fades in over 0.2 s, timed in real time.
		StartCoroutine(fShowTutorialOkButton(2, 0.2f));
		StartCoroutine(fFadeInUI_TUTORIALFINISH(1.0f));
		
		yield return new WaitForSeconds(0.1f);
		Menu.mMagicTutorialEnabled = true;
		
		StartCoroutine(fGloveTutorial());

		yield return new WaitForSeconds(0.1f);
		
		glovedHandsSwipe.SetActive(true);
		gameInstance.MenuFramework.TutorialController.fShowTutorial("TutorialGems", true);
		
		StartCoroutine(fCycleGlovesTween());
		
		// Player input comes back only here, after the tutorials are requested and the glove loop
		// has started.
		fStartLevelTimer();
		gameInstance.Prince.fSetInputEnabled(true);
		
		yield return new WaitForSeconds(4.0f);
		
		// The swipe hint appears after 4 s only if the player has not yet left the glove close
		// trigger.
		if(mPlayTweenGlove){
			swipeText.SetActive(true);
		}
	}
	
	IEnumerator fShowTutorialOkButton(float delay, float fadeIn)
	{
		tTutorialPanel panel = (tTutorialPanel)FindObjectOfType(typeof(tTutorialPanel));
		if (panel == null || panel.OkButtonContainer == null) {
			yield break;
		}

		panel.OkButtonContainer.alpha = 0;
		
		// Timing uses Time.realtimeSinceStartup rather than scaled time, so the delay and fade
		// proceed even while game time is scaled or paused.
		float continueTime = Time.realtimeSinceStartup + delay;
		while (continueTime > Time.realtimeSinceStartup) {
			yield return null;
		}
		
		float startTime = Time.realtimeSinceStartup;
		while (startTime + fadeIn > Time.realtimeSinceStartup) {
			float deltaTime = Time.realtimeSinceStartup - startTime;
			panel.OkButtonContainer.alpha = JalraRix.Easing.Linear(deltaTime, 0, 1, fadeIn);
			yield return null;
		}
		
		// The last frame of the loop can leave alpha just under 1, so the final value is set
		// exactly.
		panel.OkButtonContainer.alpha = 1;
	}
	
	IEnumerator fCoinCollectedRoutine(){
		yield return new WaitForSeconds(0);
		
		GameObject inGameMenu = GameObject.Find("InGamePanel");
		if(inGameMenu != null){
			StarController starController = inGameMenu.GetComponent<StarController>();
			
			if(starController != null){
				uint collectedStarCount = 0;
				if(!mOneCoinFound && collectedStarCount == 1){
					mOneCoinFound = true;
					tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialStars", true);
				}
				
				if(!mThreeCoinsFound && collectedStarCount == 3){
					mThreeCoinsFound = true;
				}
				
			}
		}
	}
	
	private IEnumerator fLerpCameraFOV(float startingFOV, float endingFOV, float duration){
		Camera cam = tGame.Instance.CameraLogic.fGetCurrentCamera().fGetBaseCamera();
		
		if(cam != null) {
			float currentTime = 0;
        			
	        // With duration 0, currentTime/duration is 0/0, giving NaN; NaN < 1 is false, so the
	        // loop is skipped and the end value is applied directly.
	        while(currentTime/duration < 1) {
	            cam.fieldOfView = Mathf.Lerp(startingFOV, endingFOV, currentTime/duration);
	            currentTime += Time.deltaTime;
	            yield return null;
	        }
			cam.fieldOfView = endingFOV;
		}		
	}
	
	private IEnumerator fGloveTutorial(){
		mShowGloveTutorial = true;
		yield return new WaitForSeconds(0.5f);
		
		// pathGlove is run with a snap to its first node, and fPathRingRoutine restarts it on its
		// own while mShowGloveTutorial stays true.
		StartCoroutine(fPathRingRoutine(pathGlove, 1.0f, true, 0.0f));	
	}
	
	private IEnumerator fRingFollowPathRoutine(){
		// Copies the follower's position onto MagicRing every frame until mRingFollowPath is
		// cleared, which fPathRingRoutine does when it ends.
		while(mRingFollowPath == true){
			if(MagicRing.gameObject != null){
				MagicRing.gameObject.transform.position = pathRingFollower.transform.position;
			}
			yield return null;	
		}	
	}
	
	private IEnumerator fPathRingRoutine (tPath pathFollow, float mPathTime, bool SnapToStartNode, float WaitTimeBeforeStart){
		float lerp;
		Transform[] pathTransforms = pathFollow.pNodeList;
		float pathTotalDistance = pathFollow.pTotalLength;
		float normalizedDistance = 1.0f;
		
		tapText.SetActive(false);
		yield return new WaitForSeconds(WaitTimeBeforeStart);
		
		if(SnapToStartNode){
			pathRingFollower.transform.position = pathTransforms[0].position;	
		}
		
		foreach(Transform t in pathTransforms){
			// Each segment gets a share of mPathTime in proportion to its length: with a total
			// length of 10, a segment of 4 and mPathTime 2, it takes 0.8 s, and lerp grows by
			// deltaTime/0.8 each frame. A zero-length segment divides by zero, making lerp
			// infinite, so it ends after one frame.
			normalizedDistance = ((Vector3)t.position - pathRingFollower.transform.position).magnitude / pathTotalDistance;
			normalizedDistance *= mPathTime;
			// Each segment starts from the follower's actual position, because the lerp loop can
			// stop short of reaching the node exactly.
			Vector3 startPosition = pathRingFollower.transform.position;
			
			lerp = 0;
			while (lerp < 1) {
				pathRingFollower.transform.position = Vector3.Lerp(startPosition, t.position, lerp);
				lerp += Time.deltaTime / normalizedDistance;
				yield return null;
			}
		}
		
		mRingFollowPath = false;
		if(mShowGloveTutorial){
			// Loops the glove demonstration, snapping back to the first node after a 0.66 s pause.
			StartCoroutine(fPathRingRoutine(pathGlove, 1.0f, true, 0.66f));	
		}
		
	}
	
	private IEnumerator fFadeInUI_MAGICBAR (float duration){
		tInGameScreen Menu = FindObjectOfType(typeof(tInGameScreen)) as tInGameScreen;

			if (Menu != null){
				Menu.fSetVisibleMagicRefillCount(0);
				
				UIPanel ProgressMeter = Menu.mWidgets.mProgressMeterSlider.gameObject.GetComponent<UIPanel>();
			
				float elapsedTime = 0;
			
				// Alpha rises linearly with elapsed time: with duration 1, it is 0.5 at 0.5 s.
				// fSetFadeStatus(false) runs only after the loop ends.
				while (elapsedTime <= duration) {
					float newAlpha = elapsedTime / duration;
					ProgressMeter.alpha = newAlpha;
					elapsedTime += Time.deltaTime;
        			yield return null;
				}
				Menu.fSetFadeStatus(false);
			}
	}
	
	private IEnumerator fFadeInUI_TUTORIALFINISH (float duration){
		tInGameScreen Menu = FindObjectOfType(typeof(tInGameScreen)) as tInGameScreen;
			if (Menu != null){
			
				// This fades the whole HUD panel on the in-game screen, unlike fFadeInUI_MAGICBAR,
				// which fades only the progress meter.
				UIPanel HUD = Menu.gameObject.GetComponent<UIPanel>();
				
				float elapsedTime = 0;
			
				while (elapsedTime <= duration) {
					HUD.alpha = elapsedTime / duration ;
					elapsedTime += Time.deltaTime;
        			yield return null;
				}
			}
	}

	
}
