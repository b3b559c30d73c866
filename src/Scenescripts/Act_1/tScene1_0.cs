/// <summary>
/// Temporary level script to demonstrated Act 1 intro triggers and movement scripts.
/// </summary>
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("SceneScripts/Act 1/tScene1_0")]
public class tScene1_0 : tSceneScript {
	public tLevelTrigger 		triggerRing;						//Trigger to give player Ring.
	public tLevelTrigger 		triggerGloveTutorialClose; 		// Tutorial trigger to make gloves visible.
	public GenericTouchInputScript RingStartTrigger; 				// Tutorial trigger to start the ring moving.
	public tCameraShot 			IntroShot; 						// Introductory camera shot.
	public GameObject 			RingDespawnFX; 					// Sparkle FX on ring disapears.
	public GameObject 			MagicRing; 						// Magic ring.
	public GameObject pathRingFollower;
	public GameObject SidneySlime; 								// Sidney Slime used for the boss intro Tutorial.
	[SerializeField] private string mNextLevel = "1_1";				//Next level to pull up.
	
	public GameObject glovedHands;								// hands wearing gloves
	public GameObject tapText;									// hint text for tap the ring
	
	public TweenPosition gloveTween;							// hint animation for tween they gloves to the right
	public TweenScale shrinkRing;								// ring shrousd down on collection
	public tHintArrow hintGlove;								// arrow pointing left blurb
	
	public tPath pathRing;										// path of ring from Prince to slime
	public tPath pathGlove;										// path of glove arrow from Prince -> slime ->  glove -> Prince
	
	public AudioSource musicPrinceIngame; 							// music: starting levels
	public AudioSource musicStingPuzzle; 							// music: sting when puzzle hints start
	
	public AudioSource musicStingSlime;								// music: when slime shows up
	public AudioSource stingOpening;								// music: satlettes ship showing up
	
	public AudioSource ringIdle; 									// sfx: ring idle sound
	public AudioSource ringTap; 									// sfx: ding tapping sound when collecting ring
	
	private bool mRingFollowPath = false;
	
	private bool mShowGloveTutorial = false;
	private bool mPlayTweenGlove = false;
	
	protected override void Start()
	{
		base.Start();
		triggerExit.OnTriggerEntered += fOnTriggerEntered;	
		triggerRing.OnTriggerEntered += fOnTriggerEntered;		
		triggerGloveTutorialClose.OnTriggerEntered += fOnTriggerEntered;	
		triggerGloveTutorialClose.OnTriggerExited += fDisableGloveTutorial;		
		RingStartTrigger.OnInputDetected += fStartRingMoveRoutine;
		
		StartCoroutine(fSidneyIntro());	
		
		tGame.Instance.RequestManager.fWallPostSetPending(Localization.Localize("Facebook_Post_Started_Playing_Title"),
	                                                      string.Format( Localization.Localize("Facebook_Post_Started_Playing_Desc" ), tGame.Instance.Player.FacebookProfile.fGetName()), "TSP_FBWP_StartPlaying.png" );
	}

	protected override IEnumerator
	fTriggerExit()
	{
		tGame.Instance.Prince.fSetInputEnabled(false);
		tTargetTransform lTransformTarget = tGame.Instance.CameraLogic.GetComponentInChildren<tTargetTransform>();
		if(lTransformTarget != null)
		{
			lTransformTarget.fSetAxesLocked();
		}
		
		tGame.Instance.MenuFramework.EnableTransitionMenu(this.gameObject);
		
		yield return new WaitForSeconds(1.0f);
	}
	
	protected void 
	TransitionMenuEnabled()
	{
		//Begin loading the next level.
		tGame.Instance.MenuFramework.fSetHudEnabled(true);
		tGame.Instance.fLoadScene(mNextLevel);
	}
	
	private void
	fOnTriggerEntered(object sender, EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		
		if (trigger == triggerExit){
			StartCoroutine(fTriggerExit());
		}
		else if (trigger == triggerRing){
			StartCoroutine(fTriggerRing());
		}				
	}
	
	private void
	fDisableGloveTutorial(object sender, EventArgs e)
	{
		mShowGloveTutorial = false;
		StartCoroutine(fSetGlovesOff());
	}

	private void
	fStartRingMoveRoutine(object sender, EventArgs e)
	{
		tapText.SetActive(false);
		MagicRing.gameObject.GetComponentInChildren<Animation>().Stop();
		MagicRing.gameObject.GetComponentInChildren<Animation>().Play("PrinceRingToss");
		
		StartCoroutine(fTriggerRing());	
		
		ringIdle.Stop();
		ringTap.Play();
		shrinkRing.Play(true);
	}
	
	//////////////////////////////// Wear Gloves Tutorial ////////////////////
	
	private IEnumerator
	fSetGlovesOff()
	{
		mPlayTweenGlove = false;
		
		yield return new WaitForSeconds(0f);
		glovedHands.SetActive(false);
	}

	private IEnumerator
	fCycleGlovesTween()
	{		
		mPlayTweenGlove = true;					
		yield return new WaitForSeconds(.5f);
		gloveTween.Play(true);				

		yield return new WaitForSeconds(2.3f);
		
		
		while(mPlayTweenGlove)
		{			
			gloveTween.Reset();
			yield return new WaitForSeconds(.5f);
			gloveTween.Play(true);			
			yield return new WaitForSeconds(2.3f);
		}
		
			
	}
	
	//////////////////////////////// Boss Intro Tutorial ////////////////////
	
	private IEnumerator
	fSidneyIntro()
	{
		tGame gameInstance = tGame.Instance;
		
		// Add camera and focus on Sidney as a spotlight
		gameInstance.Prince.fSetInputEnabled( false );
		gameInstance.CameraLogic.fAddShot( IntroShot, true );

		
		string PrinceEmpowerAnim = "PrincePerilousEmpoweredAnnotated";
		gameInstance.Prince.fMakeAnimate( PrinceEmpowerAnim, 0.0f );
		gameInstance.Prince.fPauseAnimation( true );
		
		Vector3 PrinceLoc = new Vector3( 0.8022639f, 0.0859056f, 0f );
		gameInstance.Prince.gameObject.transform.position = PrinceLoc;
		
		tGame.Instance.BuffController.fApplyBuff( tBuff.tBuffType.InfiniteMagic, null, tGame.Instance.Prince.gameObject );
		
		//hide the HUD
		tInGameScreen Menu = FindObjectOfType( typeof( tInGameScreen ) ) as tInGameScreen;
		if( Menu != null )
		{
			UIPanel HUD = Menu.gameObject.GetComponent<UIPanel>();
			HUD.alpha = 0.0f;
			UIPanel ProgressMeter = Menu.mWidgets.mProgressMeterSlider.gameObject.GetComponent<UIPanel>();
			ProgressMeter.alpha = 0.0f;
		}
		
		
		yield return new WaitForSeconds( .5f );
		
		//tutorial call
		gameInstance.MenuFramework.TutorialController.fShowTutorial( "MiniTutorialSidneyIntro", false );
		
		yield return new WaitForSeconds( 1f );
		
		// sting it up
		stingOpening.Play();
		
		SidneySlime.GetComponent<Animation>().Blend("SidneySlimeTauntAnnotated");
		yield return new WaitForSeconds( cWaitForInGameScreenPush );	
		
		// sidneyy goes into idle anim for menu push so you can see him
		SidneySlime.GetComponent<Animation>().Blend("SidneySlimeIdleAnnotated");
		yield return new WaitForSeconds( .25f );	

		// sidney flies away
		SidneySlime.GetComponent<Animation>().Blend("SidneySlimeHooverLeftIntoAnnotated");
		float lerp = 0.0f;
		Vector3 startPosition = SidneySlime.transform.position;
		Vector3 endPosition = startPosition + new Vector3( 7.5f, 0f, 0f );
		while(lerp < 1.0f)
		{
			SidneySlime.transform.position = Vector3.Lerp(startPosition,endPosition,lerp);
			lerp += Time.deltaTime / 2.0f;
			yield return null;
		}
		
		// play the ring idle sound
		ringIdle.Play();
		
		
		// Cleanup
		SidneySlime.SetActive(false);
		
		
		// start tutorials via callback
		StartCoroutine( fOpeningTutorials() );
	}
	
	// hack for delaying opening hint
	private IEnumerator
		fOpeningTutorials()
	{
		yield return null;
		
		yield return new WaitForSeconds( cWaitForInGameScreenPush );
		
		//ring allow start
		RingStartTrigger.allowInput = true;
		tapText.SetActive(true);
	}
	
	private IEnumerator
	fTriggerRing()
	{
		
		yield return new WaitForSeconds(1.0f);
		
		GameObject princeGameObject = mPlayerController.gameObject;
		
		tGame gameInstance = tGame.Instance;		
		
		gameInstance.CameraLogic.fRemoveShot(IntroShot);
		
		Destroy(MagicRing);
		
		// unpause him
		gameInstance.Prince.fPauseAnimation( false );
		
		// begin his empower fx
		GameObject EmpowerFX = Instantiate( RingDespawnFX, princeGameObject.transform.FindChild("bind_pelvis").position, Quaternion.identity ) as GameObject;		
		EmpowerFX.transform.parent = princeGameObject.transform.FindChild("bind_pelvis");
		
		yield return new WaitForSeconds( 4.3f );
		
		//enable hands wearing gloves
		glovedHands.SetActive(true);
	
		StartCoroutine( fCycleGlovesTween() );
		
		yield return new WaitForSeconds( 1f );
		
		gameInstance.Prince.fSetInputEnabled(true);
	}
	
	private IEnumerator
	fGloveTutorial()
	{
		mShowGloveTutorial = true;
		yield return new WaitForSeconds( .5f );
		StartCoroutine( fPathRingRoutine(pathGlove, 1.0f, true, 0f ) );
	}
	
	private IEnumerator
	fRingFollowPathRoutine()
	{
		while(mRingFollowPath)
		{	
			if(MagicRing.gameObject != null)
			{
				MagicRing.gameObject.transform.position = pathRingFollower.transform.position;
			}
			yield return null;
		}
	}

	//Moves the follower GameObject in a path.  pathFollow is the path that is executed, which is found in the Scenescript GameObject in the Scene (level).
	//mPathTime is how long it will take the follower to move from one path point to the next.  
	//SnapToStartNode when true "snaps" the follower GameObject to the path's starting point.  Feel free to change as you need for your level. 
	private IEnumerator
	fPathRingRoutine(tPath pathFollow, float mPathTime, bool SnapToStartNode, float WaitTimeBeforeStart)
	{
		float lerp = 0.0f;
		Transform[] pathTransforms = pathFollow.pNodeList;
		float pathTotalDistance = pathFollow.pTotalLength;

		float normalizedDistance = 1.0f;
		tapText.SetActive(false);
  
		yield return new WaitForSeconds(WaitTimeBeforeStart);
		
		if(SnapToStartNode)
		{
			pathRingFollower.transform.position = pathTransforms[0].position;
		}

		foreach(Transform t in pathTransforms)
		{
			normalizedDistance = (t.position - pathRingFollower.transform.position).magnitude / pathTotalDistance;
			normalizedDistance *= mPathTime;
			
			Vector3 startPosition = pathRingFollower.transform.position;
			lerp = 0.0f;
	        while(lerp < 1.0f)
		    {						
		        pathRingFollower.transform.position = Vector3.Lerp(startPosition, t.position, lerp); 
			    lerp += Time.deltaTime / normalizedDistance;
				yield return null;
		    }
		}
		
		mRingFollowPath = false;
		
		if(mShowGloveTutorial)
		{
			StartCoroutine( fPathRingRoutine(pathGlove, 1.0f, true, .66f ) );
		}
		
		StartCoroutine( fTriggerRing() );
	}
}
