// Stand-in for Unity's renderers, materials, shaders, textures and meshes (UnityEngine): values held, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null when no shader has
		/// that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		// Lays the textures side by side in one row; the rects are in 0..1 texture space.
		public Rect[] PackTextures(Texture2D[] textures, int padding)
		{
			int w = 0, h = 1;
			foreach (Texture2D t in textures) { w += t.width + padding; h = Mathf.Max(h, t.height); }
			w = Mathf.Max(w, 1);
			Rect[] rects = new Rect[textures.Length];
			int x = 0;
			for (int i = 0; i < textures.Length; i++)
			{
				rects[i] = new Rect((float)x / w, 0f, (float)textures[i].width / w, (float)textures[i].height / h);
				x += textures[i].width + padding;
			}
			width = w;
			height = h;
			return rects;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			props = new Dictionary<string, object>(source.props);
		}

		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { props[propertyName + "_Offset"] = offset; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public int subMeshCount { get; set; } = 1;

		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>
		/// The matrices are ignored even when useMatrices is true, and only vertices and triangles
		/// are merged, so uv and colors keep their old arrays; Unity applies each matrix and merges
		/// the other channels too.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>();
			List<int> t = new List<int>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				int offset = v.Count;
				v.AddRange(c.mesh.vertices);
				foreach (int i in c.mesh.triangles) t.Add(i + offset);
			}
			vertices = v.ToArray();
			triangles = t.ToArray();
			subMeshCount = mergeSubMeshes ? 1 : Mathf.Max(1, combine.Length);
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component
	{
		Material[] mats;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Material[] materials
		{
			get { return mats ?? (mats = new[] { new Material((Shader)null) }); }
			set { mats = value; }
		}

		/// <summary>
		/// Returns the stored material itself, unlike Unity, which first gives this renderer its
		/// own copy, so edits made here also change every renderer that shares the material.
		/// </summary>
		public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { SetFirst(value); } }
		public Material sharedMaterial { get { return material; } set { SetFirst(value); } }

		void SetFirst(Material m)
		{
			if (mats == null || mats.Length == 0) mats = new[] { m };
			else mats[0] = m;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform rootBone { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];

		public float startWidth { get; private set; } = 1f;
		public float endWidth { get; private set; } = 1f;
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public class TrailRenderer : Renderer
	{
		public bool autodestruct { get; set; }
		public float time { get; set; } = 5f;
	}
}
