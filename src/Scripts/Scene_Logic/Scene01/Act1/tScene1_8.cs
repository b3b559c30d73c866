/*
 * Runs a tutorial level that introduces the King power-up. Two trigger volumes each start a
 * cinematic runaway that plays an effect, freezes the prince's input while the king runs off, then
 * replaces the king with a vanish effect. The second runaway also shows SleepingKing and sets
 * mIsKingEnabled. After that, entering triggerKing arms a tap input, and the tap wakes the king
 * and swaps LockedAbility for KingAbility. Activating that ability re-enables the tutorial trigger
 * that opens the power-up menu, shows swipe instructions and opens the gate. A stored player flag
 * removes the cinematics on repeat visits.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_8")]
public class tScene1_8 : tSceneScript
{
	// Player trigger volumes
	public 	tLevelTrigger 	triggerStart;
	public 	tLevelTrigger 	triggerCinematicKing01;
	public 	tLevelTrigger 	triggerCinematicKing02;
	public 	tLevelTrigger 	triggerKing;
    public 	tLevelTrigger 	triggerKingTutorial;
    public 	tLevelTrigger	triggerKingTutorialDismiss;
    public 	tLevelTrigger 	triggerJumpTutorial;
    public 	tLevelTrigger 	triggerJumpTutorialDismiss01;
	public 	tLevelTrigger 	triggerJumpTutorialDismiss02;
	
	// Tutorial instructions
	public  GameObject 		KingInstructions01;			// Swipe to dismiss
	public  GameObject 		KingInstructions02;			// Tap to dismiss
	
	// Complex scene objects
	public GameObject 		CinematicKing01;
	public GameObject 		CinematicKing02;
	public GameObject 		SleepingKing;
	public GameObject		RepeatVisitsKings;
	public GameObject 		KingTap;
	public tGate 			gate;
	
	// Ability unlock animation
	public GameObject 			LockedAbility;
	public GameObject 			KingAbility;
	public tPowerUpSpawner 		KingSpawner;
	public GenericTouchInputScript KingUnlockTrigger;
	public GameObject 			KingUnlockTap;
	public AudioSource 			KingFX;
	public GameObject 			KingVanishFx;
	
	// Misc.
	private bool 					mIsKingEnabled = false;
	private tKingLogic 				CinematicKingLogic01;
	private tKingLogic 				CinematicKingLogic02; 	
	/// <summary>
	/// KingInstruct01Shown and KingInstruct02Shown make each instruction panel appear at most once
	/// per scene load.
	/// </summary>
	private bool 					KingInstruct01Shown = false;
	private bool 					KingInstruct02Shown = false;
	private bool 					mKingPreviouslyObtained = false;
	
	/// <summary>
	/// Added to the king's pelvis bone position, so each runaway's vanish effect spawns 0.75 units
	/// higher and one unit lower on z.
	/// </summary>
	private 	Vector3 		cSpawnEffectOffset = new Vector3( 0f, 0.75f, -1 );
	
	
	//-----------------------------------------
	
	protected override void Start()
	{
		base.Start();
		
		// Set up trigger volumes events
        triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerCinematicKing01.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerCinematicKing02.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerKing.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerKingTutorial.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerKingTutorialDismiss.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        // The swipe instructions are hidden when the player leaves this volume, not when they
        // enter it. Entry still reaches fOnTriggerEntered, which has no branch for this trigger.
        triggerKingTutorialDismiss.OnTriggerExited += new EventHandler<EventArgs>(fDismissInstructions01);
        triggerJumpTutorial.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerJumpTutorialDismiss01.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerJumpTutorialDismiss02.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		
		// King Power Button Toggle
        KingAbility.GetComponent<tPowerUpSpawner>().OnPowerUpActivated += new EventHandler<EventArgs>(fKingPowerBought01);
		
        // Link up ref of Cinematic Kings
        CinematicKingLogic01 = CinematicKing01.GetComponent<tKingLogic>();
        CinematicKingLogic02 = CinematicKing02.GetComponent<tKingLogic>();
		
		// King Unlockable Ability Animation Settings
		KingUnlockTrigger.OnInputDetected += new EventHandler<EventArgs>(fUnlockTriggerLink);
		
		// Tutorial stuff
		StartCoroutine(fTriggerStart());
		
		mKingPreviouslyObtained = tGame.Instance.Player.fGetFlag("MiniTutorialKingUnlocked");
		
		// On a repeat visit the cinematic kings, their triggers and the jump tutorial trigger are
		// deactivated, the gate opens at once, and RepeatVisitsKings is shown. SleepingKing is
		// never activated and mIsKingEnabled stays false, so triggerKing keeps showing the tease
		// tip.
		if (mKingPreviouslyObtained)
		{
			
			CinematicKing01.SetActive(false);
			CinematicKing02.SetActive(false);
			
			triggerCinematicKing01.gameObject.SetActive(false);
			triggerCinematicKing02.gameObject.SetActive(false);
			
			triggerJumpTutorial.gameObject.SetActive(false);
			
			gate.fOpen();
			
			RepeatVisitsKings.SetActive(true);
			
		}
		
	}
	
//---------------------------------------------------------
// Event Links
//---------------------------------------------------------

    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;

        if (trigger == triggerStart)
        {
            StartCoroutine(fTriggerStart());
        }
        else if (trigger == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
		else if (trigger == triggerCinematicKing01)
		{
            StartCoroutine(fCinematicKingRunaway01());
		}
		else if (trigger == triggerCinematicKing02)
		{
			StartCoroutine(fCinematicKingRunaway02());
		}
        else if (trigger == triggerKing)
        {
			fTriggerKing();
        }
        else if (trigger == triggerKingTutorial)
        {
			StartCoroutine(fKingInstructionsShow());
        }
        else if (trigger == triggerJumpTutorial)
		{
            // The panel appears only if the prince is grabbing at the moment of entry. Entering
            // while not grabbing leaves KingInstruct02Shown false, so a later entry can still show
            // it.
            if (KingInstruct02Shown == false)
            {
                if (tGame.Instance.Prince.IsGrabbing == true)
                {
                    KingInstructions02.SetActive(true);
                    KingInstruct02Shown = true;
                }
            }
        }
		else if (trigger == triggerJumpTutorialDismiss01 || trigger == triggerJumpTutorialDismiss02)
		{
			// Either dismiss volume hides the jump instructions, but only if the prince is still
			// grabbing one frame later.
			StartCoroutine(fDismissTap());
		}

    }
	
	
	/// <summary>
	/// Fires when KingUnlockTrigger detects input, which fTriggerKing allows only after the second
	/// runaway.
	/// </summary>
	void fUnlockTriggerLink (System.Object sender, EventArgs e)
	{
			StartCoroutine(fUnlockKing());
	}
	
	void fDismissInstructions01 (System.Object sender, EventArgs e)
	{
			StartCoroutine(fDismissSwipe());
	}
	
    void fKingPowerBought01(System.Object sender, EventArgs e)
    {
			StartCoroutine(fKingPowerBought02());
	}

	
//---------------------------------------------------------
// Routines
//---------------------------------------------------------

    private IEnumerator fKingInstructionsShow()
    {
        // The flag is set before the first wait, so re-entering the volume during the 1.5-second
        // delay does not start a second menu or sequence.
        if (KingInstruct01Shown == false) 
		{
			KingInstruct01Shown = true;
			
			yield return new WaitForSeconds( 0.5f );	
			
			// This is the live power up menu show logic.
			 
			StartCoroutine( fKingPowerUnlockMenu() );
			
			// The menu coroutine runs alongside this one. The swipe panel, the gate and the
			// dismiss volume follow 1.5 seconds after entry (0.5 + 1.0).
			yield return new WaitForSeconds( 1.0f );	
			KingInstructions01.SetActive(true);
			gate.fOpen();
			// The dismiss volume is activated only now, so the swipe panel cannot be dismissed
			// before it is shown.
			triggerKingTutorialDismiss.gameObject.SetActive(true);
		}

	}
	
	
    private IEnumerator fKingPowerBought02()
    {
		yield return null;
		
		// Reactivating this volume lets the player enter it again. KingInstruct01Shown still keeps
		// fKingInstructionsShow from repeating.
		triggerKingTutorial.gameObject.SetActive(true);
		KingTap.SetActive(false);
	}
	
	
     private IEnumerator fDismissSwipe()
    {
		yield return null;
		
		KingInstructions01.SetActive(false);

	}


     private IEnumerator fDismissTap()
    {
		yield return null;
		
		if (tGame.Instance.Prince.IsGrabbing)
		{
			KingInstructions02.SetActive(false);		
		}
	}
	
	IEnumerator fCinematicKingRunaway01()
	{
		// Play Accent FX
		KingFX.Play();
		
		// Launch King Runaway
		CinematicKingLogic01.fRunLeft();
        tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKingTease03", true);

		// Disable player
		tGame.Instance.Prince.fSetInputEnabled( false );
		
		// Wait for runaway
		yield return new WaitForSeconds(3.5f);
		
		// Poof King from camera
		Transform KingModel = CinematicKing01.gameObject.transform.FindChild( "ref_frame/bind_pelvis" );
		Instantiate( KingVanishFx, KingModel.position + cSpawnEffectOffset, Quaternion.Euler(0f, 0f, 0f));		
		Destroy( CinematicKing01 );	
		
		// Re-enable player
		tGame.Instance.Prince.fSetInputEnabled( true );

	}
	
	
	IEnumerator fCinematicKingRunaway02()
	{
		// Play Accent FX
		KingFX.Play();
		
		// Launch King Runaway
		CinematicKingLogic02.fRunRight();
        tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKingTease04", true);

		// Disable player
		tGame.Instance.Prince.fSetInputEnabled( false );
		
		// Wait for runaway
		yield return new WaitForSeconds(4.25f);
		
		// Poof King from camera
		Transform KingModel = CinematicKing02.gameObject.transform.FindChild( "ref_frame/bind_pelvis" );
		Instantiate( KingVanishFx, KingModel.position + cSpawnEffectOffset, Quaternion.Euler(0f, 0f, 0f));		
		Destroy( CinematicKing02 );	
		
		// The sleeping king appears, and triggerKing starts arming the unlock, only once this
		// runaway has finished.
		mIsKingEnabled = true;
		SleepingKing.SetActive( true );		
		
		// Re-enable player
		tGame.Instance.Prince.fSetInputEnabled( true );
		
	}
	
	
	private IEnumerator fUnlockKing()
    {
		// yield for tap dismiss
		yield return null;
		KingUnlockTap.SetActive(false);
		
		// Input is switched off right away, so further taps during the roughly 5.45-second
		// sequence (4.3 + 0.3 + 0.5 + 0.35) cannot start fUnlockKing again.
		KingUnlockTrigger.allowInput = false;

		// In game popup tip
        tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKingUnlocked", true);
		
		// Activate GameCenter achievement
		tGameCenter.fReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");

		// King Awakens animation
		SleepingKing.animation.Play("KingAwakenAnnotated");
		yield return new WaitForSeconds(4.3f);

		// Poof from scene
		Vector3 KingPoofOffset = new Vector3( -0.2f, 1f, -1 );
		Instantiate( KingVanishFx, SleepingKing.transform.position + KingPoofOffset, Quaternion.Euler(0f, 0f, 0f));		
		yield return new WaitForSeconds(.3f);
		// SleepingKing is removed 0.3 seconds after its vanish effect spawns.
		Destroy( SleepingKing );	
		yield return new WaitForSeconds(.5f);
		
		// Pass Unlockable ability
		Vector3 LockedPoofOffset = new Vector3( 0f, 0f, -1 );
		Instantiate( KingVanishFx, LockedAbility.transform.position + LockedPoofOffset, Quaternion.Euler(0f, 0f, 0f));		

		yield return new WaitForSeconds(0.35f);
		// The swap happens 0.35 seconds after the effect at LockedAbility's position. KingTap
		// stays visible until fKingPowerBought02 hides it.
		LockedAbility.SetActive(false);
		KingAbility.SetActive(true);
		KingTap.SetActive(true);
	}
	
	void fTriggerKing()
	{
		if (mIsKingEnabled)
		{
			KingUnlockTap.SetActive(true);
			KingUnlockTrigger.allowInput = true;
			// Destroying the trigger component removes the volume's trigger script, so the unlock
			// tap is armed once.
			Destroy(triggerKing);
	        
			tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKingTease05", true);
			
		}
		else
		{
	        // Before the second runaway, and on repeat visits, entering this volume only shows a
	        // tease tip.
	        tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKingTease02", true);
		}
        
      
	}
	
	private IEnumerator fTriggerStart()
    {
        yield return new WaitForSeconds(1f);
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialKingTease01", true);
    }
	
	IEnumerator fKingPowerUnlockMenu()
    {
        // The popup is requested first so that FindObjectOfType, which returns only active
        // objects, can find its tPowerUpUnlockMenu.
        tGame.Instance.MenuFramework.ChangePopupMenu(eMenuID.PowerUpUnlock);
        tPowerUpUnlockMenu mPowerUpUnlockMenu = (tPowerUpUnlockMenu)FindObjectOfType(typeof(tPowerUpUnlockMenu));
		mPowerUpUnlockMenu.fUnlockPowerUp(tRoyalAbilityController.RoyalAbility.PowerUpKing);
		
		yield return null;
    }
	
}
