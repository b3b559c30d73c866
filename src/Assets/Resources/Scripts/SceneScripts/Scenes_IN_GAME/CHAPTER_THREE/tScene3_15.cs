/*
 * Runs a level built from trigger-driven coroutines. Power-ups are revealed first. A slime boss
 * fight in the lab follows, and the slime leaves and the exit gate rises once it falls. Then a
 * crystal takes four hits before it shatters and the scene exits. A five-second fight loop and the
 * hit handlers share the SydneyFighting, SydneyHurt, SydneyMoving and SydneyShieldUp flags, which
 * decide whether a hit counts and when defeat may start. The outro cutscene waits for the tutorial
 * and any content request before it loads LevelMap.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_15")]
public class tScene3_15 : tSceneScript
{
	// public variables...
	public tLevelTrigger triggerStart;
	public tLevelTrigger triggerLab;
	public tLevelTrigger triggerQueen;
	public tLevelTrigger triggerKing;
	public tLevelTrigger triggerSSHitBox;
	public tLevelTrigger triggerCrystalHitBox;
	public tLevelTrigger triggerOpenAltar;
	public tLevelTrigger triggerFinaleCamera;
	public tLevelTrigger triggerSSInfernoHitBox;
	
	public tLevelTrigger[] triggerFail;

	public GameObject Poof;
	public GameObject SlimeBubble;
	public GameObject SlimeProjectile;
	public GameObject SlimeHit;
	public GameObject SS_Lab;
	public GameObject SS_Finale;
	public GameObject LabGate_Exit;
	public GameObject FinaleCollision;
	public GameObject FadeToWhite;	
	public TweenAlpha LabGate_ExitSign;	
	public Transform[] SS_FightLocs;
	public GameObject SlimeCrystal;
	public GameObject CrystalWhiteFlash;
	public GameObject FadeToBlack;
	
	public GameObject PlushkinPower;
	public GameObject QueenPower;
	public GameObject KingPower;
	public ParticleSystem[] MagicChannel;
	
	public TweenScale SlimePuddle01;
	public TweenScale SlimePuddle02;
	public TweenScale SlimePuddle03;
	
	public tGate LabGate_Entrance;
	public tGate Altar_Entrance;
	
	public tLevelCollider SS_Finale_Shield;
	
	public ParticleSystem particleSlimeZ;
	public ParticleSystem CrystalShake_FX;
	public ParticleSystem CrystalShatter_FX;
	public tCameraShot SidneyFinaleCam;

	public AudioSource musicSlimeTheme;
	public AudioSource musicSlimeBattle;
	public AudioSource musicPrinceIngame;
	public AudioSource SS_Lab_Hurt;
	public AudioSource SlimeCrystalHitSFX;
	public AudioSource SlimeCrystalShatterSFX;
	public AudioSource GateOpenSFX;
	public AudioSource SlimePuddleSFX;
	public AudioSource musicCutscene;
	public AudioSource SS_Lab_ShieldUp;
	public AudioSource CrystalAmbient01;
	public AudioSource CrystalAmbient02;

	// private variables...
	private int SS_Attack;
	/// <summary>
	/// Decremented once per accepted hit, so seven accepted hits bring it to 0 and allow defeat.
	/// </summary>
	private int SS_HP = 7; //- 07-07-13 Slime Hit Points...
	/// <summary>
	/// Index of the slime's current fight position, 0 to 3. It selects SS_FightLocs[0..3] for moves
	/// and SS_FightLocs[4..7] for the exit after defeat, so that array needs eight entries. It
	/// starts at 1 to match the first move to SS_FightLocs[1].
	/// </summary>
	private int SS_Loc = 1;
	/// <summary>
	/// Hits arriving while this is above 0 only shake the crystal and lower it, so hits 1 to 3
	/// bring it from 3 to 0 and hit 4 shatters it.
	/// </summary>
	private int Crystal_HP = 3;
	
	/// <summary>
	/// Theme volume saved before the fade-out, so it can be restored when the theme restarts after
	/// defeat.
	/// </summary>
	private float MusicSlimeVolume;
	
	/// <summary>
	/// True while the fight loop runs; defeat clears it, which ends the loop and stops defeat from
	/// starting again.
	/// </summary>
	private bool SydneyFighting;
	/// <summary>
	/// Held true through the 1.25 s hit reaction so further hits are ignored.
	/// </summary>
	private bool SydneyHurt;
	/// <summary>
	/// While true the loop starts no new move and hit handling does not start defeat; the move
	/// coroutine starts defeat after its own wait.
	/// </summary>
	private bool SydneyMoving;
	/// <summary>
	/// Set when a shield raise begins and cleared when the bubble's slime-death event fires; hits
	/// are ignored meanwhile.
	/// </summary>
	private bool SydneyShieldUp;
	/// <summary>
	/// Blocks crystal hits until the 0.5 s shake ends; after the shatter it stays true, so no
	/// further hit is processed.
	/// </summary>
	private bool CrystalShaking;
	
	/// <summary>
	/// Both offsets are added to the slime's position to place the shield bubble.
	/// </summary>
	private Vector3 SlimeBubble_xOffset = new Vector3(0,0.4986f,0);
	private Vector3 SlimeBubble_zOffset = new Vector3(0,0f,-0.45f);
	
	/// <summary>
	/// True while a content request is outstanding; the dismissed and failed events clear it to
	/// release the outro wait.
	/// </summary>
	private bool mWaitingOnUpsight;

	protected override void Start()
	{
		base.Start();
		
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerLab.OnTriggerEntered += fOnTriggerEntered;
		triggerQueen.OnTriggerEntered += fOnTriggerEntered;
		triggerKing.OnTriggerEntered += fOnTriggerEntered;
		
		triggerSSHitBox.OnTriggerEntered += fOnHitSidney;
		triggerCrystalHitBox.OnTriggerEntered += fOnHitCrystal;
		triggerOpenAltar.OnTriggerEntered += fOpenAltar;
		triggerFinaleCamera.OnTriggerEntered += fSetupFinale;
		
		triggerSSInfernoHitBox.OnTriggerEntered += fOnInfernoHitSidney;
		
		// Activating the King power-up only enables the altar trigger; the altar opens when that
		// trigger is later entered.
		KingPower.GetComponent<tPowerUpSpawner>().OnPowerUpActivated += fKingBought;
		
		foreach(tLevelTrigger lTrigger in triggerFail)
		{
			lTrigger.OnTriggerEntered += fOnTriggerFailEntered;
		}
		
		// The intro also starts here without waiting for triggerStart.
		StartCoroutine( fTriggerStart() );
		
		// Static events, so they are removed in OnDestroy to stop them calling into a destroyed
		// scene.
		UpsightManager.contentDismissedEvent		+= fUpsightContentDismissed;
		UpsightManager.contentRequestFailedEvent	+= fUpsightContentFailed;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		UpsightManager.contentDismissedEvent		-= fUpsightContentDismissed;
		UpsightManager.contentRequestFailedEvent	-= fUpsightContentFailed;
	}

	private void fUpsightContentDismissed( string placement, string dismissType )
	{
		mWaitingOnUpsight = false;
	}
	
	private void fUpsightContentFailed( string placement, string error )
	{
		mWaitingOnUpsight = false;
	}

	/// <summary>
	/// One handler serves several triggers and picks the coroutine by comparing the sender to each
	/// field.
	/// </summary>
	private void fOnTriggerEntered(object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;

		if(trigger == triggerStart)
		{
			StartCoroutine( fTriggerStart() );
		}
		else if(trigger == triggerExit)
		{
			StartCoroutine( fTriggerExit() );
		}
		else if(trigger == triggerLab)
		{
			StartCoroutine( fSS_Lab_Phase01() );
		}
		else if(trigger == triggerQueen)
		{
			StartCoroutine( fActivateQueen() );
		}
		else if(trigger == triggerKing)
		{
			StartCoroutine( fActivateKing() );
		}		
	}
	
	private void fOnTriggerFailEntered(object sender, System.EventArgs e)
	{
		StartCoroutine( fFail() );
	}
	
	private void fOpenAltar(object sender, System.EventArgs e)
	{
		Altar_Entrance.fOpen();
	}
	
	private void fKingBought(object sender, System.EventArgs e)
	{
		triggerOpenAltar.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// A touch counts as a hit only while the prince is attacking, no hit reaction is running and
	/// the shield is down.
	/// </summary>
	private void fOnHitSidney(object sender, System.EventArgs e)
	{
		if( tGame.Instance.Prince.IsAttacking 
		    && !SydneyHurt && !SydneyShieldUp)
		{
			StartCoroutine ( fSidneyDamaged() );
		}
	}
	
	/// <summary>
	/// Only objects carrying tProjectileLogic count as hits through this hitbox.
	/// </summary>
	private void fOnInfernoHitSidney(object sender, System.EventArgs e)
	{
		if(triggerSSInfernoHitBox.lastTriggerer.gameObject.GetComponent<tProjectileLogic>() != null
		   && !SydneyHurt && !SydneyShieldUp )
		{
			StartCoroutine ( fSidneyDamaged() );
		}
	}
	
	private void fOnHitCrystal(object sender, System.EventArgs e)
	{
		if(!CrystalShaking)
		{
			StartCoroutine( fCrystalDamaged() );
			// The flag is set in the same frame as the hit, so a second overlap before the shake
			// ends is ignored.
			CrystalShaking = true;
		}
	}
	
	/// <summary>
	/// Bound to each shield bubble's death event; lowering the flag reopens hits and lets the loop
	/// raise a new shield.
	/// </summary>
	private void fDestroySlimeBubble(object sender, System.EventArgs e)
	{
		SydneyShieldUp = false;
	}	
	
	private void fSetupFinale(object sender, System.EventArgs e)
	{
		tGame.Instance.CameraLogic.fAddShot( SidneyFinaleCam );
		FinaleCollision.SetActive(true);
		CrystalAmbient01.Play();
		CrystalAmbient02.Play();
	}
	
	public override void fShowCutscene()
	{
		StartCoroutine( fActThreeOutroScene() );
	}
	
	/// <summary>
	/// Shows the end cutscene and waits for it to finish, then pauses 0.2 s. When the device is
	/// online it sends a content request and waits until one of the events clears the flag. If
	/// offline, or if the request returns false, it goes straight on to load LevelMap.
	/// </summary>
	private IEnumerator fActThreeOutroScene()
	{
		tGame game = tGame.Instance;
		game.MenuFramework.TutorialController.fShowTutorial( "Act3EndCutScene", true );
		
		if(musicCutscene != null)
		{
			musicCutscene.Play();
		}
		
		while(!game.MenuFramework.TutorialController.fCurrentTutorialFinished())
		{
			yield return null;
		}
		
		yield return new WaitForSeconds( 0.2f );
		
		mWaitingOnUpsight = false;
		
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			mWaitingOnUpsight = UpsightHelper.sendContentRequest( "on_game_complete", true, true );
		}
		
		while(mWaitingOnUpsight)
		{
			yield return null;
		}
		
		game.fLoadScene("LevelMap");
	}
	
	private IEnumerator fCrystalDamaged()
	{		
		// Taken on the fourth hit, after three earlier hits have lowered Crystal_HP from 3 to 0.
		if(Crystal_HP <= 0)
		{
			tPlayerController pc = FindObjectOfType(typeof(tPlayerController))as tPlayerController;
			
			if(pc != null)
			{
				tDynamicObject dynamicObject = pc.GetComponentInChildren<tDynamicObject>();
				
				if(dynamicObject != null)
				{
					// Every crystal hit pushes the player left at 5 units per second.
					dynamicObject.fSetVelocity( Vector3.left * 5f );
				}
			}
			
			CrystalAmbient01.Stop();
			CrystalAmbient02.Stop();
			
			tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActThreeOutro07", false );
			
			if(CrystalShatter_FX != null) CrystalShatter_FX.Play();
			SlimeCrystal.GetComponentInChildren<Animation>().Play("SlimeCrystal_shatter");
			SlimeCrystalShatterSFX.Play();
			SS_Finale.GetComponentInChildren<Animation>().Play("SidneySlimeMagicCastEndAnnotated");
			
			foreach(ParticleSystem p in MagicChannel)
			{
				p.Stop();
			}
			
			FadeToWhite.SetActive(true);
			
			// Timing after the shatter: fLeverClear is started at 2.5 s and exits 1 s later at 3.5
			// s; the fade to black begins at 3 s.
			yield return new WaitForSeconds(2.5f);
			
			StartCoroutine( fLeverClear() );
			
			yield return new WaitForSeconds(0.5f);
			
			FadeToBlack.SetActive(true);
		}
		else
		{
			tPlayerController pc = FindObjectOfType(typeof(tPlayerController))as tPlayerController;
			
			if(pc != null)
			{
				tDynamicObject dynamicObject = pc.GetComponentInChildren<tDynamicObject>();
				
				if(dynamicObject != null)
				{
					dynamicObject.fSetVelocity( Vector3.left * 5f );
				}
			}
			
			// Crystal_HP is still 3 only on the first hit, so this tutorial shows once.
			if(Crystal_HP == 3)
			{
				tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActThreeOutro06", false);
			}

			Crystal_HP -= 1;
			
			if(CrystalShake_FX != null) CrystalShake_FX.Play();
			
			// Resetting before playing restarts the white flash on every hit, not only the first.
			if(CrystalWhiteFlash.gameObject.GetComponent<TweenAlpha>() != null)
				CrystalWhiteFlash.gameObject.GetComponent<TweenAlpha>().Reset();
			if(CrystalWhiteFlash.gameObject.GetComponent<TweenAlpha>() != null)			
				CrystalWhiteFlash.gameObject.GetComponent<TweenAlpha>().Play(true);
			
			SlimeCrystal.GetComponentInChildren<Animation>().Play("SlimeCrystal_shake");
			SlimeCrystalHitSFX.Play();
			
			yield return new WaitForSeconds(0.5f);
			
			CrystalShaking = false;
			SlimeCrystal.GetComponentInChildren<Animation>().Play("SlimeCrystal_idle");
		}
		
		yield return null;
	}
	
	/// <summary>
	/// SydneyHurt stays true through the 1.25 s reaction, so hits in that window are dropped. HP
	/// falls only after the wait, for example from 7 to 6 on the first accepted hit.
	/// </summary>
	private IEnumerator fSidneyDamaged()
	{		
		SydneyHurt = true;
		SS_Lab_Hurt.Play();
		
		if(SlimeHit != null) 
		{
			Instantiate(SlimeHit, 
				               (SS_Lab.transform.position + new Vector3(0,2f,-.5f)),
		            			Quaternion.Euler (0,0,0) );
		}
		
		if(SS_HP >= 7)
		{
			SS_Lab.GetComponent<Animation>().Play("SidneySlimeShieldHitAnnotated");
			
			yield return new WaitForSeconds(1.25f);
			
			SS_Lab.GetComponent<Animation>().Play("SidneySlimeIdleAnnotated");
			
			SS_HP -= 1;
			SydneyHurt = false;
		}
		else
		{		
			SS_Lab.GetComponent<Animation>().Play("SidneySlimeShieldHitAnnotated");
			
			yield return new WaitForSeconds(1.25f);
			
			SS_Lab.GetComponent<Animation>().Play("SidneySlimeIdleAnnotated");
			
			SS_HP -= 1;
			SydneyHurt = false;
		}
		
		// If the slime is mid-move, defeat is left to fSS_MoveSydney, which checks HP again after
		// its 2 s wait.
		if(SS_HP <= 0 && SydneyMoving != true && SydneyFighting == true)
		{
			StartCoroutine( fSidneyDefeated() );
		}
	}
	
	private IEnumerator fTriggerStart()
	{		
		yield return new WaitForSeconds(.75f);
		musicSlimeTheme.Play();
		StartCoroutine(fActivatePlushkin());
		
		// Reverse tweens here; the puddles play forward when the fight starts and in reverse again
		// after defeat.
		SlimePuddle01.Play(false);
		SlimePuddle02.Play(false);
		SlimePuddle03.Play(false);
		
		LabGate_ExitSign.Play(true);
		
		yield return null;
	}
	
	/// <summary>
	/// Spawns the poof offset by -1 on z from the power-up and shows the power-up 0.35 s later; the
	/// Queen and King versions follow the same steps.
	/// </summary>
	private IEnumerator fActivatePlushkin()
	{	
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActThreeOutro01", false );
		
		Vector3 PoofOffset = new Vector3(0,0,-1f);
		
		Instantiate(Poof, 
			               PlushkinPower.transform.position + PoofOffset,
		            			Quaternion.Euler (0,0,0) ); 
		
		yield return new WaitForSeconds(0.35f);
		
		PlushkinPower.SetActive(true);
	}
	
	private IEnumerator fActivateQueen()
	{	
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActThreeOutro02", false);
		
		Vector3 PoofOffset = new Vector3(0,0,-1f);
		
		Instantiate(Poof, 
			               QueenPower.transform.position + PoofOffset,
		            			Quaternion.Euler (0,0,0) ); 
		
		yield return new WaitForSeconds(0.35f);
		
		QueenPower.SetActive(true);
	}
	
	private IEnumerator fActivateKing()
	{	
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActThreeOutro05", false);
		
		Vector3 PoofOffset = new Vector3(0,0,-1f);
		
		Instantiate(Poof, 
			               KingPower.transform.position + PoofOffset,
		            			Quaternion.Euler (0,0,0) );
		
		yield return new WaitForSeconds(0.35f);
		
		KingPower.SetActive(true);
	}			
	
	/// <summary>
	/// Closes the lab entrance, then starts the fight 5.25 s later.
	/// </summary>
	private IEnumerator fSS_Lab_Phase01()
	{		
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActThreeOutro03", false);
		
		LabGate_Entrance.fClose();

		yield return new WaitForSeconds(5.25f);

		StartCoroutine( fSS_Lab_Phase02() );
	}	
	
	private IEnumerator fSS_Lab_Phase02()
	{				
		SydneyFighting = true;
		
		// The 3 s glide to SS_FightLocs[1] matches SS_Loc = 1; the 4 s cooldown marks the slime as
		// moving so the loop cannot start another move during the glide.
		StartCoroutine(	fMoveGameObject(SS_Lab, SS_Lab.transform.position, SS_FightLocs[1].position)	);
		StartCoroutine( fSS_Lab_Phase02_MoveCooldown() );
		
		SlimePuddle01.Play(true);
		SlimePuddle02.Play(true);
		SlimePuddle03.Play(true);
		
		// This raise sets SydneyShieldUp before its first yield, so the loop's first turn, with
		// SS_Attack at 0, skips the shield branch. Because SydneyMoving is also still true, that
		// turn does nothing.
		StartCoroutine( fSS_RaiseShield() );
		
		StartCoroutine( fSS_Fight_Music() );
		
		while(SydneyFighting)
		{
			// With SS_Attack 0 and the shield already up, control falls through to the move
			// branch, so values 0 and 2 can both lead to a move.
			if( SS_Attack == 0 && !SydneyShieldUp )
			{
				StartCoroutine( fSS_RaiseShield() );
			}			
			
			else if( SS_Attack == 1 )
			{			
				StartCoroutine( fSS_FireShot() );
			}
			
			else if( !SydneyMoving )
			{				
				StartCoroutine( fSS_MoveSydney() );
			}
			
			// The integer overload excludes the upper bound, giving 0, 1 or 2.
			SS_Attack = Random.Range(0,3);
			
			yield return new WaitForSeconds(5f);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Fades the theme over 0.75 s and starts the battle track after 1 s.
	/// </summary>
	private IEnumerator fSS_Fight_Music()
	{
		MusicSlimeVolume = musicSlimeTheme.volume;
		
		fFadeOutAudio(musicSlimeTheme, .75f);
		
		yield return new WaitForSeconds(1f);

		musicSlimeBattle.Play();

	}
	
	private IEnumerator fSS_Lab_Phase02_MoveCooldown()
	{
		SydneyMoving = true;
		
		yield return new WaitForSeconds(4f);
		
		SydneyMoving = false;
	}
	
	/// <summary>
	/// Locks the camera axes when a target is found, then shows the fail screen 1 s later.
	/// </summary>
	private IEnumerator fFail()
	{
		tTargetTransform targetTransform = tGame.Instance.CameraLogic.GetComponentInChildren<tTargetTransform>();
		
		if(targetTransform != null)
		{
			targetTransform.fSetAxesLocked();
		}
		
		yield return new WaitForSeconds(1f);
		
		DemoInGameGUI.fFail();
	}
	
	/// <summary>
	/// Ends the loop, kills the slime and swaps the music back at the saved volume. It then moves
	/// the slime to the exit point for its current position, drains the puddles, raises the exit
	/// gate and destroys SS_Lab.
	/// </summary>
	private IEnumerator fSidneyDefeated()
	{
		SydneyFighting = false;

		if(SS_Lab.GetComponentInChildren<tSlimeTemp>() != null)
		{
			SS_Lab.GetComponentInChildren<tSlimeTemp>().fActivateSlimeDeath();
		}
		
		fFadeOutAudio(musicSlimeBattle, .75f);
		
		yield return new WaitForSeconds(1f);
		
		musicSlimeTheme.volume = MusicSlimeVolume;
		musicSlimeTheme.Play();
		
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialActThreeOutro04", false);
		
		yield return new WaitForSeconds(3f);
		
		// Exit point is SS_FightLocs[SS_Loc + 4]; for example, SS_Loc 2 uses index 6.
		if(SS_Loc == 0)
		{
			StartCoroutine(	fMoveGameObject(SS_Lab, SS_Lab.transform.position, SS_FightLocs[4].position)	);
		}
		else if(SS_Loc == 1)
		{		
			StartCoroutine(	fMoveGameObject(SS_Lab, SS_Lab.transform.position, SS_FightLocs[5].position)	);
		}
		else if(SS_Loc == 2)
		{		
			StartCoroutine(	fMoveGameObject(SS_Lab, SS_Lab.transform.position, SS_FightLocs[6].position)	);
		}
		else if(SS_Loc == 3)
		{
			StartCoroutine(	fMoveGameObject(SS_Lab, SS_Lab.transform.position, SS_FightLocs[7].position)	);
		}	
		
		yield return new WaitForSeconds(2.25f);
		
		SlimePuddleSFX.Play();
		
		SlimePuddle01.Play(false);
		SlimePuddle02.Play(false);
		SlimePuddle03.Play(false);
		
		yield return new WaitForSeconds(1.75f);

		// The exit gate is lifted 6 units upward over the 3 s glide.
		Vector3 LabGate_ExitClosed = LabGate_Exit.transform.position + new Vector3(0,6f,0);
		
		StartCoroutine( fMoveGameObject(LabGate_Exit, LabGate_Exit.transform.position, LabGate_ExitClosed) );
		GateOpenSFX.Play();
		
		LabGate_ExitSign.Play(false);
		
		Destroy(SS_Lab);
		
		yield return null;
	}
	
	/// <summary>
	/// Starts the exit 1 s after it is called and reports two achievements.
	/// </summary>
	private IEnumerator fLeverClear()
	{
		yield return new WaitForSeconds(1f);
	
		StartCoroutine( fTriggerExit() );
		tGameCenter.fReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER_1");
		tGameCenter.fReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER_2");
	}
	
	/// <summary>
	/// The lerp factor grows by deltaTime / 3 each frame, so a move takes about 3 s. The loop exits
	/// once the factor reaches 1, so the final position written is the one from the last step below
	/// 1.
	/// </summary>
	private IEnumerator fMoveGameObject(GameObject Target, Vector3 startPosition, Vector3 endPosition)
	{
		float lerp = 0f;
		
		while(lerp < 1f)
		{
			Target.transform.position = Vector3.Lerp(startPosition, endPosition, lerp);
			
			lerp += Time.deltaTime / 3f;
			yield return null;
		}
	}	
	
	/// <summary>
	/// The flag is set at once so the loop will not start a second raise. The bubble appears 0.5 s
	/// later and is parented to SS_Lab so it follows the slime's moves. Its death event lowers the
	/// flag.
	/// </summary>
	private IEnumerator fSS_RaiseShield()
	{
		SydneyShieldUp = true;
		
		SS_Lab.GetComponent<Animation>().Blend("SidneySlimeShieldAnnotated");
		
		yield return new WaitForSeconds(0.5f);

		GameObject SlimeBubbleShield = (GameObject)Instantiate( SlimeBubble,
		                                                  (SS_Lab.gameObject.transform.position +
		                                                   SlimeBubble_xOffset + SlimeBubble_zOffset),
		            									 		Quaternion.Euler (0,0,0) );
		
		SlimeBubbleShield.transform.parent = SS_Lab.transform;
		
		SlimeBubbleShield.GetComponent<tSlimeTemp>().OnSlimeDeath += fDestroySlimeBubble;
		
		SS_Lab_ShieldUp.Play();
		
		yield return null;
	}
	
	private IEnumerator fSS_FireShot()
	{
		SS_Lab.GetComponent<Animation>().Play("SidneySlimeAttackOutAnnotated");
		
		yield return new WaitForSeconds(0.5f);
		
		GameObject Projectile = (GameObject)Instantiate( SlimeProjectile,
		                                                  							SS_Lab.transform.position,
		                                                  							Quaternion.identity );
		
		tSidneyProjectileAI projectileAI = Projectile.GetComponent<tSidneyProjectileAI>();
		
		// Aims at where the prince stands when the projectile spawns.
		projectileAI.target = tGame.Instance.Prince.Position;
		
		yield return new WaitForSeconds(cWaitForInGameScreenPush);
		
		SS_Lab.GetComponent<Animation>().Play("SidneySlimeIdleAnnotated");
		
		yield return null;
	}
	
	/// <summary>
	/// Moves along the cycle 1 → 3 → 0 → 2 → 1 and updates SS_Loc at once. After 2 s it either
	/// starts defeat, if HP is spent while fighting, or clears SydneyMoving. When defeat starts,
	/// SydneyMoving stays true.
	/// </summary>
	private IEnumerator fSS_MoveSydney()
	{
		SydneyMoving = true;

		if(SS_Loc == 0)
		{
			StartCoroutine(	fMoveGameObject(SS_Lab, SS_Lab.transform.position, SS_FightLocs[2].position)	);
			SS_Loc = 2;
			yield return new WaitForSeconds(2f);
			if(SS_HP <= 0 && SydneyFighting == true)
			{
				StartCoroutine( fSidneyDefeated() );
			}
			else
			{
				SydneyMoving = false;
			}
		}
		
		else if(SS_Loc == 1)
		{		
			StartCoroutine(	fMoveGameObject(SS_Lab, SS_Lab.transform.position, SS_FightLocs[3].position)	);
			SS_Loc = 3;
			yield return new WaitForSeconds(2f);
			if(SS_HP <= 0 && SydneyFighting == true)
			{
				StartCoroutine( fSidneyDefeated() );
			}
			else
			{
				SydneyMoving = false;
			}
		}
		
		else if(SS_Loc == 2)
		{		
			StartCoroutine(	fMoveGameObject(SS_Lab, SS_Lab.transform.position, SS_FightLocs[1].position)	);
			SS_Loc = 1;
			yield return new WaitForSeconds(2f);
			if(SS_HP <= 0 && SydneyFighting == true)
			{
				StartCoroutine( fSidneyDefeated() );
			}
			else
			{
				SydneyMoving = false;
			}
		}
		
		else if(SS_Loc == 3)
		{
			StartCoroutine(	fMoveGameObject(SS_Lab, SS_Lab.transform.position, SS_FightLocs[0].position)	);
			SS_Loc = 0;
			yield return new WaitForSeconds(2f);
			if(SS_HP <= 0 && SydneyFighting == true)
			{
				StartCoroutine( fSidneyDefeated() );
			}
			else
			{
				SydneyMoving = false;
			}
		}
		
		yield return null;
	}
	
	private IEnumerator fActOutro()
	{			
		yield return null;
	}	
}
