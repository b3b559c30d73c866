/*
 * Adds an Act 4 scene component that only runs tSceneScript's startup on Start.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 4/tScene4_11")]
public class tScene4_11 : tSceneScript 
{
	protected override void Start () 
	{
		base.Start();
	}
}
