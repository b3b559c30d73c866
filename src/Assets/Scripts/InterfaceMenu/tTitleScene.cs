// Marks the old title scene, in which the interface menu was active.
using UnityEngine;

public class tTitleScene : MonoBehaviour
{
}
