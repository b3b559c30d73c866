/*
 * Runs just the shared scene setup; adds nothing of its own.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 5/tScene5_7")]
public class tScene5_7 : tSceneScript
{
	public tScene5_7()
	{
	}


	protected override void Start()
	{
		base.Start();

	}
}
