// Stand-in for UnitySysFont's UISysFontLabel (a label drawn with a system font): keeps its text.
using UnityEngine;

public class UISysFontLabel : MonoBehaviour
{
	public string Text { get; set; }
}
