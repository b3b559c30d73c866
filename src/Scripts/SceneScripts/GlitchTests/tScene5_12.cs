/*
 * Only the shared scene setup runs here; nothing else is added.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 5/tScene5_12")]
public class tScene5_12 : tSceneScript
{
	public tScene5_12()
	{
	}


	protected override void Start()
	{
		base.Start();
	}
}
