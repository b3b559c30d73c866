/*
 * Runs the level where the princess is taken. On a first visit the slime theme plays, and entering
 * the bedroom volume runs a scripted sequence: input is frozen, the camera cuts to the slime, the
 * princess vanishes, the slime taunts and is removed, and then the battle music and the slime-bat
 * particle attack start. If the player flag "MiniTutorialPrincessKidnap01", the same key as that
 * sequence's first tip, is already set, Start removes the princess, the slime and the bedroom
 * trigger and goes straight to the battle. The intro volume runs a three-second cinematic, and the
 * glass volume plays a clip at the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("SceneScripts/Act 2/tScene2_1")]
public class tScene2_1 : tSceneScript
{	
	public 		tLevelTrigger triggerBedroom;
	public 		tLevelTrigger triggerGlass;
    public 		tLevelTrigger triggerIntro;

	// Cameras
	public 		tCameraShot 		IntroShot;
	public 		tCameraShot 		SidneyShot;
	
	public 		tPath 				pathPrince;
	public 		GameObject 			pathPrinceFollower;

	public 		GameObject 			Princess;
	public 		GameObject 			PrincessPoof;
	public 		GameObject 			SidneyBubbleIdle;
	public 		GameObject 			SidneyBubbleExplode;
	public 		GameObject 			SidneySlime;
	
	public 		ParticleSystem 		particleSlimeBats;

	// Audio 
	public 		AudioClip			clipSlimeBatAttack;
	public		AudioClip			clipGlass;
	
	// Audio 
	public 		AudioSource 	musicSlimeTheme;
	public 		AudioSource 	musicSlimeBattle;
	public 		AudioSource 	musicSlimeStinger;
	public 		AudioSource 	PrincessVanishSFX;
	
	/// <summary>
	/// Loop conditions for the two follow-path coroutines; while its flag is true, a routine copies
	/// the follower's position every physics step.
	/// </summary>
	private 	bool 				mPrincessFollowPath = false;
	private 	bool 				mPrinceFollowPath = true;
	/// <summary>
	/// Checked each frame by fParticleSlimeBatsRoutine; while it is false, the bats keep following
	/// until the particle system stops.
	/// </summary>
	private 	bool 				mExited = false;
	private 	bool 				mSidneySceneViewed = false;
	
	//-----------------------------------------
	
	
	protected override void Start()
	{
		base.Start();

        triggerIntro.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerBedroom.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerGlass.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
        triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		
		// Determine if player has watched Sidney unlock scene yet...
		mSidneySceneViewed = tGame.Instance.Player.fGetFlag("MiniTutorialPrincessKidnap01");
		
		if (mSidneySceneViewed)
		{
			Princess.SetActive(false);
			SidneySlime.SetActive(false);
			SidneyBubbleIdle.SetActive(false);
			
			triggerBedroom.gameObject.SetActive(false);
			
			// Skip right to battle
			StartCoroutine(fParticleSlimeBatsRoutine());
			musicSlimeBattle.Play();
		}
		else
		{
			// Start to play slime level theme music
			musicSlimeTheme.Play();		
		}
		
	}	
	

    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
		
		if (trigger == triggerIntro)
        {
            StartCoroutine(fTriggerIntro());
        }
		if (trigger == triggerBedroom)
		{
			StartCoroutine(fTriggerBedroom());
		}
		else if (trigger == triggerGlass)
		{
			fTriggerGlass();
		}
        else if (trigger == triggerExit)
        {
            StartCoroutine(fTriggerExit());
        }
    }
	
	private IEnumerator fStartRoutine()
	{
		musicSlimeTheme.Play();		
		
		yield break;
	}
	
	private IEnumerator fPrinceFollowPathRoutine()
	{
		while (mPrinceFollowPath == true)
		{
			// The player is placed on the path follower every fixed update, overriding its own
			// movement.
			mPlayerController.gameObject.transform.position = pathPrinceFollower.transform.position;
			yield return new WaitForFixedUpdate();
		}
	}
	
	private IEnumerator fPrincessFollowPathRoutine()
	{
		while (mPrincessFollowPath == true)
		{
			// The princess tracks the same pathPrinceFollower object as the prince.
			Princess.gameObject.transform.position = pathPrinceFollower.transform.position;

			yield return new WaitForFixedUpdate();
		}
	}
	
	private IEnumerator fTriggerIntro()
	{
		// Cinematic Mode.  Canned camera shots for a nice reveal to drop the player in the level.
		fSetCinematicModeEnabled(true);
		
		yield return new WaitForSeconds(3f);
		
		fSetCinematicModeEnabled(false);
		
	}

	
	private IEnumerator fTriggerBedroom()
	{
		// Stop player's movement and animation
		tGame.Instance.Prince.fMakeFall();
		tGame.Instance.Prince.fSetInputEnabled(false);
		tGame.Instance.Prince.fSetPrinceVelocity( new Vector3( 0,0,0));
		
		// cinematic focus on the slime
		tGame.Instance.CameraLogic.fAddShot( SidneyShot, false );
		
		// Fade slime music
		fFadeOutAudio( musicSlimeTheme, 3 );
		
		yield return new WaitForSeconds(2f);
		
		// In game popup tutorial
        tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialPrincessKidnap01", true);
	
		yield return new WaitForSeconds(.2f);
		
		SidneySlime.GetComponent<Animation>().Play("SidneySlimeMagicCastEndAnnotated");
		
		// Princess Poofs 
		Vector3 PrincessPoofOffset = new Vector3(  0, 0.25f, -1 );
		// The poof spawns 0.25 units above the princess and one unit lower on z.
		Instantiate( PrincessPoof, Princess.transform.position + PrincessPoofOffset, Quaternion.Euler(0f, 0f, 0f));		
		PrincessVanishSFX.Play();
	
		yield return new WaitForSeconds(1f);
		
		// Blend fades the idle clip in over the casting clip instead of cutting to it.
		SidneySlime.GetComponent<Animation>().Blend("SidneySlimeIdleAnnotated");
		
		yield return new WaitForSeconds(1.35f);
		
		// Remove Princess
		Destroy(Princess);

		// Stinger on slime's magic begin
		musicSlimeStinger.Play();	

		SidneyBubbleIdle.SetActive(false);
		// The idle bubble is swapped for its explode version at the moment the princess is
		// removed.
		SidneyBubbleExplode.SetActive(true);
		yield return new WaitForSeconds(.35f);
	
		// Animation
		SidneySlime.GetComponent<Animation>().Play("SidneySlimeTauntAnnotated");

		yield return new WaitForSeconds(2.45f);	
		PrincessPoofOffset = new Vector3(  0, 1f, -1 );
		// The second poof appears one unit above the slime, 2.8 seconds after the princess was
		// removed (0.35 + 2.45).
		Instantiate( PrincessPoof, SidneySlime.transform.position + PrincessPoofOffset, Quaternion.Euler(0f, 0f, 0f));
		PrincessVanishSFX.Play();
		yield return new WaitForSeconds(1.35f);

		// Remove cinematic camera shot
		tGame.Instance.CameraLogic.fRemoveShot( SidneyShot );
		
		// Allow input
		tGame.Instance.Prince.fSetInputEnabled(true);
		
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialPrincessKidnap02", true);
		
		// Slime up the music
		musicSlimeBattle.Play();
		
		AudioSource.PlayClipAtPoint( clipSlimeBatAttack, mPlayerController.transform.position, 1f);
		
		// Magic Attack
		StartCoroutine( fParticleSlimeBatsRoutine() );
		
		yield return new WaitForSeconds(0.75f);
		
		// Slime gone
		Destroy(SidneySlime);
		
		yield return new WaitForSeconds(3f);
	}

	
	private void fTriggerGlass()
	{
		AudioSource.PlayClipAtPoint( clipGlass, mPlayerController.transform.position, 1f);
	}


	IEnumerator fParticleSlimeBatsRoutine()
	{
		Transform t = mPlayerController.transform;
		Transform particleTransform = particleSlimeBats.transform;
		Vector3 pos = t.position;
		
		// The emitter starts 25 units below the player's x at a fixed z of 6, keeping the player's
		// y.
		particleTransform.position = new Vector3(pos.x - 25f, pos.y, 6);
		
		particleSlimeBats.Play();
		
		// The loop ends once the particle system stops playing or mExited is true; until then the
		// emitter is re-placed relative to the player each frame.
		while (!mExited && particleSlimeBats.isPlaying)
		{
			pos = t.position;
			particleTransform.position = new Vector3(pos.x - 25f, pos.y, 6);
			
			yield return null;
		}
	}
	
	
	/// <summary>
	/// Moves Target through each node of pathFollow in turn, lerping from its current position to
	/// the node. Each leg lasts its straight-line length divided by the path's total length, times
	/// mPathTime; for example, a 5-unit leg on a 20-unit path with mPathTime 8 takes 5 / 20 × 8 = 2
	/// seconds.
	/// </summary>
	IEnumerator fGameObjectPathRoutine(GameObject Target, tPath pathFollow, float mPathTime, bool SnapToStartNode, float WaitTimeBeforeStart) 
	{
		float 		lerp = 0f;
		Transform [] pathTransforms = pathFollow.pNodeList;
		float 		pathTotalDistance =  pathFollow.pTotalLength;
		float 		normalizedDistance = 1.0f;
		
		yield return new WaitForSeconds(WaitTimeBeforeStart);
		
		// Without snapping, the first leg runs from wherever Target is to node 0.
		if (SnapToStartNode)
		{
			// Snap the player to the first node
			Target.transform.position  = pathTransforms[0].position;
		}
		
		foreach (Transform t in pathTransforms)
		{
			// When Target already sits on the node, as with node 0 after snapping, the leg length
			// is 0. The step below then divides by 0, lerp becomes infinite, and the leg ends
			// after one frame.
			normalizedDistance = ((t.position - Target.transform.position).magnitude/pathTotalDistance);
			normalizedDistance *= mPathTime;
			
			Vector3 startPosition = Target.transform.position;
			
			lerp = 0f;		
			while (lerp < 1.0f)
			{
				Target.transform.position = Vector3.Lerp (startPosition, t.position, lerp);;
			
				// lerp advances by the share of the leg's duration that passed this frame. The
				// last frame leaves lerp below 1, so Target can stop just short of a node, and the
				// next leg starts from that point.
				lerp += Time.deltaTime / normalizedDistance;
				yield return null;
			}		
		}
	}
}
