// Stand-in for Unity's physics (UnityEngine): colliders, rigidbodies and joints hold their values; queries find nothing.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum PhysicMaterialCombine { Average = 0, Minimum = 2, Multiply = 1, Maximum = 3 }
	public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }
	public enum JointProjectionMode { None = 0, PositionAndRotation = 1, PositionOnly = 2 }

	public class PhysicMaterial : Object
	{
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public PhysicMaterialCombine frictionCombine { get; set; }
	}

	public class Collider : Component
	{
		PhysicMaterial mat;

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get { return mat ?? (mat = new PhysicMaterial()); } set { mat = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, position)); }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
			}
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 velocity { get; private set; }
		/// <summary>
		/// Moves by the whole motion with no collision or slope handling, unlike Unity, which stops
		/// the controller at colliders.
		/// </summary>
		public void Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
		}
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; set; }
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; set; }
		public Vector3 relativeVelocity { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Rigidbody : Component
	{

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Velocity is left unchanged, as it is by the torque and explosion calls, unlike Unity,
		/// where each of these changes the body's motion in the next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { }
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 anchor { get; set; }
		public Vector3 axis { get; set; } = Vector3.right;
		public float breakForce { get; set; } = float.PositiveInfinity;
	}

	public class FixedJoint : Joint { }
	public class HingeJoint : Joint { }

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
		public JointProjectionMode projectionMode { get; set; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
	}
}
