/*
 * Runs a bounce battle against the slime Sidney. The prince picks a left or right button and is
 * teleported into play. Entering the win trigger three times leads to DemoInGameGUI.fWin, and a
 * fail uses up the retry budget. Start wires the triggers and buttons to their handlers, then
 * starts the intro and a per-frame loop that slides the slime panel after the prince. The first
 * two wins and each fail run fResetRoutine, which re-arms the buttons; the press that follows
 * teleports the prince, clears mResetting and re-enables both triggers. Later wins speed up the
 * panel, enable bats and finally set Sidney hopping, and hitting Sidney stuns it for a while.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("SceneScripts/Act 3/tScene3_2_Secret")]
public class tScene3_2_Secret : tSceneScript
{
	public tLevelTrigger triggerFail = null;
	public tLevelTrigger triggerWin = null;
	
	public Transform transformTeleportLeft = null;
	public Transform transformTeleportRight = null;
	public Transform transformTeleportBottom = null;
	
	public tButton buttonLeft = null;
	public tButton buttonRight = null;
	
	public GameObject playerPanel = null;
	public GameObject slimePanel = null;
	public GameObject sidney = null;
	public Transform[] transformsSidneyMove = null;
	
	public LineRenderer sidneyLineRenderer1 = null;
	public LineRenderer sidneyLineRenderer2 = null;
	public Transform sidneyLineRendererEnd1 = null;
	public Transform sidneyLineRendererEnd2 = null;
	
	public tHintArrow hintArrowLeft = null;
	public tHintArrow hintArrowRight = null;
	
	public tSlimeBatSpawner upperBats = null;
	public tSlimeBatSpawner lowerBats = null;
	
	public Texture2D headSlime = null;
	public Animation mAnimation = null;
	public AnimationClip mAnimHit = null;
	public AnimationClip mAnimIdle = null;
	public AnimationClip mAnimWeakIdle = null;

	public ParticleSystem particleSidneyStunned = null;
	public AudioSource audioSidneyStunned = null;
	public AudioSource audioPrinceImpactGrunts = null;
	
	public AudioSource musicSlimeBattle = null;
	
	public tCameraShot LevelShot = null;
	
	private tLevelTrigger mSidneyTrigger = null;
	/// <summary>
	/// Number of deducted retries at which fResetRoutine calls DemoInGameGUI.fFail instead of
	/// re-arming the buttons.
	/// </summary>
	private int mRetryLimit = 1;
	/// <summary>
	/// Counts entries into the win trigger; 1 and 2 each start a new round, and 3 ends the battle.
	/// </summary>
	private int mNumWins = 0;
	/// <summary>
	/// Used as the per-second maximum step of Mathf.MoveTowards, so it is in world units per
	/// second; raised to 2 after the first win and 8 after the second.
	/// </summary>
	private float mMoveRate = 1.0f; //Speed of slimePanel movement lerping

	/// <summary>
	/// While true, both movement loops hold still and Sidney's trigger handler ignores hits.
	/// </summary>
	private bool mSidneyStunned = false;
	
	private int mRetries = 0;
	/// <summary>
	/// Set by fResetRoutine and cleared only when a teleport finishes, so a second win or fail
	/// before the next button press starts no further reset.
	/// </summary>
	private bool mResetting = false;
	
	/// <summary>
	/// Ends both movement loops; set only on the third win.
	/// </summary>
	private bool mExited = false;
	private bool mFailed = false;
	
	protected override void Start()
	{
		base.Start();
		
		DemoInGameGUI.princeHasSword = true;
		
		triggerWin.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerFail.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		
		// Sidney's hit trigger is found on a child of the Sidney object instead of being assigned
		// in the inspector.
		mSidneyTrigger = sidney.GetComponentInChildren<tLevelTrigger>();
		mSidneyTrigger.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnSidneyTriggerEntered);
		
		// The prince's side gets stronger bounces (20 to 24, surface 22) with less random
		// deflection (0.1) than the slime side set below (12 to 14, surface 14, deflection 0.3).
		foreach (tReciprocalBounce bounce in playerPanel.GetComponentsInChildren<tReciprocalBounce>())
		{
			bounce.mMinBounceStrength = 20.0f;
			bounce.mMaxBounceStrength = 24.0f;
			bounce.mDeflectVariance = 0.1f;
		}
		
		foreach (tBounceSurface surface in playerPanel.GetComponentsInChildren<tBounceSurface>())
		{
			surface.mBounceStrength = 22.0f;
		}
		
		foreach (tReciprocalBounce bounce in slimePanel.GetComponentsInChildren<tReciprocalBounce>())
		{
			bounce.mMinBounceStrength = 12.0f;
			bounce.mMaxBounceStrength = 14.0f;
			bounce.mDeflectVariance = 0.3f;
		}
		
		foreach (tBounceSurface surface in slimePanel.GetComponentsInChildren<tBounceSurface>())
		{
			surface.mBounceStrength = 14.0f;
		}
		
		buttonLeft.OnInputTriggered += new System.EventHandler<System.EventArgs>(fOnButtonPressed);
		buttonRight.OnInputTriggered += new System.EventHandler<System.EventArgs>(fOnButtonPressed);
		
		StartCoroutine(fStart());
		StartCoroutine(fSlimePanelMovementRoutine());
	}
	
	private void fOnTriggerEntered(System.Object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		if (trigger == triggerWin)
		{
			StartCoroutine(fTriggerWin());
		}
		else if (trigger == triggerFail)
		{
			fTriggerFail();
		}
	}
	
	private void fOnButtonPressed(System.Object sender, System.EventArgs e)
	{
		tButton button = sender as tButton;
		if (button == buttonLeft)
		{
			// Both button colliders go off so only one teleport can start per round; fResetRoutine
			// turns them back on.
			buttonLeft.collider.enabled = false;
			buttonRight.collider.enabled = false;
			// Pressing left hides the right-hand arrow; the arrow on the chosen side is hidden
			// once the teleport lands.
			hintArrowRight.fDisable();
			StartCoroutine(fTeleportPrinceToPosition(transformTeleportLeft.position));
		}
		else if (button == buttonRight)
		{
			buttonLeft.collider.enabled = false;
			buttonRight.collider.enabled = false;
			hintArrowLeft.fDisable();
			StartCoroutine(fTeleportPrinceToPosition(transformTeleportRight.position));
		}
	}
	
	private IEnumerator fStart()
	{
		// The camera shot is added after a 0.05 second delay rather than directly in Start.
		yield return new WaitForSeconds(0.05f);
		tGame.Instance.CameraLogic.fAddShot(LevelShot, true);
		fSetAnimIdle();
		yield return new WaitForSeconds(1.0f);
		hintArrowLeft.fEnable();
		hintArrowRight.fEnable();
		musicSlimeBattle.Play();
	}
	
	public void fSetAnimIdle ()
	{
		// With no idle clip assigned, the current animation is left running.
		if (mAnimIdle != null)
		{
			mAnimation.Stop();
			mAnimation.clip = mAnimIdle;
			mAnimation.wrapMode = WrapMode.Loop;
			mAnimation.Play();
		}
	}
	
	public void fSetAnimHit ()
	{
		if (mAnimHit != null)
		{
			mAnimation.Stop();
			mAnimation.clip = mAnimHit;
			mAnimation.wrapMode = WrapMode.Once;
			mAnimation.Play();
			
			// The hit clip plays once, and after its full length the weak idle clip takes over on
			// a loop.
			StartCoroutine(fWaitThenAnimate(mAnimWeakIdle, mAnimHit.length));
		}
	}
	
	public IEnumerator fWaitThenAnimate (AnimationClip animClip, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (animClip != null)
		{
			mAnimation.Stop();
			mAnimation.clip = animClip;
			mAnimation.wrapMode = WrapMode.Loop;
			mAnimation.Play();
		}
	}
	
	private IEnumerator fTriggerWin () 
	{
		//Disable trigger so it doesnt immediately count two wins
		triggerWin.fEnable(false);
		
		//Increment number of wins
		mNumWins++;
		
		//Reposition the player and stop its motion.
		mPlayerController.mPlayerRagdoll.fSetVelocity(Vector3.zero);
		// Raises the prince to height 20 at its current x and z, clearing the play area until the
		// next teleport.
		mPlayerController.transform.position = new Vector3(mPlayerController.transform.position.x, 20.0f, mPlayerController.transform.position.z);
		
		// The first and second wins take separate ifs, so a count of 1 matches only the first and
		// a count of 2 only the second; neither deducts a retry.
		if (mNumWins == 1)
		{
			yield return new WaitForSeconds(2.0f);
			StartCoroutine(fResetRoutine(false));
		}
		
		if (mNumWins == 2)
		{
			yield return new WaitForSeconds(2.0f);
			StartCoroutine(fResetRoutine(false));
		}
		else if (mNumWins == 3)
		{
			// Setting mExited here stops both movement loops right away, before the win delays
			// begin.
			mExited = true;
			yield return new WaitForSeconds(3.0f);
			tTargetTransform targetTransform = tGame.Instance.CameraLogic.GetComponentInChildren<tTargetTransform>();
			if (targetTransform != null)
			{
				targetTransform.fSetAxesLocked();
			}
			yield return new WaitForSeconds(1.0f);
			DemoInGameGUI.fWin();
		}
	}
	
	private void fTriggerFail ()
	{
		// The fail trigger stays off until the next teleport, so one fall counts once.
		triggerFail.fEnable(false);
		StartCoroutine(fResetRoutine(true));
	}
	
	private IEnumerator fResetRoutine (bool shouldDeductRetry) 
	{
		if (!mResetting)
		{
			mResetting = true;
			
			if (shouldDeductRetry)
			{
				mRetries++;
			}
			
			// Reaching the limit shows the fail screen after one second and leaves mResetting
			// true, so no later reset can re-arm the buttons.
			if (mRetries == mRetryLimit)
			{
				yield return new WaitForSeconds(1.0f);
				DemoInGameGUI.fFail();
			}
			else
			{
				if (shouldDeductRetry)
				{
					string chances;
					// The remaining count is mRetryLimit minus mRetries, and a remainder of
					// exactly 1 takes the singular word.
					if (mRetryLimit - mRetries == 1)
					{
						chances = "chance";
					}
					else
					{
						chances = "chances";
					}
					DemoInGameGUI.fPlayDialog("You have " + (mRetryLimit - mRetries) + " " + chances + " before I win!");
				}
				hintArrowLeft.fEnable();
				hintArrowRight.fEnable();
				buttonLeft.collider.enabled = true;
				buttonRight.collider.enabled = true;
			}
		}
	}
	
	private IEnumerator fTeleportPrinceToPosition (Vector3 position) 
	{
		audioPrinceImpactGrunts.Play();
		// The move waits for the whole grunt clip to finish playing.
		yield return new WaitForSeconds(audioPrinceImpactGrunts.clip.length);
		
		mPlayerController.gameObject.transform.position = position;
		
		// Only from here can fResetRoutine run again, and only from here are both triggers live,
		// so each round needs a button press.
		mResetting = false;
		
		triggerWin.fEnable(true);
		triggerFail.fEnable(true);
		
		hintArrowLeft.fDisable();
		hintArrowRight.fDisable();
		
		//Enable bats
		if (mNumWins == 1)
		{
			yield return new WaitForSeconds(1.0f);
			// After the first win the panel tracks the prince at 2 units per second, and the bat
			// spawners switch on only if they are not already running.
			mMoveRate = 2.0f;
			if (!lowerBats.fIsEnabled())
			{
				lowerBats.fEnable(true);
			}
			if (!upperBats.fIsEnabled())
			{
				upperBats.fEnable(true);
			}
			
			yield return new WaitForSeconds(3.0f);
			if (mNumWins == 1 && !mFailed && !mExited)
			{
				yield return new WaitForSeconds(0.0f);
			}
		}
		
		if (mNumWins == 2)
		{
			// After the second win the panel tracks at 8 units per second. Sidney starts hopping
			// after 6 more seconds, but only if the round is still the second and nothing has
			// ended the battle during the waits.
			mMoveRate = 8.0f;
			yield return new WaitForSeconds(1.0f);
			if (mNumWins == 2 && !mFailed && !mExited)
			{
				yield return new WaitForSeconds(5.0f);
				if (mNumWins == 2 && !mFailed && !mExited)
				{
					StartCoroutine(fSlimeMovementRoutine());
				}
			}
		}
	}
	
	private void fOnSidneyTriggerEntered(System.Object sender, System.EventArgs e)
	{
		if (!mSidneyStunned)
		{
			mSidneyStunned = true;
			// The trigger is turned off along with the flag, so overlapping contacts give only one
			// stun.
			mSidneyTrigger.fEnable(false);
			
			fSetAnimHit();
			particleSidneyStunned.Play();
			// The stun sound loops until the recovery turns looping off, which lets the current
			// pass finish instead of cutting it.
			audioSidneyStunned.loop = true;
			audioSidneyStunned.Play();
			
			StartCoroutine(fSlimeStunnedRoutine());
		}
	}
	
	private IEnumerator fSlimeStunnedRoutine()
	{
		sidneyLineRenderer1.enabled = false;
		sidneyLineRenderer2.enabled = false;
		
		// Recovery comes 15 seconds later and only while still on the second win and not exited;
		// otherwise Sidney stays stunned, which also keeps its panel frozen.
		yield return new WaitForSeconds(15.0f);
			
		if (mNumWins == 2 && !mExited)
		{
			sidneyLineRenderer1.enabled = true;
			sidneyLineRenderer2.enabled = true;
			
			fSetAnimIdle();
			particleSidneyStunned.Stop();
			audioSidneyStunned.loop = false;
			mSidneyStunned = false;
			mSidneyTrigger.fEnable(true);
		}
	}
	
	private IEnumerator fSlimeMovementRoutine()
	{
		int selection = 0;
		float lerp = 0;
		
		// Sidney's trigger is turned on here, at the start of the hopping phase.
		mSidneyTrigger.fEnable(true);
		
		List<Transform> transformsSidneyMoveList = new List<Transform>();
		
		while (!mExited)
		{
			if (!mSidneyStunned)
			{
				// The list works as a bag: it is refilled from transformsSidneyMove when empty,
				// and each pick is removed after the move, so every point is visited once per
				// cycle in random order.
				if (transformsSidneyMoveList.Count == 0)
				{
					foreach(Transform position in transformsSidneyMove)
					{
						transformsSidneyMoveList.Add(position);
					}
				}
				
				// The integer overload of Random.Range excludes the maximum, so the pick is an
				// index from 0 to Count minus 1.
				selection = Random.Range (0, transformsSidneyMoveList.Count);
				lerp = 0.0f;
				
				if (transformsSidneyMoveList[selection] != null)
				{
					Vector3 startPos = sidney.transform.position;
					Vector3 endPos = transformsSidneyMoveList[selection].position;
					float smoothedLerp = 0.0f;
					
					// lerp grows by deltaTime, so each hop takes about one second, eased at both
					// ends by SmoothStep.
					while (lerp < 1.0f)
					{
						smoothedLerp = Mathf.SmoothStep (0.0f, 1.0f, lerp);
						sidney.transform.position = Vector3.Lerp(startPos, endPos, smoothedLerp);
						lerp += Time.deltaTime;
						yield return null;
					}
					
					//Remove the position so it doesnt get repeated
					transformsSidneyMoveList.RemoveAt(selection);
				}
			}
			// There is a 5 second pause between hops, and while Sidney is stunned it only waits.
			yield return new WaitForSeconds(5.0f);
		}
	}
	
	private IEnumerator fSlimePanelMovementRoutine()
	{
		Transform slimePanelTransform = slimePanel.transform;
		Transform princeTransform = mPlayerController.gameObject.transform;
		float scrollOffset = 0.0f;
		
		while (!mExited)
		{	
			if (!mSidneyStunned)
			{
				// Each frame the panel's x moves toward the prince's x by at most deltaTime times
				// mMoveRate. For example, at rate 2 and a 0.02 second frame it moves 0.04 units,
				// and the clamp stops it at 4.5 even if the prince is at x 10.
				float newX = Mathf.MoveTowards(slimePanelTransform.position.x, princeTransform.position.x, Time.deltaTime * mMoveRate);
				newX = Mathf.Clamp(newX, -1.5f, 4.5f);
				slimePanelTransform.position = new Vector3(newX, slimePanelTransform.position.y, slimePanelTransform.position.z);
				
				// The beam endpoints are redrawn each frame because both ends move with the panel
				// and with Sidney.
				sidneyLineRenderer1.SetPosition(0, sidneyLineRenderer1.transform.position);
				sidneyLineRenderer2.SetPosition(0, sidneyLineRenderer2.transform.position);
				sidneyLineRenderer1.SetPosition(1, sidneyLineRendererEnd1.position);
				sidneyLineRenderer2.SetPosition(1, sidneyLineRendererEnd2.position);
			}
			
			// The beam texture keeps scrolling at 2 units per second even while Sidney is stunned.
			sidneyLineRenderer1.renderer.material.SetTextureOffset("_MainTex", new Vector2(scrollOffset, 0.0f));
			sidneyLineRenderer2.renderer.material.SetTextureOffset("_MainTex", new Vector2(scrollOffset, 0.0f));
			scrollOffset -= Time.deltaTime * 2.0f;
			
			yield return null;
		}
	}
}
