/*
 * Runs the scripted intro of an Act 1 scene plus a drag tutorial. Start routes six triggers into
 * one dispatcher, hides the magic gem prompt once the player's MiniTutorialMagicJewels flag is
 * set, and enters cinematic mode. triggerStart takes input away, stops the level clock, drops the
 * gate collider, makes the lower floor frictionless and pushes the prince right; triggerIntroEnd
 * restores these and returns control. The drag triggers show and hide a glove and text. The
 * friction fields carry values from triggerStart to triggerIntroEnd.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_3")]
public class tScene1_3 : tSceneScript
{	
	public tLevelTrigger 	triggerStart					= null;					// Standard level trigger.
	public tLevelTrigger 	triggerIntroCam					= null;					// Standard level trigger.
	public tLevelTrigger 	triggerIntroEnd					= null;					// Standard level trigger.
	public tLevelTrigger	triggerDragTutorialStart		= null;
	public tLevelTrigger	triggerDragTutorialEnd			= null;

	public GameObject 		introGateCollider				= null;	
	public GameObject		lowerFloorColliders				= null;
	public GameObject 		dragText						= null;	
	public GameObject 		dragGlove						= null;		
	public GameObject 		dragArrow						= null;
	public GameObject		tutorialMagicGem				= null;
	public GameObject		shortcutAwnings					= null;
	
	public tCameraShot		IntroShot						= null;					// Camera Shot.
	    
	public tPath		 	pathIntro						= null; 				// Path.
	    	
	public AudioSource 		musicPrinceIngame				= null;
	public AudioSource 		musicStingerPuzzle				= null;
	
	/// <summary>
	/// One saved set serves all colliders: fTriggerStart overwrites it per collider, so
	/// fTriggerIntroEnd restores each collider to the last one's values.
	/// </summary>
	private float          mDynamicFriction, mStaticFriction;
    private PhysicMaterialCombine mPhysMatCombine;
    	
    protected override void Awake() {
   		base.Awake();
    	// Set in Awake so the start shot exists before any Start in the scene runs.
    	tGame.Instance.StartOfSceneShot = IntroShot;
     }

	protected override void Start() {
		base.Start();

		triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerIntroCam.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerIntroEnd.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

		triggerDragTutorialStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerDragTutorialEnd.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		
		if (tGame.Instance.Player.fGetFlag("MiniTutorialMagicJewels")){
			tutorialMagicGem.SetActive(false);
		}

		fSetCinematicModeEnabled(true);
	}
	
	// triggerplanes
	private void fOnTriggerEntered(object sender,
	                               EventArgs e)
	{
		// Triggers are told apart by reference, and unmatched senders do nothing.
		tLevelTrigger t = (sender) as tLevelTrigger;

		if (t == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if (t == triggerIntroCam)
		{
			StartCoroutine(fTriggerIntroCam());
		}
		else if (t == triggerIntroEnd)
		{
			StartCoroutine(fTriggerIntroEnd());
		}
		else if (t == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
		else if (t == triggerDragTutorialStart)
		{
			StartCoroutine(fEnableDragTutorial());
		}
		else if (t == triggerDragTutorialEnd)
		{
			StartCoroutine(fDisableDragTutorial());
		}
	}	

	// on start of area:
	private IEnumerator fTriggerStart()
	{
		// The level clock is stopped here rather than in Start, 0.05 seconds after the trigger,
		// together with disabling input.
		yield return new WaitForSeconds(0.05f);
		
		tGame.Instance.Prince.fSetInputEnabled(false);
		fStopLevelTime();

		introGateCollider.SetActive(false);
	
		// Zero friction with Minimum combine keeps contact friction at zero against any surface,
		// letting the prince slide in.
		foreach (Collider c in lowerFloorColliders.GetComponentsInChildren<Collider>())
		{
			mDynamicFriction = c.material.dynamicFriction;
			mStaticFriction = c.material.staticFriction;
			mPhysMatCombine = c.material.frictionCombine;
	
			c.material.dynamicFriction = 0;
			c.material.staticFriction = 0;
			c.material.frictionCombine = PhysicMaterialCombine.Minimum;
		}
	
		tPlayerController pc = FindObjectOfType(typeof(tPlayerController)) as tPlayerController;
		if (pc != null) {
			// After one second the prince's tDynamicObject gets velocity (9, 0, 0); a missing
			// controller or object skips the push.
			yield return new WaitForSeconds(1.0f);
			tDynamicObject d = pc.GetComponentInChildren<tDynamicObject>(); 
			if (d != null) {
				d.fSetVelocity(Vector3.right * 9);
			}
		}
	}
	
	private IEnumerator fEnableDragTutorial()
	{
		yield return new WaitForSeconds(0.1f);
		dragArrow.SetActive(false);
		dragGlove.SetActive(true);
		dragText.SetActive(true);
		// The end trigger's Enabled is set here, in the same step that shows the glove and text
		// that fDisableDragTutorial later hides.
		triggerDragTutorialEnd.Enabled = true;
		shortcutAwnings.SetActive(true);
	}	
	
	private IEnumerator fDisableDragTutorial()
	{
		yield return new WaitForSeconds(0.1f);
		dragGlove.SetActive(false);
		dragText.SetActive(false);
	}
	
	// on start of area:
	private IEnumerator fTriggerIntroCam()
	{
		// The shot is removed before the first yield, so on the trigger's frame; the zero wait
		// only makes this an iterator.
		tGame.Instance.CameraLogic.fRemoveShot(IntroShot);
		yield return new WaitForSeconds(0);
	}

	private IEnumerator fTriggerIntroEnd()
	{
		// Waits 0.5 seconds, then restores the gate collider and saved friction before ending
		// cinematic mode and returning input.
		yield return new WaitForSeconds(0.5f);

		introGateCollider.SetActive(true);

		foreach (Collider c in lowerFloorColliders.GetComponentsInChildren<Collider>()) 
		{
			c.material.dynamicFriction = mDynamicFriction;
			c.material.staticFriction = mStaticFriction;
			c.material.frictionCombine = mPhysMatCombine;
		}
		
		fSetCinematicModeEnabled(false);

		tGame.Instance.Prince.fSetInputEnabled(true);

		fStartLevelTimer();
		musicPrinceIngame.Play();
	}
}
