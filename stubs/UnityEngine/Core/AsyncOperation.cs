// Stand-in for Unity's AsyncOperation (UnityEngine): done flag for level loads and unloads.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; }
	}
}
