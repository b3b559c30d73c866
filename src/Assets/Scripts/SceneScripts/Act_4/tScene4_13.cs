/*
 * Adds an Act 4 scene component that only runs tSceneScript's startup, nothing more.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 4/tScene4_13")]
public class tScene4_13 : tSceneScript 
{
	protected override void Start () 
	{
		base.Start();
	}
}
