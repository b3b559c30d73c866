using UnityEngine;

[AddComponentMenu("SceneScripts/Act 5/tScene5_4")]
public class tScene5_4 : tSceneScript
{
	// Empty for now - see tLevelData.cs for behavior.
	// We need to still have those levels in the build though...
	
	public tScene5_4()
	{
	}


	protected override void Start()
	{
		base.Start();
	}
}
