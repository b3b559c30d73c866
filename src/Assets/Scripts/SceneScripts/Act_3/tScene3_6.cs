/*
 * Holds cinematic mode for three seconds after the scene starts. Pulling the lever opens the star
 * gate and plays a puzzle stinger, and the exit trigger runs the inherited exit routine.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_6")]
public class tScene3_6 : tSceneScript 
{	
	public tLeverController leverGate = null;
	public tGate starGate = null;
	
	public AudioClip clipGlass = null;
	
	public AudioSource musicSlimeTheme = null;
	public AudioSource musicStingerPuzzle = null;
	
	protected override void Start ()
	{
		base.Start ();
		
		triggerExit.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		// The lever event is handled on every pull; what repeated fOpen calls do depends on tGate.
		leverGate.OnLeverPull += new System.EventHandler<System.EventArgs>(fOnLeverPulled);
		
		fSetCinematicModeEnabled(true);
		StartCoroutine(fEndCinematicMode());
	}
	
	private void fOnTriggerEntered(System.Object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		if (trigger == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
	}
	
	private void fOnLeverPulled(System.Object sender, System.EventArgs e)
	{
		starGate.fOpen();
		
		musicStingerPuzzle.Play();
	}
	
	private IEnumerator fEndCinematicMode ()
	{
		yield return new WaitForSeconds(3.0f);
		fSetCinematicModeEnabled(false);
	}
}
