/*
 * Adds an Act 4 scene component whose Start only forwards to tSceneScript's Start.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 4/tScene4_14")]
public class tScene4_14 : tSceneScript 
{
	protected override void Start () 
	{
		base.Start();
	}
}
