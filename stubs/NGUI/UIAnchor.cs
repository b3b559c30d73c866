// Stand-in for NGUI 2.x's UIAnchor: keeps its relative offset; no screen anchoring is done.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}
