/*
 * Only the shared scene setup runs here; nothing else is added.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 5/tScene5_10")]
public class tScene5_10 : tSceneScript
{
	public tScene5_10()
	{
	}


	protected override void Start()
	{
		base.Start();
	}
}
