/*
 * On click, asks the game singleton to load the LevelMap scene.
 */
using UnityEngine;

public class tLoadMapButton : MonoBehaviour {

	void OnClick()
	{
		tGame.Instance.fLoadScene("LevelMap");
	}
}
