// Stand-in for Unity's Camera (UnityEngine): nothing is rendered; the projection maths between screen and world are real.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
				{
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					// When no enabled camera is tagged MainCamera, this falls back to the first
					// enabled camera, where Unity returns null.
					if (first == null) first = c;
				}
				return first;
			}
		}

		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		float HalfHeightAt(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfHeightAt(local.z);
			if (hh == 0f) hh = 1e-6f;
			Rect p = pixelRect;
			return new Vector3(p.x + (local.x / (hh * aspect) + 1f) * 0.5f * p.width, p.y + (local.y / hh + 1f) * 0.5f * p.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float hh = HalfHeightAt(position.z);
			float x = ((position.x - p.x) / p.width * 2f - 1f) * hh * aspect;
			float y = ((position.y - p.y) / p.height * 2f - 1f) * hh;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : near - transform.position;
			return new Ray(near, dir);
		}
	}
}
