// Stand-in for Unity's ScriptableObject (UnityEngine): base of data assets.
namespace UnityEngine
{
	public class ScriptableObject : Object { }
}
