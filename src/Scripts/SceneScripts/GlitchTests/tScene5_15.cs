using UnityEngine;

[AddComponentMenu("SceneScripts/Act 5/tScene5_15")]
public class tScene5_15 : tSceneScript
{
	// Empty for now - see tLevelData.cs for behavior.
	// We need to still have those levels in the build though...
	
	public tScene5_15()
	{
	}


	protected override void Start()
	{
		base.Start();
	}
}
