// Stand-in for NGUI 2.x's UIFont: a component a label refers to; holds no glyphs.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
