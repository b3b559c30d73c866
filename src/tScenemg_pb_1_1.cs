/*
 * Scene script that routes the start and fail triggers through one shared handler. Entering the
 * fail trigger locks the camera target's axes, waits one second, then reports failure through the
 * in-game GUI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

[AddComponentMenu("SceneScripts/Mini Games/tScenemg_pb_1_1")]
public class tScenemg_pb_1_1 : tSceneScript
{
	public tLevelTrigger	triggerStart;
	public tLevelTrigger	triggerFail01;
	
	public AudioSource MusicPrinceChallenge;
	protected override void Start ()
	{
		base.Start ();
		
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerFail01.OnTriggerEntered += fOnTriggerEntered;
	}
	
	private void fOnTriggerEntered( object sender, EventArgs e )
	{
		
		tLevelTrigger _trigger = sender as tLevelTrigger;
		// Matches the sender against each trigger field to choose which coroutine runs.
		if( _trigger == triggerStart )
		{
			StartCoroutine( fTriggerStart() );
		}
		else if( _trigger == triggerFail01 )
		{
			StartCoroutine( fTriggerFail() );
		}
	}
	
	private IEnumerator fTriggerStart()
	{
		// Only waits one second and does nothing afterwards.
		yield return new WaitForSeconds( 1.0f );
	}

	private IEnumerator fTriggerFail()
	{
		// Locks the axes before the delay. If the camera logic has no tTargetTransform, the lock
		// is skipped but failure is still reported.
		tTargetTransform targetTransform = tGame.Instance.CameraLogic.GetComponentInChildren<tTargetTransform>();
		if (targetTransform != null)
		{
			targetTransform.fSetAxesLocked();
		}

		yield return new WaitForSeconds(1.0f);
		DemoInGameGUI.fFail();
	}
}
