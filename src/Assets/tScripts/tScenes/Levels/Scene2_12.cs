/*
 * Runs a windmill level. The exit and three fail triggers route to the base exit and fail
 * routines, and the windmills listed as counter-clockwise have their spin animation played in
 * reverse.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 2/tScene2_12")]
public class tScene2_12 : tSceneScript
{

	public	tLevelTrigger					triggerFail;
	public	tLevelTrigger					triggerFail2;
	public	tLevelTrigger					triggerFail3;
public	Animation[]						windmillsCounterClockwise;
public	AudioSource			musicPrinceInGame;
	

	//=========================================================================================
	protected override void Start()
	{
		base.Start();
	//-------------------------------------------------------
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerFail.OnTriggerEntered += fOnTriggerEntered;
		triggerFail2.OnTriggerEntered += fOnTriggerEntered;	
		triggerFail3.OnTriggerEntered += fOnTriggerEntered;
	
	foreach(Animation wm in windmillsCounterClockwise)
			{
				// A speed of -1 plays the WindMillSpin state backwards at normal rate; each
				// Animation in the array needs a state of that name.
				wm["WindMillSpin"].speed = -1;
				
			}
		
	}
		
	private	void fOnTriggerEntered(object sender,System.EventArgs e)
	{		
		tLevelTrigger vLevelTrigger = sender as tLevelTrigger;
		
		if(vLevelTrigger == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
		else if(vLevelTrigger == triggerFail)
		{
			// All three fail triggers lead to the same base fail routine.
			StartCoroutine(fTriggerFail());
		}
		else if(vLevelTrigger == triggerFail2)
		{
			StartCoroutine(fTriggerFail());
		}
		else if(vLevelTrigger == triggerFail3)
		{
			StartCoroutine(fTriggerFail());
		}
		
		
	}
	
	private	IEnumerator fTriggerStart()
	{
		musicPrinceInGame.Play();
		yield break;
		
	}



}
