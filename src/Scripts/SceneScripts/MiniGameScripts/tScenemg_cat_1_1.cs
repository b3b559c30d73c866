using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("SceneScripts/Mini Games/tScenemg_cat_1_1")]
public class tScenemg_cat_1_1 : tSceneScript
{
	public tLevelTrigger triggerStart;
	public AudioSource musicPrinceIngame;
	
	
	public tScenemg_cat_1_1()
	{
	}


	protected override void Start()
	{
		base.Start();
	    
	    // triggerStart must be assigned in the Inspector, or this subscription throws.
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


	/// <summary>
	/// Each entry starts its own coroutine, so music restarts one second after every entry.
	/// </summary>
	IEnumerator fTriggerStart()
	{
		// give a small bit of time to let things settle before turning up the volume and allowing input
		yield return new WaitForSeconds(1.0f);
		
		musicPrinceIngame.Play();
	}
}
