/*
 * On start, clears the prince's sword flag and subscribes to the exit trigger, so that entering it
 * runs the exit coroutine.
 */
using UnityEngine;
using System;

[UnityEngine.AddComponentMenu("SceneScripts/Act 1/tScene_MovementGym")]
public class tScene_MovementGym : tSceneScript
{
	public tScene_MovementGym()
	{
	}


	protected override void Start()
	{
		base.Start();
		DemoInGameGUI.princeHasSword = false;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
	}


	void fOnTriggerEntered(object sender, System.EventArgs e)
	{
		var lTrigger = sender as tLevelTrigger;
		// A sender that is not a tLevelTrigger casts to null and is ignored.
		if(lTrigger == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
	}
}
