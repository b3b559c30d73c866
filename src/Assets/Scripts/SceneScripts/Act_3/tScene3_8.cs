/*
 * Gives the prince the sword, then keeps ambient spores above the player until the exit. Each of
 * the two levers opens its own gate and plays the shared puzzle stinger, and the start trigger
 * plays exploration music after one second. Instead of the base exit, this scene ends by locking
 * the camera and showing the win screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("SceneScripts/Act 3/tScene3_8")]
public class tScene3_8 : tSceneScript 
{
	public tLevelTrigger triggerStart = null;
	public ParticleSystem ambientSpores = null;
	
	public tLeverController bruteLever = null;
	public tGate bruteGate = null;

	public tLeverController frontLever = null;
	public tGate frontGate = null;
	
	public AudioSource musicStingerPuzzle = null;
	public AudioSource musicPrinceExploration = null;
	
	private bool mExited = false;
	
	protected override void Start ()
	{
		base.Start ();
		// Sets the static sword flag in DemoInGameGUI as the scene starts.
		DemoInGameGUI.princeHasSword = true;
		
		triggerStart.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerExit.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		bruteLever.OnLeverPull += new System.EventHandler<System.EventArgs>(fOnLeverPulled);
		frontLever.OnLeverPull += new System.EventHandler<System.EventArgs>(fOnFrontLeverPulled);
		
		StartCoroutine(fAmbientSporeRoutine());
	}
	
	private void fOnTriggerEntered(System.Object sender, System.EventArgs e)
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
	}
	
	private void fOnLeverPulled(System.Object sender, System.EventArgs e)
	{
		bruteGate.fOpen();
		musicStingerPuzzle.Play();
	}
	
	private void fOnFrontLeverPulled(System.Object sender, System.EventArgs e)
	{
		frontGate.fOpen();
		musicStingerPuzzle.Play();
	}
	
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1.0f);
		musicPrinceExploration.Play();
	}
	
	/// <summary>
	/// Replaces the inherited exit. It stops the spore loop first, then locks the camera target's
	/// axes if one is found under the camera, and one second later calls DemoInGameGUI.fWin.
	/// </summary>
	protected override IEnumerator fTriggerExit () 
	{
		mExited = true;
		tTargetTransform targetTransform = tGame.Instance.CameraLogic.GetComponentInChildren<tTargetTransform>();
		if (targetTransform != null)
		{
			targetTransform.fSetAxesLocked();
		}
		yield return new WaitForSeconds(1.0f);
		DemoInGameGUI.fWin();
	}
	
	private IEnumerator fAmbientSporeRoutine()
	{
		Transform ambientSporesTransform = ambientSpores.transform;
		Transform playerTransform = mPlayerController.transform;
		
		while (!mExited)
		{
			// Places the spores 4 units above the player at depth -1.5 each frame until the exit
			// sets mExited.
			ambientSporesTransform.position = new Vector3 ( playerTransform.position.x, playerTransform.position.y + 4.0f, -1.5f);
			yield return null;
		}
	}
}
