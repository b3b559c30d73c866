/*
 * Opens in cinematic mode with the prince's input turned off, and after three seconds starts the
 * slime music and gives control back. One shared handler sends the exit, plant tutorial and fail
 * triggers to their coroutines, with the exit and fail routines inherited from tSceneScript.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_3")]
public class tScene3_3 : tSceneScript 
{
	public tLevelTrigger triggerPlantTutorial = null;
	public GameObject PlantText = null;
	public tLevelTrigger triggerFail = null;
	public tSlimeBatSpawner spawnerBats = null;
	public ParticleSystem ambientSpores = null;
	public AudioSource musicSlimeTheme = null;
	
	private bool mExited = false;
	
	protected override void Start () 
	{
		base.Start ();
		triggerExit.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerPlantTutorial.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		triggerFail.OnTriggerEntered += new System.EventHandler<System.EventArgs>(fOnTriggerEntered);
		
		StartCoroutine(fTriggerStart());
		
		fSetCinematicModeEnabled(true);
		// Input is turned off in Start and turned back on by fTriggerStart three seconds later.
		tGame.Instance.Prince.fSetInputEnabled(false);
	}
	
	private void fOnTriggerEntered(System.Object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		if (trigger == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
		else if (trigger == triggerPlantTutorial)
		{
			// The tutorial text is hidden 0.1 seconds after the prince reaches this trigger.
			StartCoroutine(fPlantTutorialOff());
		}
		else if (trigger == triggerFail)
		{
			StartCoroutine(fTriggerFail());
		}
	}
	
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(3.0f);
		musicSlimeTheme.Play();
		fSetCinematicModeEnabled(false);
		tGame.Instance.Prince.fSetInputEnabled(true);
	}
	
	private IEnumerator fPlantTutorialOff()
	{
		yield return new WaitForSeconds(0.1f);
		PlantText.SetActive(false);
	}
	
	/// <summary>
	/// Keeps the spore emitter 4 units above the player at a fixed depth of -1.5, moving it each
	/// frame until mExited is set.
	/// </summary>
	private IEnumerator fAmbientSporeRoutine()
	{
		Transform ambientSporesTransform = ambientSpores.transform;
		Transform playerTransform = mPlayerController.transform;
		
		while (!mExited)
		{
			ambientSporesTransform.position = new Vector3 ( playerTransform.position.x, playerTransform.position.y + 4.0f, -1.5f);
			yield return null;
		}
	}
}
