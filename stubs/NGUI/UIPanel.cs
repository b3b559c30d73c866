// Stand-in for NGUI 2.x's UIPanel: keeps its alpha and clip range; Refresh has nothing to rebuild.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange = Vector4.zero;

	public void Refresh()
	{
	}
}
