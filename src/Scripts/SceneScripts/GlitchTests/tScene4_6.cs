using UnityEngine;

[AddComponentMenu("SceneScripts/Act 4/tScene4_6")]
public class tScene4_6 : tSceneScript
{
	// Empty for now - see tLevelData.cs for behavior.
	// We need to still have those levels in the build though...
	
	public tScene4_6()
	{
	}


	protected override void Start()
	{
		base.Start();
	}
}
