// Stand-in for Unity's GameObject (UnityEngine): component list, activation, tags, lookups and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool selfActive = true;
		Transform tf;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tf = new Transform();
			tf.go = this;
			tf.awoken = true;
			this.components.Add(tf);
			EngineLoop.Register(this);
			if (components != null) foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here, while Unity only accepts layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any tag string is accepted here, while Unity throws when a tag is not defined in its tag
		/// manager.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return tagName == tag; }

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tf; t != null; t = t.parentTf)
					if (!t.go.selfActive) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool wasActive = activeInHierarchy;
			selfActive = value;
			bool isActive = activeInHierarchy;
			if (wasActive != isActive) Lifecycle.ActivationChanged(this, isActive);
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			Lifecycle.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Magic.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Collect<T>(typeof(T), false, false); }

		public T GetComponentInChildren<T>()
		{
			T[] all = Collect<T>(typeof(T), true, false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return Collect<T>(typeof(T), true, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(typeof(T), true, includeInactive); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = tf; t != null; t = t.parentTf)
			{
				Component c = t.go.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		T[] Collect<T>(Type type, bool children, bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInto(found, type, children, includeInactive);
			return found.ToArray();
		}
		void CollectInto<T>(List<T> found, Type type, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add((T)(object)c);
			if (children) foreach (Transform child in tf.children.ToArray()) child.go.CollectInto(found, type, true, includeInactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = Magic.Send(this, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			for (Transform t = tf; t != null; t = t.parentTf) got |= Magic.Send(t.go, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = Broadcast(methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object value)
		{
			bool got = Magic.Send(this, methodName, value);
			foreach (Transform child in tf.children.ToArray()) got |= child.go.Broadcast(methodName, value);
			return got;
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				Transform t = go.tf.Find(parts[1]);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// A tag that is not defined just finds nothing here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineLoop.LiveObjects()) if (go.tagName == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }
	}
}
