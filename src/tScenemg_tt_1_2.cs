/*
 * Scene script that runs only the base tSceneScript start-up.
 */
using UnityEngine;
using System.Xml.Serialization;

[AddComponentMenu("SceneScripts/Mini Games/tScenemg_tt_1_2")]
public class tScenemg_tt_1_2 : tSceneScript
{
	protected override void Start ()
	{
		base.Start();
	}
}
