/*
 * Adds an Act 4 scene component whose Start only calls tSceneScript's Start.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 4/tScene4_12")]
public class tScene4_12 : tSceneScript 
{
	protected override void Start () 
	{
		base.Start();
	}
}
