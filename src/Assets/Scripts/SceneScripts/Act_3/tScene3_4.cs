/*
 * Starts in cinematic mode. Entering the start trigger plays the challenge music after one second
 * and ends cinematic mode three seconds later, and the exit trigger runs the inherited exit
 * routine.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_4")]
public class tScene3_4 : tSceneScript 
{
	public tLevelTrigger triggerStart = null;
	
	public AudioSource MusicPrinceChallenge = null;
	
	protected override void Start () 
	{
		base.Start ();
		triggerStart.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerExit.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		
		fSetCinematicModeEnabled(true);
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
	
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1.0f);
		MusicPrinceChallenge.Play();
		yield return new WaitForSeconds(3.0f);
		fSetCinematicModeEnabled(false);
	}
}
