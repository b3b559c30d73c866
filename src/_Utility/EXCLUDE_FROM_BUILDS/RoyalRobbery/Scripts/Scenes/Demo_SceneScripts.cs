/*
 * Five act-one scene scripts, each a tSceneScript that in Start subscribes its level triggers to
 * one handler, which compares the sender with its trigger fields and runs the matching routine.
 * triggerExit and the fail and exit routines come from the base class. Scene 1_12 checks a player
 * flag to choose between a Plushkin power-up tutorial, chained through machine grabs and swipe and
 * tap prompts, and a shortened path, while coroutines turn a clock and scroll clouds. Scene 1_15
 * plays an outro sequence that is skipped once its flag is set. Scene 1_1_Secret spins windmills
 * each physics step while holding their grab nodes at a fixed orientation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Level with a clock and clouds animated by coroutines, plus a Plushkin power-up tutorial that
/// runs only while the player flag read in Start is unset.
/// </summary>
[AddComponentMenu("SceneScripts/Act 1/tScene1_12")]
public class tScene1_12 : tSceneScript
{
	public tLevelTrigger triggerStart;
    public tLevelTrigger triggerFail;
    public tLevelTrigger triggerUnlockCamera;
	/// <summary>
	/// The dismiss triggers match no branch of fOnTriggerEntered, so only leaving them does
	/// anything: it hides the matching swipe prompt one frame later.
	/// </summary>
	public tLevelTrigger triggerSwipeDismiss01;
    public tLevelTrigger triggerSwipe02;
	public tLevelTrigger triggerSwipeDismiss02;
    public tLevelTrigger triggerSwipe03;
	public tLevelTrigger triggerSwipeDismiss03;
	public tLevelTrigger triggerTap01;
	public tClotheslineController clothesline;
    public GameObject Plushkin;
    public tGate PlushkinGate;
    public tGrabController FirstMachine;
    public tGrabController SecondMachine;
    public ParticleSystem plushkinExplodeParticle;
    public GameObject plushkinPoof;
    public AudioClip plushkinBubbleHitSound;
    public AudioClip plushkinBubbleBreakSound;
    public tPath pathOutro;
	public Transform[] gearTransformsLeft;
	public Transform[] gearTransformsRight;
	public Transform handHour;
	public Transform handMinuteGear;
	public Transform handMinute;
	public Transform clouds1;
	public Transform clouds2;
	public AudioClip clipBell;
	public AudioSource ambientTick;
	public AudioSource[] ambientMachinery;

	public AudioSource musicPrinceChallenge;
    
    public tCameraShot PlushkinShot;    
    public GameObject PlushkinBubbleFX;
    public GameObject PlushkinBubbleExplodeFX;
    public GameObject LockedAbility;
    public GameObject PlushkinAbility;
    public GameObject NonTutorialPlushkin;
    public GameObject TutorialPlushkinMachine;
    public GameObject MainCamera;
    
    public GameObject Swipe01;
    public GameObject Swipe02;
    public GameObject Swipe03;
	public GameObject Tap01;
   
    public TweenPosition ExitTween;

	/// <summary>
	/// mFailed and mExited end the clock loop, but only between tick cycles.
	/// </summary>
	private bool mFailed;
	private bool mExited;
	/// <summary>
	/// mSecondMachineUsed and mPowerUpUnlocked stay subscribed-handler guards: the grab events can
	/// fire many times, and these flags keep the power activation and unlock menu to one run each.
	/// </summary>
	private bool mSecondMachineUsed;
	private bool clotheslineGrabbedOnce;
    private bool mPlushkinPreviouslyObtained;
    private bool mPowerUpUnlocked;
    
	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();
		// FindObjectOfType returns null when no tDemoGlobalGUI exists, and the as cast leaves
		// globalGUI null in that case.
		globalGUI = UnityEngine.Object.FindObjectOfType (typeof(tDemoGlobalGUI)) as tDemoGlobalGUI;
		
		// Every entered event shares one handler that branches on which trigger sent it, so a new
		// trigger needs both a subscription here and a branch there.
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerFail.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerUnlockCamera.OnTriggerEntered += fOnTriggerEntered;
		triggerTap01.OnTriggerEntered += fOnTriggerEntered;
        triggerSwipe02.OnTriggerEntered += fOnTriggerEntered;
        triggerSwipe03.OnTriggerEntered += fOnTriggerEntered;
        triggerSwipeDismiss01.OnTriggerEntered += fOnTriggerEntered;
        triggerSwipeDismiss01.OnTriggerExited += fDismissSwipe01A;
		triggerSwipeDismiss02.OnTriggerEntered += fOnTriggerEntered;
        triggerSwipeDismiss02.OnTriggerExited += fDismissSwipe02A;
		triggerSwipeDismiss03.OnTriggerEntered += fOnTriggerEntered;
        triggerSwipeDismiss03.OnTriggerExited += fDismissSwipe03A;
		clothesline.OnGrabbed += fOnClotheslineGrabbed;
		clothesline.OnReleased += fOnClotheslineReleased;
        PlushkinAbility.GetComponent<tPowerUpSpawner>().OnPowerUpActivated += fPlushkinPowerBought01;

		// Clouds start scrolling at load, without waiting for triggerStart.
		StartCoroutine(fCloudRoutine());
        // The flag is read once. The same string is the tutorial id shown in
        // fPlushkinPowerActivate.
        mPlushkinPreviouslyObtained = tGame.Instance.Player.fGetFlag("MiniTutorialFlyingMachine02");
        //if the player has already picked up the powerup, get rid of plushkin tutorial, swipe instructions, etc.
        if(mPlushkinPreviouslyObtained)
        {
            // Returning players get the finished state at once: no tap trigger, the non-tutorial
            // Plushkin instead of the machine, and an open gate. In the tutorial, the gate opens
            // only at triggerSwipe02.
            triggerTap01.gameObject.SetActive(false);
            NonTutorialPlushkin.SetActive(true);
            TutorialPlushkinMachine.SetActive(false);
            PlushkinGate.fOpen();
        }
        else
        {
            // Tutorial chain: a first-machine grab shows the swipe prompt and the unlock menu, and
            // a second-machine grab activates the power. Buying it then enables triggerSwipe02.
            FirstMachine.OnGrabbed += fSwipe01Activate;
            SecondMachine.OnGrabbed += fTap01Activate;
        }
	}

    ///////////////////////////////////////////////////////
    #region Tutorial1_5
    private void fOnTriggerEntered(object sender, System.EventArgs e)
    {
        // The as cast yields null for any sender that is not a tLevelTrigger, and null matches
        // none of the branches.
        tLevelTrigger t = sender as tLevelTrigger;
        if (t == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
        else if (t == triggerFail)
        {
            StartCoroutine(fTriggerFail());
        }
        else if (t == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
        else if (t == triggerUnlockCamera)
        {
            StartCoroutine(fTriggerUnlockCamera());
        }
        else if (t == triggerTap01)
        {
            // This starts the same sequence as a second-machine grab in fTap01Activate, but
            // without the mSecondMachineUsed guard.
            StartCoroutine(fPlushkinPowerActivate());
        }
        else if (t == triggerSwipe02)
        {
            // triggerSwipe02 is enabled only by fPlushkinPowerBought02, so this step follows the
            // purchase.
            triggerSwipeDismiss02.gameObject.SetActive(true);
            Swipe02.SetActive(true);
            PlushkinGate.fOpen();
        }
        else if (t == triggerSwipe03)
        {
            triggerSwipeDismiss03.gameObject.SetActive(true);
            Swipe03.SetActive(true);
        }
    }
	
	private void fOnClotheslineGrabbed(object sender, System.EventArgs e)
	{
		if(!clotheslineGrabbedOnce)
		{
			clotheslineGrabbedOnce = true;
		}
		// Started by name because StopCoroutine with a string only stops coroutines started with
		// that same string, which lets each tilt routine cancel the other.
		StartCoroutine("fTiltCameraUp");
	}
	
	private void fOnClotheslineReleased(object sender, System.EventArgs e)
	{
        StartCoroutine("fTiltCameraDown");
    }

    /// <summary>
    /// The three exit handlers defer the hide through a coroutine that waits one frame first.
    /// </summary>
    private void fDismissSwipe01A(object sender, System.EventArgs e)
    {
        StartCoroutine(fDismissSwipe01B());
    }

    private void fDismissSwipe02A(object sender, System.EventArgs e)
    {
        StartCoroutine(fDismissSwipe02B());
    }

    private void fDismissSwipe03A(object sender, System.EventArgs e)
    {
        StartCoroutine(fDismissSwipe03B());
    }

    private void fPlushkinPowerBought01(object sender, System.EventArgs e)
    {
        StartCoroutine(fPlushkinPowerBought02());
    }

    private void fSwipe01Activate(object sender, System.EventArgs e)
    {
        // The swipe prompt reappears on every grab, while the unlock menu opens only on the first.
        Swipe01.SetActive(true);
        if (!mPowerUpUnlocked)
        {
            mPowerUpUnlocked = true;
            StartCoroutine(fPlushkinPowerUnlockMenu());
        }
    }

    private void fTap01Activate(object sender, System.EventArgs e)
    {
        if(!mSecondMachineUsed)
        {
            mSecondMachineUsed = true;
            StartCoroutine(fPlushkinPowerActivate());
        }
    }

    /// <summary>
    /// After a one-frame wait, hides the tap prompt and enables triggerSwipe02, which moves the
    /// tutorial to the second swipe step.
    /// </summary>
    private IEnumerator fPlushkinPowerBought02()
    {
        yield return null;
        Tap01.SetActive(false);
        triggerSwipe02.gameObject.SetActive(true);
    }
    
    private IEnumerator fDismissSwipe01B()
    {
        yield return null;
        Swipe01.SetActive(false);
    }

    private IEnumerator fDismissSwipe02B()
    {
        yield return null;
        Swipe02.SetActive(false);
    }

    private IEnumerator fDismissSwipe03B()
    {
        yield return null;
        Swipe03.SetActive(false);
    }
    
    /// <summary>
    /// Shows the tap prompt and spawns the poof at the locked icon, offset one unit along negative
    /// z. After 0.35 s it swaps the locked icon for the usable ability, reports the achievement and
    /// shows the tutorial. Callers start it from either the second-machine grab or triggerTap01.
    /// </summary>
    private IEnumerator fPlushkinPowerActivate()
    {
        Tap01.SetActive(true);
        Vector3 LockedPoofOffset = new Vector3(-0f, 0f, -1f);
        Instantiate(plushkinPoof, LockedAbility.transform.position + LockedPoofOffset, Quaternion.Euler(-0f, 0f, -0f));
        yield return new WaitForSeconds(.35f);
        LockedAbility.SetActive(false);
        PlushkinAbility.SetActive(true);
        tGameCenter.fReportAchievement("YOUR_ACHIEVEMENT_ID_POWERUP");
        tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialFlyingMachine02", true);
        yield return null;
    }
    #endregion

	#region IScene
    private IEnumerator fTriggerStart()
    {
		//allow some time for the lifts to drop before the camera can move
        yield return null;
        
        musicPrinceChallenge.Play();
		//fire up the clock ticking
		StartCoroutine(fClockRoutine());

		// The shot is added and then removed within the same frame, with the camera axis lock set
		// in between.
		tGame.Instance.CameraLogic.fAddShot(PlushkinShot, true);

		tTargetTransform OffsetCamera = MainCamera.GetComponentInChildren<tTargetTransform>();
		// Locks the first and third axes and leaves the second free. triggerUnlockCamera later
		// clears all three.
		OffsetCamera.fSetAxesLocked(true, false, true);
		
		tGame.Instance.CameraLogic.fRemoveShot(PlushkinShot);
    }
    private IEnumerator fTriggerUnlockCamera()
    {
		tTargetTransform OffsetCamera = MainCamera.GetComponentInChildren<tTargetTransform>();
		OffsetCamera.fSetAxesLocked(false, false, false);
		yield return null;
    }

    /// <summary>
    /// Each cycle plays the tick, turns the gears and hands for maxTimer seconds, then pauses for
    /// the same time. With a 1 s clip at pitch 1, maxTimer is 0.5 s: left gears turn 45 degrees one
    /// way and right gears 45 degrees the other, then all rest 0.5 s.
    /// </summary>
    private IEnumerator fClockRoutine()
	{
		float timer = 0f;
		float maxTimer = 0f;

		//90 degrees per second
		Vector3 gearTurnRate = 90f * Vector3.forward;
		//6 degrees per second
		Vector3 minuteTurnRate = 6f * Vector3.forward;
		// 6 / 60 gives 0.1 degrees per second, so the hour hand turns the same way as the minute
		// hand at one sixtieth its rate.
		Vector3 hourTurnRate = minuteTurnRate / 60f;

		while(!mFailed && !mExited)
		{
			timer = 0f;
			//loop the tick only half of its clip length
			maxTimer = ambientTick.clip.length / ambientTick.pitch * 0.5f;
			ambientTick.Play();

			while(timer < maxTimer)
			{
				Vector3 euler = gearTurnRate * Time.deltaTime;
				Vector3 minuteEuler = minuteTurnRate * Time.deltaTime;

				foreach(Transform t in gearTransformsLeft)
				{
					t.Rotate(euler);
				}
				foreach(Transform t in gearTransformsRight)
				{
					t.Rotate(-euler);
				}
				handMinute.Rotate(minuteEuler);
				// The minute gear counter-rotates at the same rate as the hand.
				handMinuteGear.Rotate(-minuteEuler);
				handHour.Rotate(hourTurnRate * Time.deltaTime);

				timer += Time.deltaTime;

				yield return null;
			}
			
			// The rest equals the motion time, so the clock moves half of each cycle.
			yield return new WaitForSeconds(maxTimer);
		}
	}
	
	private IEnumerator fBellRoutine()
	{
		while(!mExited)
		{
			AudioSource.PlayClipAtPoint(clipBell, ambientTick.transform.position);
			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// Scrolls two cloud layers toward negative x at 10 and 3 units per second and wraps each to
	/// its positive limit. Starting at x 0, clouds1 reaches -200 after 20 s, jumps to 200, and then
	/// takes 40 s per lap.
	/// </summary>
	private IEnumerator fCloudRoutine()
	{
		float clouds1x = clouds1.position.x;
		float clouds2x = clouds2.position.x;

		while(!mExited)
		{
			// The clamp pulls a start position outside the range onto the edge. Starting at 300
			// gives MoveTowards 299.8, which is clamped to 200.
			clouds1x = Mathf.Clamp(Mathf.MoveTowards(clouds1x, -200f, Time.deltaTime * 10f), -200f, 200f);
			clouds2x = Mathf.Clamp(Mathf.MoveTowards(clouds2x, -250f, Time.deltaTime * 3f), -250f, 250f);

			clouds1.position = new Vector3(clouds1x, clouds1.position.y, clouds1.position.z);
			clouds2.position = new Vector3(clouds2x, clouds2.position.y, clouds2.position.z);
			
			// MoveTowards lands exactly on its target, so the approximate comparison catches the
			// arrival frame and the wrap shows on the next frame.
			if(Mathf.Approximately(clouds1x, -200f))
			{
				clouds1x = 200f;
			}
			if(Mathf.Approximately(clouds2x, -250f))
			{
				clouds2x = 250f;
			}

			yield return null;
		}
	}
	#endregion
	
	/// <summary>
	/// Has no yield, so it is not an iterator and its whole body runs when called. It stops the
	/// opposite routine and only logs a warning when the current camera has a tTargetTransform.
	/// </summary>
	private IEnumerator fTiltCameraUp()
	{
        StopCoroutine("fTiltCameraDown");

        tTargetTransform offsetCamera = tGame.Instance.CameraLogic.fGetCurrentCamera().GetComponentInChildren<tTargetTransform>();
        if (offsetCamera != null)
        {
            Debug.LogWarning("Setting position offset on the tTargetTransform is DEPRECATED!");
        }
		return null;
	}

	private IEnumerator fTiltCameraDown()
	{
        StopCoroutine("fTiltCameraUp");
        tTargetTransform offsetCamera = tGame.Instance.CameraLogic.fGetCurrentCamera().GetComponentInChildren<tTargetTransform>();
        if (offsetCamera != null)
        {
            Debug.LogWarning("Setting position offset on the tTargetTransform is DEPRECATED!");
        }
		return null;
    }

    /// <summary>
    /// Expects ChangePopupMenu to have placed a tPowerUpUnlockMenu in the scene. If the search
    /// finds none, the cast gives null and the next call throws NullReferenceException.
    /// </summary>
    private IEnumerator fPlushkinPowerUnlockMenu()
    {
        tGame.Instance.MenuFramework.ChangePopupMenu(eMenuID.PowerUpUnlock);
        tPowerUpUnlockMenu mPowerUpUnlockMenu = UnityEngine.Object.FindObjectOfType(typeof(tPowerUpUnlockMenu)) as tPowerUpUnlockMenu;
        mPowerUpUnlockMenu.fUnlockPowerUp(tRoyalAbilityController.RoyalAbility.PowerUpPlushkin);
        yield return null;
    }
	#endregion
}

/// <summary>
/// Level whose cloud particle system trails the player and stops emitting while the player is
/// inside triggerInterior. Music starts one second after triggerStart.
/// </summary>
[AddComponentMenu("SceneScripts/Act 1/tScene1_13")]
public class tScene1_13 : tSceneScript
{
	public tLevelTrigger triggerStart;
	public tLevelTrigger triggerInterior;
	public tLevelTrigger triggerHintExit;
	
	public ParticleSystem ambientClouds;
	public AudioSource audioPrinceGrunts;

	public AudioSource musicPrinceIngame;

	/// <summary>
	/// While mSuppressClouds is set, the clouds stay stopped and the interior trigger and follow
	/// routine are skipped.
	/// </summary>
	private bool mSuppressClouds;
	private bool mExited;
	
	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();


		if(mSuppressClouds)
		{
			mSuppressClouds = true;
			ambientClouds.Stop();
		}
		else
		{
			ambientClouds.Play();
		}

		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerHintExit.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;

		triggerInterior.OnTriggerEntered += fOnInteriorTriggerEntered;
		triggerInterior.OnTriggerExited += fOnInteriorTriggerExited;
	}

	private void fOnTriggerEntered(object sender, System.EventArgs e)
	{
		tLevelTrigger t = sender as tLevelTrigger;
		if(t == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if(t == triggerHintExit)
		{
			fTriggerHintExit();
		}
		else if(t == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
	}
	#endregion

	private void fOnInteriorTriggerEntered(object sender, System.EventArgs e)
	{
		if(!mSuppressClouds)
		{
			// Disabling emission stops new particles only, so clouds already spawned finish their
			// lifetime instead of vanishing.
			ambientClouds.enableEmission = false;
		}
	}

	private void fOnInteriorTriggerExited(object sender, System.EventArgs e)
	{
		if(!mSuppressClouds)
		{
			ambientClouds.enableEmission = true;
		}
	}

		
	#region IScene
	private IEnumerator fTriggerStart()
	{
		if(!mSuppressClouds)
		{
			StartCoroutine(fAmbientCloudsRoutine());
		}

		yield return new WaitForSeconds(1f);
		musicPrinceIngame.Play();
	}

	private void fTriggerHintExit()
	{
	}
	#endregion
	
	/// <summary>
	/// Each frame, keeps the clouds 10 units behind the player on x, level with the player, at a
	/// fixed z of -2.
	/// </summary>
	private IEnumerator fAmbientCloudsRoutine()
	{
		Transform ambientCloudsTransform = ambientClouds.transform;
		Transform playerTransform = mPlayerController.transform;

		while(!mExited)
		{
			ambientCloudsTransform.position =
				new Vector3(playerTransform.position.x - 10f, playerTransform.position.y, -2f);

			yield return null;
		}
	}
	
	/// <summary>
	/// Plays the grunt clip and moves its source onto the player each frame until the clip stops.
	/// </summary>
	private IEnumerator fPrinceGruntsRoutine()
	{
		Transform audioTransform = audioPrinceGrunts.transform;
		Transform playerTransform = mPlayerController.transform;

		audioTransform.position = playerTransform.position;
		audioPrinceGrunts.Play();

		while(audioPrinceGrunts.isPlaying)
		{
			audioTransform.position = playerTransform.position;
			yield return null;
		}
	}
}

/// <summary>
/// Level that opens in cinematic mode with level time stopped. The start trigger hands control back
/// 2.5 s later and starts the timer and music together.
/// </summary>
[AddComponentMenu("SceneScripts/Act 1/tScene1_14")]
public class tScene1_14 : tSceneScript
{
	public tLevelTrigger triggerStart;
	public tLevelTrigger triggerFail;
	public tLevelTrigger triggerHintExit;
	public tLevelTrigger triggerGlass;

	public AudioClip glassAudio;

	public AudioSource musicPrinceIngame;
	
	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();

		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerHintExit.OnTriggerEntered += fOnTriggerEntered;
		triggerGlass.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerFail.OnTriggerEntered += fOnTriggerEntered;

		fSetCinematicModeEnabled(true);
		fStopLevelTime();
	}

	private void fOnTriggerEntered(object sender, System.EventArgs e)
	{
		tLevelTrigger t = sender as tLevelTrigger;
		if(t == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if(t == triggerHintExit)
		{
			fTriggerHintExit();
		}
		else if(t == triggerGlass)
		{
			fTriggerGlass();
		}
		else if(t == triggerFail)
		{
			StartCoroutine(fTriggerFail());
		}
		else if(t == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
	}
	#endregion

		
	#region IScene
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(2.5f);
		fSetCinematicModeEnabled(false);
		fStartLevelTimer();
		musicPrinceIngame.Play();
	}

	private void fTriggerHintExit()
	{
	}

	private void fTriggerGlass()
	{
		// PlayClipAtPoint creates a one-off source at the player's current position, so the sound
		// stays where it began instead of following the player.
		AudioSource.PlayClipAtPoint(glassAudio, mPlayerController.transform.position);
	}
	#endregion
}

/// <summary>
/// Final act-one level. The outro trigger runs a scripted sequence that ends with the princess gate
/// open, and players who saw it before start in that end state.
/// </summary>
[AddComponentMenu("SceneScripts/Act 1/tScene1_15")]
public class tScene1_15 : tSceneScript
{
	public tLevelTrigger triggerStart;
	public tLevelTrigger triggerActOutro;
	public tCameraShot SidneyCam;
    public tCameraShot PuddleCam;
	public GameObject SidneySlime;
	public GameObject SlimePuddle;
	public GameObject SidneyShield;
	public GameObject SidneyShieldExplode;
	public GameObject ExitFX;
	public GameObject FadeToBlack;
	public tGate PrincessGate;

	public AudioClip clipBell;

	public AudioSource musicPrinceChallenge;
	public AudioSource musicCutscene;
	private bool mSidneySceneViewed;

	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();

		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerActOutro.OnTriggerEntered += fOnTriggerEntered;
        // This matches the state fActOutro leaves behind: Sidney and the puddle hidden, the outro
        // trigger off, the gate open and the exit effect shown.
        mSidneySceneViewed = tGame.Instance.Player.fGetFlag("MiniTutorialActOneOutro01");
        if(mSidneySceneViewed)
        {
            SidneySlime.SetActive(false);
            SlimePuddle.SetActive(false);
            triggerActOutro.gameObject.SetActive(false);
            PrincessGate.fOpen();
            ExitFX.SetActive(true);
        }

	}

	/// <summary>
	/// Runs the end-of-act cutscene, which ends by loading the level map.
	/// </summary>
	public override void fShowCutscene()
	{
		StartCoroutine(fActOneOutroScene());
	}

	/// <summary>
	/// Starts the base exit routine without waiting on it, then reports the achievement one second
	/// later.
	/// </summary>
	private IEnumerator fEndLevel()
	{
		StartCoroutine(fTriggerExit()); //fTriggerExit is from tSceneScript
		yield return new WaitForSeconds(1f);
        tGameCenter.fReportAchievement("YOUR_ACHIEVEMENT_ID_ACT_ONE");

	}

	/// <summary>
	/// Polls the tutorial controller each frame until the cutscene tutorial finishes, then waits
	/// 0.2 s and loads LevelMap. Cutscene music is optional.
	/// </summary>
	private IEnumerator fActOneOutroScene()
	{
		tGame gameInstance = tGame.Instance;
		gameInstance.MenuFramework.TutorialController.fShowTutorial("Act1EndCutScene", true);
		FadeToBlack.SetActive(true);
		if(musicCutscene != null)
		{
			musicCutscene.Play();
		}
		while(!gameInstance.MenuFramework.TutorialController.fCurrentTutorialFinished())
		{
			yield return null;
		}
		yield return new WaitForSeconds(.2f);
		gameInstance.fLoadScene("LevelMap");
		
	}

	private void fOnTriggerEntered(object sender, System.EventArgs e)
	{
		tLevelTrigger t = sender as tLevelTrigger;
		if(t == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if(t == triggerExit)
		{
			StartCoroutine(fEndLevel());
		}
		else if(t == triggerActOutro)
		{
			StartCoroutine(fActOutro());
		}
	}

	private void fOnChainBellGrabbed(object sender, System.EventArgs e)
	{
		AudioSource.PlayClipAtPoint(clipBell, tGame.Instance.CameraLogic.fGetCurrentCamera().transform.position, 0.25f);
	}
	#endregion

	#region IScene
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1f);
		musicPrinceChallenge.Play();
	}

	/// <summary>
	/// Scripted sequence: level time stops and the prince falls with input off. The camera cuts to
	/// Sidney, the shield is hit and then explodes, Sidney sinks into a puddle, and the puddle
	/// slides away. The camera is released, the second tutorial shows, control returns, and the
	/// gate opens 4 s later.
	/// </summary>
	private IEnumerator fActOutro()
	{
		tGame gameInstance = tGame.Instance;
		fStopLevelTime();
		gameInstance.Prince.fMakeFall();
		gameInstance.Prince.fSetInputEnabled(false);
		
		gameInstance.CameraLogic.fAddShot(SidneyCam, false);
		yield return new WaitForSeconds(1f);
		SidneySlime.GetComponent<Animation>().Blend("SidneySlimeShieldHitAnnotated");
		gameInstance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActOneOutro01", true);
		yield return new WaitForSeconds(5f);
		SidneyShield.SetActive(false);
		SidneyShieldExplode.SetActive(true);
        // cWaitForInGameScreenPush is inherited from tSceneScript.
        yield return new WaitForSeconds(cWaitForInGameScreenPush);
		SidneySlime.GetComponent<Animation>().Blend("SidneySlimeIdleAnnotated");
		float lerp = 0f;
		Vector3 startPosition = SidneySlime.transform.position;
		Vector3 endPosition = startPosition + new Vector3(0,-6,0);
		// Adding deltaTime / 3 each frame makes the sink last about 3 s over 6 units. The loop
		// ends with lerp just below 1, so the final position stops short of endPosition before
		// Sidney is hidden.
		while(lerp < 1)
		{
			SidneySlime.transform.position = Vector3.Lerp(startPosition,endPosition,lerp);
			lerp += Time.deltaTime/3f;
			// Passed about 0.9 s in. The check stays true on each later frame of the loop, so
			// these three calls repeat each frame until the sink ends.
			if(lerp >=.3)
			{
				SlimePuddle.SetActive(true);
				gameInstance.CameraLogic.fRemoveShot(SidneyCam);
				gameInstance.CameraLogic.fAddShot(PuddleCam);
			}
			yield return null;
		}
		SidneySlime.SetActive(false);
		yield return new WaitForSeconds(.5f);
		lerp = 0f;
		startPosition = SlimePuddle.transform.position;
		// The puddle slides 8 units along positive x over about 3 s, using the same step as the
		// sink.
		endPosition = startPosition + new Vector3(8,0,0);
		while(lerp < 1)
		{
			SlimePuddle.transform.position = Vector3.Lerp(startPosition,endPosition,lerp);
			lerp += Time.deltaTime/3f;
			yield return null;
		}
		SlimePuddle.SetActive(false);
		yield return new WaitForSeconds(1f);
		gameInstance.CameraLogic.fRemoveShot(PuddleCam);
		gameInstance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActOneOutro02", true);
		yield return new WaitForSeconds(.5f);
		// Time and input come back 0.5 s after the second tutorial shows, and the gate opens 4 s
		// after that.
		fStartLevelTimer();
		gameInstance.Prince.fSetInputEnabled(true);
		yield return new WaitForSeconds(4);
		PrincessGate.fOpen();
		ExitFX.SetActive(true);
	}
	#endregion
}

/// <summary>
/// Secret level whose windmills spin 45 degrees per second during physics steps. Every grab node
/// under them is held at one fixed world orientation, so the blades turn but the nodes do not.
/// </summary>
[AddComponentMenu("SceneScripts/Act 1/tScene1_1_Secret")]
public class tScene1_1_Secret : tSceneScript
{
	public GameObject[] windmills;
	public tLevelTrigger triggerFail;

	private Vector3 mTurnRate = Vector3.zero;

	private bool mWindmillsRotate = false;

	private Quaternion mWindmillGrabNodeOrientation = Quaternion.identity;
	private List<Transform> mWindmillTransforms = new List<Transform>();
	private List<Transform> mWindmillGrabControllerTransforms = new List<Transform>();

	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();

		// Clears a static flag on DemoInGameGUI, which stays in effect beyond this object.
		DemoInGameGUI.princeHasSword = false;

		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerFail.OnTriggerEntered += fOnTriggerEntered;

		mWindmillGrabNodeOrientation = Quaternion.Euler(new Vector3(0, 90, 0));
		// Collects the transforms once, so windmills or grab controllers added later are not
		// turned.
		foreach(GameObject o in windmills)
		{
			mWindmillTransforms.Add(o.transform);

			foreach(tGrabController g in o.GetComponentsInChildren<tGrabController>())
			{
				Transform t = g.gameObject.transform;
				mWindmillGrabControllerTransforms.Add(t);
				t.rotation = mWindmillGrabNodeOrientation;
			}
		}

		// Rotation starts only after the lists are filled, because FixedUpdate does nothing until
		// mWindmillsRotate is true.
		mTurnRate = 45f * Vector3.forward;
		mWindmillsRotate = true;
	}

	protected void FixedUpdate()
	{
		if(mWindmillsRotate)
		{
			foreach(Transform t in mWindmillTransforms)
			{
				// At a fixed timestep of 0.02 s, each step turns a windmill 0.9 degrees about its
				// local forward axis.
				t.Rotate(mTurnRate * Time.fixedDeltaTime);
			}
			foreach(Transform t in mWindmillGrabControllerTransforms)
			{
				// Assigning world rotation every step undoes the spin inherited from the parent
				// windmill, keeping each node at Euler(0, 90, 0).
				t.rotation = mWindmillGrabNodeOrientation;
			}
		}
	}
	
	private void fOnTriggerEntered(object sender, System.EventArgs e)
	{
		tLevelTrigger t = sender as tLevelTrigger;
		if(t == triggerFail)
		{
			StartCoroutine(fTriggerFail());
		}
		else
		if(t == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
	}
	#endregion
}
