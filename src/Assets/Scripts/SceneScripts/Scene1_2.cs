/*
 * Runs the scripted intro of an Act 1 scene and fades a chest tutorial prompt. Start routes four
 * triggers into one dispatcher, enters cinematic mode and stops the level clock. triggerStart
 * takes input away, deactivates the gate collider, makes the lower floor frictionless and pushes
 * the prince right. triggerIntroCam drops IntroShot. triggerIntroEnd restores floor and gate, then
 * returns input, music and timer. The friction fields carry values from triggerStart to
 * triggerIntroEnd, so that order is required.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_2")]
public class tScene1_2 : tSceneScript
{	
	public tLevelTrigger 	triggerStart					= null;					// Standard level trigger.
	public tLevelTrigger 	triggerIntroCam					= null;					// Standard level trigger.
	public tLevelTrigger 	triggerIntroEnd					= null;					// Standard level trigger.

	public tGate 			gate							= null;					

	public GameObject 		introGateCollider				= null;	
	public GameObject		lowerFloorColliders				= null;

	public tCameraShot		IntroShot						= null;					// Camera Shot.
	public tCameraShot		ExitShot						= null; 				// Camera Shot.
		
	public tChest			TutorialChest					= null;					// Chest.
	public GameObject 		TutorialChestGlove				= null;					// Glove.
	public GameObject 		TutorialChestText				= null;
	
	public tPath		 	pathIntro						= null; 				// Path.
	public tPath		 	pathGate						= null; 				// Path.
	
	// Sound:
	public AudioClip    	audioPrinceGrunts				= null;

	public AudioSource 		musicPrinceIngame				= null;
	public AudioSource 		musicStingerPuzzle				= null;
	
	/// <summary>
	/// Only one set is kept: each collider in fTriggerStart overwrites it, so fTriggerIntroEnd
	/// gives every collider the values read from the last collider visited.
	/// </summary>
	private float          mDynamicFriction, mStaticFriction;
    private PhysicMaterialCombine mPhysMatCombine;
    	
    /// <summary>
    /// Set in Awake so the start shot is in place before any Start in the scene runs, since Unity
    /// calls every Awake of a loaded scene first.
    /// </summary>
    protected override void Awake() {
   		base.Awake();
    	tGame.Instance.StartOfSceneShot = IntroShot;

     }
	
	protected override void Start() {
		base.Start();
	
		triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerIntroCam.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerIntroEnd.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

		triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

		TutorialChest.OnChestOpened += new EventHandler<EventArgs>(fDisableTutorialChestArrow);

		fSetCinematicModeEnabled(true);

		fStopLevelTime();
	}
	
	// triggerplanes
	private void fOnTriggerEntered(object sender,
	                               EventArgs e)
	{
		// Triggers are matched by reference, and a sender matching no field is ignored.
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
	}
	
	private void fDisableTutorialChestArrow(object sender,
	                                        EventArgs e)
	{
		StartCoroutine(fDisableTutorialGlove());
	}

	private IEnumerator fDisableTutorialGlove()
	{
		// Enabling the TweenAlpha starts the fade, which gets one second before the glove and its
		// text are hidden.
		TutorialChestGlove.GetComponent<TweenAlpha>().enabled = true;
		yield return new WaitForSeconds(1.0f);
		TutorialChestGlove.SetActive(false);
		TutorialChestText.SetActive(false);		
		
	}
	
	// on start of area:
	private IEnumerator fTriggerStart()
	{
		tGame.Instance.Prince.fSetInputEnabled(false);
		
		introGateCollider.SetActive(false);
	
		// Zero friction with Minimum combine makes contact friction zero whatever the other
		// surface uses, so the prince slides along the floor during the intro.
		foreach (Collider c in lowerFloorColliders.GetComponentsInChildren<Collider>())
		{
			mDynamicFriction = c.material.dynamicFriction;
			mStaticFriction = c.material.staticFriction;
			mPhysMatCombine = c.material.frictionCombine;
	
			c.material.dynamicFriction = 0;
			c.material.staticFriction = 0;
			c.material.frictionCombine = PhysicMaterialCombine.Minimum;
		}
	
		// The push comes one second after the floor change and gives velocity (9, 0, 0). It is
		// skipped if no tPlayerController or no tDynamicObject under it is found.
		tPlayerController pc = FindObjectOfType(typeof(tPlayerController)) as tPlayerController;
		if (pc != null) {
			yield return new WaitForSeconds(1.0f);
			tDynamicObject d = pc.GetComponentInChildren<tDynamicObject>(); 
			if (d != null) {
				d.fSetVelocity(Vector3.right * 9);
			}
		}
	}

	// on start of area:
	private IEnumerator fTriggerIntroCam()
	{
		// The shot is removed before the first yield, on the trigger's own frame; the zero wait
		// only makes this an iterator for StartCoroutine.
		tGame.Instance.CameraLogic.fRemoveShot(IntroShot);
		yield return new WaitForSeconds(0);
	}

	private IEnumerator fTriggerIntroEnd()
	{
		yield return new WaitForSeconds(0.4f);

		introGateCollider.SetActive(true);

		foreach (Collider c in lowerFloorColliders.GetComponentsInChildren<Collider>()) 
		{
			c.material.dynamicFriction = mDynamicFriction;
			c.material.staticFriction = mStaticFriction;
			c.material.frictionCombine = mPhysMatCombine;
		}
		
		fSetCinematicModeEnabled(false);
		
		musicPrinceIngame.Play();
		tGame.Instance.Prince.fSetInputEnabled(true);
		fStartLevelTimer();
	}
}
