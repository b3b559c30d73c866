/*
 * Runs just the shared scene setup; adds nothing of its own.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 5/tScene5_1")]
public class tScene5_1 : tSceneScript
{
	public tScene5_1()
	{
	}


	protected override void Start()
	{
		base.Start();
	}
}
