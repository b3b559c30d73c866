/*
 * Starts the scene when its start trigger is entered, while two fail triggers share one fail
 * routine. That routine locks the camera target's axes and then shows the fail screen after one
 * second.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 4/tScene4_1")]
public class tScene4_1 : tSceneScript 
{
	public tLevelTrigger triggerStart = null;
	public tLevelTrigger triggerFail01 = null;
	public tLevelTrigger triggerFail02 = null;
	
	public AudioSource MusicPrinceChallenge = null;
	
	protected override void Start () 
	{
		base.Start ();
		
		triggerStart.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerFail01.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerFail02.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
	}
	
	private void fOnTriggerEntered(System.Object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		if (trigger == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if (trigger == triggerFail01)
		{
			StartCoroutine(fTriggerFail());
		}
		else if (trigger == triggerFail02)
		{
			StartCoroutine(fTriggerFail());
		}
	}
	
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1.0f);
	}
	
	private IEnumerator fTriggerFail ()
	{
		// The camera lock is skipped when no tTargetTransform exists under the camera, but
		// DemoInGameGUI.fFail is still called one second later.
		tTargetTransform targetTransform = tGame.Instance.CameraLogic.GetComponentInChildren<tTargetTransform>();
		if (targetTransform != null)
		{
			targetTransform.fSetAxesLocked();
		}
		yield return new WaitForSeconds(1.0f);
		DemoInGameGUI.fFail();
	}
}
