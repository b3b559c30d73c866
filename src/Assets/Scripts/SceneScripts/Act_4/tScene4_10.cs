/*
 * Adds an Act 4 scene component whose Start only runs tSceneScript's startup.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 4/tScene4_10")]
public class tScene4_10 : tSceneScript 
{
	protected override void Start () 
	{
		base.Start();
	}
}
