// Stand-in for NGUI 2.x's UIGrid: lays its active children out in a row, cellWidth apart.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void LateUpdate()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		int x = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t != null && t.gameObject.activeSelf)
				t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
		}
	}
}
