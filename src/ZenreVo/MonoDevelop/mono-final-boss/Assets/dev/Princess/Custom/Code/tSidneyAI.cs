/*
 * Drives a hovering boss enemy. Start hides the shield, turns off the trigger collider, gathers
 * the move points and starts endless sway and hover coroutines. After fStartBattle, a follow loop
 * keeps gliding to the move point nearest the player and may fire projectiles. The fMoveTo* calls
 * raise abort flags that end that loop and any running glide before heading to a fixed spot.
 * Shield calls toggle the collider, so sword hits count only while the shield is down; the third
 * counted hit plays death, which, when a death clip is set, clears mAlive and ends the sway and
 * hover loops.
 */
using UnityEngine;
using System;
using System.Collections;
public class tSidneyAI : tComponent {

	#region Fields & Properties
	/// <summary>
	/// Keeps fRotateRoutine and fHoverMovementRoutine looping; fSetAnimDeath clears it.
	/// </summary>
	public bool mAlive = true;
	public GameObject mSidneyGameObject;
	public GameObject mSidneyModelGameObject;
	public GameObject mSidneyProjectileGameObject;
	public GameObject mSidneyShieldGameObject;
	public ParticleSystem mSidneyShieldDown;
	public AudioSource mSidneyAudioSource;
	/// <summary>
	/// Parent whose child transforms become the points the follow loop chooses among; the parent's
	/// own position is never a target.
	/// </summary>
	public GameObject mSidneyMoveLocations;
	public Transform mSidneyLeaveTransform;
	public Transform mSidneyReturnTransform;
	public Transform mSidneyVulnerableTransform;
	public Transform mSidneyTalkingTransform;
	public Transform mSidneyProjectileSpawnTransform;
	public LineRenderer mLeftShieldLine;
	public LineRenderer mMiddleShieldLine;
	public LineRenderer mRightShieldLine;
	public AudioClip mClipShieldDown;
	public AudioClip mClipShieldForm;
	public AudioClip mClipHitSword;
	public AudioClip mClipLaugh;
	public AudioClip mClipGrunt;
	public Animation mAnimation;
	public AnimationClip mAnimAttackInto;
	public AnimationClip mAnimAttackLoop;
	public AnimationClip mAnimAttackOut;
	public AnimationClip mAnimDeath;
	public AnimationClip mAnimHit;
	public AnimationClip mAnimIdle;
	public AnimationClip mAnimShield;
	public AnimationClip mAnimShieldHit;
	public AnimationClip mAnimTaunt;
	public AnimationClip mAnimWeakIdle;
	public AnimationClip mAnimMoveRightIntro;
	public AnimationClip mAnimMoveRight;
	public AnimationClip mAnimMoveRightOutro;
	public AnimationClip mAnimMoveLeftIntro;
	public AnimationClip mAnimMoveLeft;
	public AnimationClip mAnimMoveLeftOutro;
	private tPlayerController playerController;
	private Transform[] mSidneyMoveTransforms;

	/// <summary>
	/// Seconds range for the random pause between follow-loop decisions, 2 to 3 by default.
	/// </summary>
	public float mMinTimeBetweenMoves = 2;
	public float mMaxTimeBetweenMoves = 3;
	/// <summary>
	/// Seconds an auto-timed glide takes, since fMoveToTransformRoutine turns a non-positive
	/// duration into exactly this value.
	/// </summary>
	public float mMoveRate = 5;
	public float mAnimBlendTime = 0.3f;
	private bool mInvulnerablePeriod;
	/// <summary>
	/// Guard that keeps overlapping attack requests from restarting the attack animation sequence.
	/// </summary>
	private bool mAnimAttackRoutineRunning;
	/// <summary>
	/// True while a glide runs; the hover routine pauses its bobbing and re-bases its height during
	/// that time.
	/// </summary>
	private bool mIsMoving;
	/// <summary>
	/// Counted sword hits; reaching 3 plays the death animation.
	/// </summary>
	private int mHitsTaken;
	private bool mShieldActive;
	/// <summary>
	/// Set once the return move finishes; it adds the looping attack clip and lets auto-timed
	/// glides end with a projectile.
	/// </summary>
	private bool mSecondHalf;
	/// <summary>
	/// Raised to stop a running glide; each new glide clears it on entry.
	/// </summary>
	private bool mAbortMove;
	private bool mAbortFollowPlayer;
	private bool mProjectilesEnabled;
	/// <summary>
	/// Last point the follow loop chose, so standing near the same point does not restart a glide
	/// to it.
	/// </summary>
	private Transform mPreviousMoveTransform;

	public event EventHandler<EventArgs> OnHitTaken;
	public event EventHandler<EventArgs> OnHitPlayer;

	#endregion

	#region Unity Engine Methods
	protected override void Start () {
		base.Start ();

		mSidneyShieldGameObject.SetActive(false);
		// The trigger stays off until fShieldDown turns it on, so contacts with the shielded boss
		// do nothing.
		this.collider.isTrigger = true;
		this.collider.enabled = false;
		playerController = FindObjectOfType(typeof(tPlayerController)) as tPlayerController;

		// The array is sized by the direct child count, and the loop skips the parent transform
		// that GetComponentsInChildren also returns.
		mSidneyMoveTransforms = new Transform[mSidneyMoveLocations.transform.childCount];
		int transformCount = 0;
		foreach(Transform t in mSidneyMoveLocations.GetComponentsInChildren<Transform>())
		{
			if(t != mSidneyMoveLocations.transform)
			{
				mSidneyMoveTransforms[transformCount] = t;
				transformCount ++;
			}
		}

		// Sway and hover start at once and run until death, whether or not the battle has begun.
		StartCoroutine(fRotateRoutine());
		StartCoroutine(fHoverMovementRoutine());

		fSetAnimIdle();
	}

	/// <summary>
	/// Editor-only markers: a red wire sphere of radius 0.5 at each move point.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		foreach(Transform t in mSidneyMoveLocations.GetComponentsInChildren<Transform>())
		{
			if(t != mSidneyMoveLocations.transform)
			{
				Gizmos.DrawWireSphere(t.position, 0.5f);
			}
		}
	}

	void Update()
	{
	}

	/// <summary>
	/// Battle movement begins only here, not in Start.
	/// </summary>
	public void fStartBattle()
	{
		StartCoroutine(fFollowPlayerRoutine());
	}

	public void fEnableProjectiles(bool shouldEnable)
	{
		mProjectilesEnabled = shouldEnable;
	}

	public void fMoveToVulnerable()
	{
		StartCoroutine(fMoveToVulnerableRoutine());
	}

	public void fMoveToLeave()
	{
		StartCoroutine(fMoveToLeaveRoutine());
	}

	public void fMoveToReturn()
	{
		StartCoroutine(fMoveToReturnRoutine());
	}

	public void fMoveToTalking()
	{
		StartCoroutine(fMoveToTalkingRoutine());
	}

	/// <summary>
	/// A duration of zero or less asks for an auto-timed glide that may end with a projectile.
	/// </summary>
	public void fMoveToTransform(Transform t, float duration)
	{
		StartCoroutine(fMoveToTransformRoutine(t, duration));
	}

	public void fSidneyBarrage(Transform[] mSidneyBarrageTransforms)
	{
		StartCoroutine(SidneyBarrage(mSidneyBarrageTransforms));
	}

	public void fSidneyFireProjectile()
	{
		StartCoroutine(SidneyProjectile());
	}

	public int fGetNumHitsTaken()
	{
		return mHitsTaken;
	}

	/// <summary>
	/// Both line ends are captured when the line is enabled, from the line's own transform to the
	/// boss, and are not updated afterwards.
	/// </summary>
	public void fEnableLeftShieldLine(bool shouldEnable)
	{
		if(shouldEnable)
		{
			mLeftShieldLine.SetPosition(0, mLeftShieldLine.transform.position);
			mLeftShieldLine.SetPosition(1, this.transform.position);
			mLeftShieldLine.enabled = true;
			if(mLeftShieldLine.audio != null)
			{
				mLeftShieldLine.audio.Play();
			}
		}
		else
		{
			mLeftShieldLine.enabled = false;
			if(mLeftShieldLine.audio != null)
			{
				mLeftShieldLine.audio.Stop();
			}
		}
	}

	public void fEnableMiddleShieldLine(bool shouldEnable)
	{
		if(shouldEnable)
		{
			mMiddleShieldLine.SetPosition(0, mMiddleShieldLine.transform.position);
			mMiddleShieldLine.SetPosition(1, this.transform.position);
			mMiddleShieldLine.enabled = true;
			if(mMiddleShieldLine.audio != null)
			{
				mMiddleShieldLine.audio.Play();
			}
		}
		else
		{
			mMiddleShieldLine.enabled = false;
			if(mMiddleShieldLine.audio != null)
			{
				mMiddleShieldLine.audio.Stop();
			}
		}
	}

	public void fEnableRightShieldLine(bool shouldEnable)
	{
		if(shouldEnable)
		{
			mRightShieldLine.SetPosition(0, mRightShieldLine.transform.position);
			mRightShieldLine.SetPosition(1, this.transform.position);
			mRightShieldLine.enabled = true;
			if(mRightShieldLine.audio != null)
			{
				mRightShieldLine.audio.Play();
			}
		}
		else
		{
			mRightShieldLine.enabled = false;
			if(mRightShieldLine.audio != null)
			{
				mRightShieldLine.audio.Stop();
			}
		}
	}

	/// <summary>
	/// Opening the collider here is what lets sword hits register in OnTriggerEnter.
	/// </summary>
	public void fShieldDown()
	{
		mShieldActive = false;
		fSetAnimShieldHit();
		mSidneyShieldGameObject.SetActive(false);
		mSidneyShieldDown.Play();
		AudioSource.PlayClipAtPoint(mClipShieldDown, this.transform.position);
		this.collider.enabled = true;
	}

	public void fShieldForm()
	{
		StartCoroutine(fShieldFormRoutine());
	}

	/// <summary>
	/// mShieldActive blocks hits at once, but the shield visual, its sound and the collider
	/// shutdown wait for half of the shield animation.
	/// </summary>
	public IEnumerator fShieldFormRoutine()
	{
		mShieldActive = true;
		fSetAnimShield();
		yield return new WaitForSeconds(mAnimShield.length * 0.5f);
		mSidneyShieldGameObject.SetActive(true);
		AudioSource.PlayClipAtPoint(mClipShieldForm, this.transform.position);
		this.collider.enabled = false;
	}
	#endregion

	#region Audio Methods
	public void fAudioLaugh()
	{
		mSidneyAudioSource.clip = mClipLaugh;
		mSidneyAudioSource.Play();
	}

	public void fAudioGrunt()
	{
		mSidneyAudioSource.clip = mClipGrunt;
		mSidneyAudioSource.Play();
	}
	#endregion

	#region Animation Methods
	/// <summary>
	/// Plays the intro clip, then the loop clip only in the second half, then the outro, which
	/// queues idle itself; a call made while a sequence runs ends without doing anything.
	/// </summary>
	public IEnumerator fAnimAttackRoutine()
	{
		if(!mAnimAttackRoutineRunning)
		{
			mAnimAttackRoutineRunning = true;
			fSetAnimAttackInto();
			yield return new WaitForSeconds(mAnimAttackInto.length);
			if(mSecondHalf)
			{
				fSetAnimAttackLoop();
				yield return new WaitForSeconds(mAnimAttackLoop.length);
			}
			fSetAnimAttackOut();
			// The flag is cleared as soon as the outro starts, so a new attack can begin before
			// the outro and its idle follow-up finish.
			mAnimAttackRoutineRunning = false;
		}
	}

	public void fSetAnimAttackInto()
	{
		if(mAnimAttackInto != null)
		{
			mAnimation.clip = mAnimAttackInto;
			mAnimation.Play();
		}
	}

	public void fSetAnimAttackLoop()
	{
		if(mAnimAttackLoop != null)
		{
			mAnimation.clip = mAnimAttackLoop;
			mAnimation.Play();
		}
	}

	public void fSetAnimAttackOut()
	{
		if(mAnimAttackOut != null)
		{
			mAnimation.clip = mAnimAttackOut;
			mAnimation.Play();
			
			// Returns to idle once the outro has had its full length.
			StartCoroutine(fWaitThenAnimate(mAnimIdle, mAnimAttackOut.length));
		}
	}

	public void fSetAnimDeath()
	{
		if(mAnimDeath != null)
		{
			// mAlive is cleared only when a death clip is assigned.
			mAlive = false;
			mAnimation.clip = mAnimDeath;
			mAnimation.Play();
		}
	}

	public void fSetAnimHit()
	{
		if(mAnimHit != null)
		{
			mAnimation.clip = mAnimHit;
			mAnimation.Play();
		}
	}

	public void fSetAnimIdle()
	{
		if(mAnimIdle != null)
		{
			mAnimation.clip = mAnimIdle;
			mAnimation.Play();
		}
	}

	public void fSetAnimShield()
	{
		if(mAnimShield != null)
		{
			mAnimation.clip = mAnimShield;
			mAnimation.Play();

			StartCoroutine(fWaitThenAnimate(mAnimIdle, mAnimShield.length));
		}
	}

	public void fSetAnimShieldHit()
	{
		if(mAnimShieldHit != null)
		{
			mAnimation.clip = mAnimShieldHit;
			mAnimation.Play();

			// After a shield hit the boss settles into weak idle rather than normal idle.
			StartCoroutine(fWaitThenAnimate(mAnimWeakIdle, mAnimShieldHit.length));
		}
	}

	public void fSetAnimTaunt()
	{
		if(mAnimTaunt != null)
		{
			mAnimation.clip = mAnimTaunt;
			mAnimation.Play();

			StartCoroutine(fWaitThenAnimate(mAnimIdle, mAnimTaunt.length));
		}
	}

	public void fSetAnimWeakIdle()
	{
		if(mAnimWeakIdle != null)
		{
			mAnimation.clip = mAnimWeakIdle;
			mAnimation.Play();
		}
	}

	/// <summary>
	/// Switches clips after a delay; nothing cancels it, so it replaces whatever clip was set in
	/// the meantime.
	/// </summary>
	public IEnumerator fWaitThenAnimate(AnimationClip animClip, float delay)
	{
		yield return new WaitForSeconds(delay);
		if(animClip != null)
		{
			mAnimation.clip = animClip;
			mAnimation.Play();
		}
	}

	public void fSetAnimMoveRight()
	{
		// Both clips are needed; without them the move animation is skipped entirely.
		if(mAnimMoveRightIntro != null && mAnimMoveRight != null)
		{
			mAnimation.clip = mAnimMoveRightIntro;
			mAnimation.Play();
			
			StartCoroutine(fWaitThenAnimate(mAnimMoveRight, mAnimMoveRightIntro.length));
		}
	}

	public void fSetAnimMoveLeft()
	{
		if(mAnimMoveLeftIntro != null && mAnimMoveLeft != null)
		{
			mAnimation.clip = mAnimMoveLeftIntro;
			mAnimation.Play();
			
			StartCoroutine(fWaitThenAnimate(mAnimMoveLeft, mAnimMoveLeftIntro.length));
		}
	}

	public void fSetAnimMoveRightOutro()
	{
		if(mAnimIdle != null && mAnimMoveRightOutro != null)
		{
			mAnimation.clip = mAnimMoveRightOutro;
			mAnimation.Play();

			StartCoroutine(fWaitThenAnimate(mAnimIdle, mAnimMoveRightOutro.length));
		}
	}

	public void fSetAnimMoveLeftOutro()
	{
		if(mAnimIdle != null && mAnimMoveLeftOutro != null)
		{
			mAnimation.clip = mAnimMoveLeftOutro;
			mAnimation.Play();
			
			StartCoroutine(fWaitThenAnimate(mAnimIdle, mAnimMoveLeftOutro.length));
		}
	}
	#endregion
	#region Collision Methods
	protected void OnTriggerEnter(Collider info)
	{
		// Only contacts that carry a PlayerCollider are handled; everything else is ignored.
		PlayerCollider pCollider = info.gameObject.GetComponentInChildren<PlayerCollider>();
		if(pCollider != null)
		{
			// Knockback does not depend on the shield or on attacking: any player contact outside
			// the one-second window flings the ragdoll root away from the boss at speed 25.
			if(!mInvulnerablePeriod)
			{
				Vector3 knockbackDirection = pCollider.transform.position - transform.position;
				pCollider.PlayerController.mPlayerRagdoll.fGetRootRigidbody().isKinematic = false;
				pCollider.PlayerController.mPlayerRagdoll.fGetRootRigidbody().velocity = knockbackDirection.normalized * 25;
			}

			// A hit counts only when the shield is down, no hit was counted in the last second,
			// and the prince is attacking.
			if(!mShieldActive && !mInvulnerablePeriod && pCollider.PrinceLogic.IsAttacking)
			{
				mInvulnerablePeriod = true;
				StartCoroutine(fInvulnPeriodRoutine());
				mHitsTaken ++;
				if(OnHitTaken != null)
				{
					OnHitTaken(this, new EventArgs());
				}

				// Hits 1 and 2 play the hit clip; hit 3 plays death.
				if(mHitsTaken != 3)
				{
					fSetAnimHit();
					
				}else if(mHitsTaken == 3)
				{
					fSetAnimDeath();
				}

				// The grunt is tied to the sword clip being assigned, so both sounds play or
				// neither does.
				if(mClipHitSword != null)
				{
					AudioSource.PlayClipAtPoint(mClipHitSword, this.transform.position);
					fAudioGrunt();
				}
			}
		}
	}

	private void fOnHitPlayer(object sender, EventArgs e)
	{
		if(OnHitPlayer != null)
		{
			OnHitPlayer(this, new EventArgs());
		}
		fAudioLaugh();

		// The taunt plays only when the boss is idle, so it does not cut into attack or move
		// clips.
		if(mAnimation.clip == mAnimIdle)
		{
			fSetAnimTaunt();
		}
	}
	#endregion
	#region Coroutines

	/// <summary>
	/// One second of immunity that also suppresses knockback in OnTriggerEnter.
	/// </summary>
	private IEnumerator fInvulnPeriodRoutine()
	{
		mInvulnerablePeriod = true;
		yield return new WaitForSeconds(1);
		mInvulnerablePeriod = false;
	}

	/// <summary>
	/// Setting both abort flags ends the follow loop at its next check and halts any running glide.
	/// The one-second wait lets them take effect before the new glide starts and clears mAbortMove.
	/// </summary>
	private IEnumerator fMoveToVulnerableRoutine()
	{
		mAbortMove = true;
		mAbortFollowPlayer = true;
		yield return new WaitForSeconds(1);
		StartCoroutine(fMoveToTransformRoutine(mSidneyVulnerableTransform, 1.5f));
	}

	private IEnumerator fMoveToLeaveRoutine()
	{
		mAbortMove = true;
		mAbortFollowPlayer = true;
		yield return new WaitForSeconds(1);
		StartCoroutine(fMoveToTransformRoutine(mSidneyLeaveTransform, 3f));
	}

	private IEnumerator fMoveToReturnRoutine()
	{
		mAbortMove = true;
		mAbortFollowPlayer = true;
		yield return new WaitForSeconds(1);
		// The return glide takes 1 second; after 3 seconds the second half begins and the follow
		// loop restarts.
		StartCoroutine(fMoveToTransformRoutine(mSidneyReturnTransform, 1f));
		yield return new WaitForSeconds(3);
		mSecondHalf = true;
		StartCoroutine(fFollowPlayerRoutine());
	}

	private IEnumerator fMoveToTalkingRoutine()
	{
		mAbortMove = true;
		mAbortFollowPlayer = true;
		yield return new WaitForSeconds(1);
		StartCoroutine(fMoveToTransformRoutine(mSidneyTalkingTransform, 3f));
	}
	
	public IEnumerator fFollowPlayerRoutine()
	{
		// Clearing a leftover abort flag lets the loop run again after an earlier fMoveTo* call
		// stopped it.
		if(mAbortFollowPlayer)
		{
			mAbortFollowPlayer = false;
		}
		while(!mAbortFollowPlayer)
		{
			Vector3 playerPosition = playerController.transform.position;
			float shortestDistance = float.MaxValue;
			float distance = 0;
			Transform closestTransform = null;
			if(mProjectilesEnabled)
			{
				StartCoroutine(SidneyProjectile());
			}
			// Picks the move point with the smallest distance to the player; ties keep the first
			// one found.
			foreach(Transform t in mSidneyMoveTransforms)
			{
				distance = Vector3.Distance(playerPosition, t.position);
				if(distance < shortestDistance)
				{
					shortestDistance = distance;
					closestTransform = t;
				}
			}
			if(closestTransform != null && closestTransform != mPreviousMoveTransform)
			{
				mPreviousMoveTransform = closestTransform;
				// A zero duration gives an auto-timed glide of mMoveRate seconds.
				StartCoroutine(fMoveToTransformRoutine(closestTransform, 0));
			}

			// The abort flag is checked only after this pause, so a stop request can take up to
			// the full pause to act.
			yield return new WaitForSeconds(UnityEngine.Random.Range(mMinTimeBetweenMoves, mMaxTimeBetweenMoves));
		}
		if(mAbortFollowPlayer)
		{
			mAbortFollowPlayer = false;
		}
	}

	public IEnumerator fMoveToTransformRoutine(Transform t, float duration)
	{
		bool throwProjectile = false;
		// A glide clears any pending abort when it starts, so only aborts raised after this point
		// stop it.
		if(mAbortMove)
		{
			mAbortMove = false;
		}
		Vector3 startPos = this.transform.position;
		Vector3 destinationPos = t.position;

		float lerp = 0;
		float lerpTime = 0;

		mIsMoving = true;
		if(duration <= 0)
		{
			// For distinct points the ratio is 1, so the duration is simply mMoveRate; with the
			// default of 5 every auto-timed glide lasts 5 seconds whatever the distance.
			duration = (destinationPos - startPos).magnitude / Vector3.Distance(startPos, destinationPos);
			duration *= mMoveRate;
			throwProjectile = true;
		}
		while(lerp < 1 && !mAbortMove)
		{
			this.transform.position = Vector3.Lerp(startPos, destinationPos, lerp);
			lerpTime += Time.deltaTime / duration;
			// SmoothStep eases the progress, so the glide speeds up from rest and slows down into
			// the destination.
			lerp = Mathf.SmoothStep(0f, 1f, lerpTime);
			yield return null;
		}
		// Only auto-timed glides in the second half, with projectiles enabled, end by firing.
		if(mSecondHalf && throwProjectile && mProjectilesEnabled)
		{
			StartCoroutine(SidneyProjectile());
		}
		mIsMoving = false;
		if(mAbortMove)
		{
			mAbortMove = false;
		}
	}

	/// <summary>
	/// Sways the yaw between -5 and +5 degrees. Each sweep takes 3 seconds, because lerp grows by
	/// deltaTime/3; starting lerp at 0.5 starts the yaw at 0.
	/// </summary>
	public IEnumerator fRotateRoutine()
	{
		bool lerpingUp = true;
		float lerp = 0.5f;
		float maxRotation = 5;
		float rotationRate = 3;

		while(mAlive)
		{
			// Clamping an overshoot back to 1 lets the exact equality test below detect the end of
			// a sweep.
			lerp = Mathf.Clamp01(lerp);

			if(lerpingUp)
			{
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, 
				                                    Mathf.Lerp(-maxRotation, maxRotation, lerp), 
				                                    transform.eulerAngles.z);
			}else
			{
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, 
				                                    Mathf.Lerp(maxRotation, -maxRotation, lerp), 
				                                    transform.eulerAngles.z);
			}
			// At the end of a sweep the direction flips and lerp restarts at 0, so the next sweep
			// runs back to the other extreme.
			if(lerp == 1)
			{
				lerpingUp = !lerpingUp;
				lerp = 0;
			}else
			{
				lerp += Time.deltaTime / rotationRate;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Bobs the height within plus or minus 0.25 around a base height, one second per sweep, easing
	/// at both ends. Starting lerp at 0.5 gives an offset of 0.
	/// </summary>
	public IEnumerator fHoverMovementRoutine()
	{
		bool lerpingUp = true;
		float lerp = 0.5f;
		float maxMovement = 0.25f;
		float movementRate = 1;

		float initialY = transform.position.y;
		
		while(mAlive)
		{
			if(!mIsMoving)
			{
				if(lerpingUp)
				{
					lerp += Time.deltaTime / movementRate;
				}else
				{
					lerp -= Time.deltaTime / movementRate;
				}
				lerp = Mathf.Clamp01(lerp);
				
				transform.position = new Vector3(transform.position.x,
				                                 initialY + 
				                                 Mathf.SmoothStep(-maxMovement, maxMovement, lerp), 
				                                 transform.position.z);
						
				if(lerp == 0)
				{
					lerpingUp = true;
				}else if(lerp == 1)
				{
					lerpingUp = false;
				}
			}else
			{
				// While a glide runs, the base height follows the boss, so bobbing resumes around
				// the new height without a jump.
				initialY = transform.position.y;
			}
			
			yield return null;
		}
	}

	public IEnumerator SidneyProjectile()
	{
		StartCoroutine(fAnimAttackRoutine());
		// Spawning waits for the intro clip plus a third of the outro length, so the projectile
		// appears partway into the attack animation.
		yield return new WaitForSeconds(mAnimAttackInto.length + mAnimAttackOut.length / 3);
		GameObject projectile = Instantiate(mSidneyProjectileGameObject, mSidneyProjectileSpawnTransform.position, Quaternion.identity) as GameObject;
		tSidneyProjectileAI projectileAI = projectile.GetComponent<tSidneyProjectileAI>();
		// The target is the player's position at spawn time, a fixed point rather than the moving
		// player.
		projectileAI.target = playerController.transform.position;
	}

	public IEnumerator SidneyBarrage(Transform[] mSidneyBarrageTransforms)
	{
		StartCoroutine(fAnimAttackRoutine());
		yield return new WaitForSeconds(mAnimAttackInto.length + mAnimAttackOut.length / 3);
		// Spawns one projectile per given transform, each aimed at that transform's position, all
		// from the same spawn point.
		foreach(Transform t in mSidneyBarrageTransforms )
		{
			GameObject projectile = Instantiate(mSidneyProjectileGameObject, mSidneyProjectileSpawnTransform.position, Quaternion.identity) as GameObject;
			tSidneyProjectileAI projectileAI = projectile.GetComponent<tSidneyProjectileAI>();
			projectileAI.target = t.position;
		}
	}

	#endregion

}
