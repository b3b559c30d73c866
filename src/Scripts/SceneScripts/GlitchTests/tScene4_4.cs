using UnityEngine;

[AddComponentMenu("SceneScripts/Act 4/tScene4_4")]
public class tScene4_4 : tSceneScript
{
	// Empty for now - see tLevelData.cs for behavior.
	// We need to still have those levels in the build though...
	
	public tScene4_4()
	{
	}


	protected override void Start()
	{
		base.Start();
	}
}
