/*
 * Scene script that waits one second after the start trigger is entered, then plays the prince
 * challenge music.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

[AddComponentMenu("SceneScripts/Mini Games/tScenemg_df_1_2")]
public class tScenemg_df_1_2 : tSceneScript
{
	public tLevelTrigger	triggerStart;
	
	public AudioSource MusicPrinceChallenge;
	protected override void Start ()
	{
		base.Start ();
		
		// Subscribes after base setup. triggerStart must be assigned, or this line throws.
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
	}
	
	private void fOnTriggerEntered( object sender, EventArgs e )
	{
		
		tLevelTrigger _trigger = sender as tLevelTrigger;
		// Checks the sender so that only the start trigger starts the music.
		if( _trigger == triggerStart )
		{
			StartCoroutine( fTriggerStart() );
		}
	}
	
	private IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds( 1.0f );
		
		MusicPrinceChallenge.Play();
	}
}
