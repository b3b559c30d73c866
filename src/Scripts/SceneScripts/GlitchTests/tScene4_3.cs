/*
 * Plays the prince in-game music one second after the player enters the start trigger. Start
 * subscribes the handler after the shared scene setup, and the handler ignores any sender other
 * than that trigger.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("SceneScripts/Act 4/tScene4_3")]
public class tScene4_3 : tSceneScript
{
	public tLevelTrigger triggerStart;
	public AudioSource musicPrinceIngame;


	public tScene4_3()
	{
	}


	protected override void Start()
	{
		base.Start();

	    triggerStart.OnTriggerEntered += fOnTriggerEntered;
	}


	void fOnTriggerEntered(object sender, System.EventArgs e)
	{
		var lTrigger = sender as tLevelTrigger;
		if(lTrigger == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
	}


	IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1.0f);
		
		musicPrinceIngame.Play();
	}
}
