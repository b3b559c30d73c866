// Stand-in for NGUI 2.x's UIRoot: the UI's reference height and the pixel size it implies for the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public bool automatic = false;
	public int manualHeight = 720;

	public int activeHeight
	{
		get { return automatic ? Mathf.Max(2, Screen.height) : manualHeight; }
	}

	public float pixelSizeAdjustment
	{
		get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; }
	}
}
