/*
 * Runs an Act 1 lever puzzle scene. Start clears DemoInGameGUI.princeHasSword and routes four
 * triggers and two levers into two dispatchers. triggerStart starts exploration music after a
 * second, triggerGlass plays a glass sound at the trigger, and each lever opens its gate once with
 * a music stinger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_5")]
public class tScene1_5 : tSceneScript
{
	public tLevelTrigger 	triggerStart					= null;					// Standard level trigger.
	public tLevelTrigger 	triggerHintExit					= null;					// Standard level trigger.
	public tLevelTrigger 	triggerGlass					= null;					// Standard level trigger.

	public tGate gate1										= null; 				// Standard level gate.
	public tGate gate2										= null; 				// Standard level gate.
	
	public tLeverController leverGate1						= null; 				// Standard level lever.
	public tLeverController leverGate2						= null; 				// Standard level lever.
	
	public AudioClip audioGlass    							= null;					// Sound FX
	public AudioSource musicPrinceExploration				= null;
	public AudioSource musicStingerPuzzle					= null;	
	
	public GameObject LeverTutorial							= null;					// Lever tutorial objects
	public GameObject LeverTap								= null;	
	
	public tCameraShot DoorCamera							= null;	
	
	/// <summary>
	/// Per-lever flags, set before the coroutine starts, so repeated OnLeverPull events open each
	/// gate only once.
	/// </summary>
	private bool mLeverGate1Pulled	 						= false;
	private bool mLeverGate2Pulled	 						= false;

	protected override void Start() 
	{
		base.Start();
		
		// The field is static, so the value is shared beyond this scene and is cleared every time
		// this scene starts.
		DemoInGameGUI.princeHasSword = false;
		
		triggerStart.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerHintExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerExit.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);
		triggerGlass.OnTriggerEntered += new EventHandler<EventArgs>(fOnTriggerEntered);

		leverGate1.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);
		leverGate2.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);
	}
	
	// triggerplanes
	private void fOnTriggerEntered(object sender, EventArgs e)
	{
		
		tLevelTrigger t = (sender) as tLevelTrigger;

		if (t == triggerStart) 
		{
			StartCoroutine(fTriggerStart());
		}
		
		else if (t == triggerHintExit)
		{	
			fTriggerHintExit();
		}
		
		else if (t == triggerExit)
		{	
			StartCoroutine(fTriggerExit());
		}
		
		else if (t == triggerGlass) 
		{
			// The matched trigger is passed on so the sound plays at its position.
			fTriggerGlass(sender as tLevelTrigger);
		}	
			
	}

	// leverplanes
	private void fOnLeverPulled(object sender,
	                            EventArgs e)
	{
		tLeverController l = (sender) as tLeverController;
		
		if (l == leverGate1 && ! mLeverGate1Pulled)
		{
			mLeverGate1Pulled = true;
			StartCoroutine(fLeverGate1Pulled());
		}
		
		else if (l == leverGate2 && ! mLeverGate2Pulled)
		{
			mLeverGate2Pulled = true;
			StartCoroutine(fLeverGate2Pulled());
		}
	}
	
	private IEnumerator fTriggerStart()
    {
		yield return new WaitForSeconds(1);
		musicPrinceExploration.Play();
    }
   
	private IEnumerator fLeverGate1Pulled()
	{
		// The first gate responds one frame after the pull and also hides the tap hint and lever
		// tutorial; the second gate waits one second and hides nothing.
		yield return null;
		
		LeverTap.SetActive(false);
		
		fPlayStinger(musicPrinceExploration, musicStingerPuzzle);
		gate1.fOpen();

		LeverTutorial.SetActive(false);
	}
	
	private IEnumerator fLeverGate2Pulled()
	{
		yield return new WaitForSeconds(1);
		
		fPlayStinger(musicPrinceExploration, musicStingerPuzzle);
		gate2.fOpen();
	}
	
	private void fTriggerHintExit()
	{	
		
		
	}
	
	// glass fx
	private void fTriggerGlass(tLevelTrigger t)
	{
		// PlayClipAtPoint plays the clip from a temporary audio source at the trigger's position,
		// so no AudioSource is needed on this object.
		AudioSource.PlayClipAtPoint(audioGlass, t.transform.position);
	}
	

}
