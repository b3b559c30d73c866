// Stand-in for Unity's RaycastHit (UnityEngine): what a physics ray query hit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		/// <summary>
		/// Only the collider's own object is searched here; Unity gives the collider's attached
		/// body, which may sit on a parent.
		/// </summary>
		public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
