/*
 * Runs just the shared scene setup; adds nothing of its own.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 5/tScene5_11")]
public class tScene5_11 : tSceneScript
{
	public tScene5_11()
	{
	}


	protected override void Start()
	{
		base.Start();
	}
}
