using UnityEngine;

[AddComponentMenu("SceneScripts/Act 4/tScene4_9")]
public class tScene4_9 : tSceneScript
{
	// Empty for now - see tLevelData.cs for behavior.
	// We need to still have those levels in the build though...
	
	public tScene4_9()
	{
	}


	protected override void Start()
	{
		base.Start();
	}
}
