/*
 * Entering the start trigger plays the challenge music after one second, and the exit trigger runs
 * the inherited exit routine. Pulling the lever opens the gate and plays a puzzle stinger, and one
 * saw's spin clip is reversed at startup.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_7")]
public class tScene3_7 : tSceneScript 
{
	public tLevelTrigger triggerStart = null;
	
	public Animation sawCounterClockwise = null;
	
	public tLeverController bruteLever = null;
	public tGate bruteGate = null;
	
	public AudioSource MusicPrinceChallenge = null;
	
	public AudioSource musicStingerPuzzle = null;
	
	protected override void Start()
	{
		base.Start();
		triggerStart.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerExit.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		bruteLever.OnLeverPull += new System.EventHandler<System.EventArgs>(fOnLeverPulled);
		
		// A negative speed plays the WindMillSpin clip backwards, so this saw turns the opposite
		// way from one playing it at normal speed.
		sawCounterClockwise["WindMillSpin"].speed = -1.0f;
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
	
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1.0f);
		MusicPrinceChallenge.Play();
	}
}
