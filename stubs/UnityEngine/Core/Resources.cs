// Stand-in for Unity's Resources (UnityEngine): TextAssets from the output's Resources/ folder, blank placeholders for art (an untyped load of a shipped blank `.mat` gives a Material), and assets the boot views add as prefabs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] extensions = { ".txt", ".json", ".xml", ".bytes", ".csv", "" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, File.Exists(Path.Combine(Folder, path + ".mat")) ? typeof(Material) : typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + "|" + path;
			Object found;
			if (loaded.TryGetValue(key, out found) && found) return found;
			if (loaded.TryGetValue(typeof(Object).FullName + "|" + path, out found) && found && systemTypeInstance.IsInstanceOfType(found)) return found;
			found = null;
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path);
				if (file != null) found = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			}
			// Unlike Unity, which returns null for an asset it cannot find, a path with no file
			// gets a blank placeholder here unless TextAsset itself was asked for.
			if (found == null && systemTypeInstance != typeof(TextAsset)) found = Placeholder(path, systemTypeInstance);
			if (found != null) loaded[key] = found;
			return found;
		}

		public static void Add(string path, Object asset) { loaded[typeof(Object).FullName + "|" + path] = asset; }

		static string FindFile(string path)
		{
			foreach (string ext in extensions)
			{
				string file = Path.Combine(Folder, path + ext);
				if (File.Exists(file)) return file;
			}
			return null;
		}

		static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject go = new GameObject(name);
				EngineLoop.Forget(go);
				return go;
			}
			if (type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
			Object o = type == typeof(Texture2D) ? new Texture2D(2, 2) : type == typeof(Material) ? new Material((Shader)null) { mainTexture = new Texture2D(2, 2) { name = name } } : (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		/// <summary>
		/// Unloads nothing, unlike Unity; the returned operation is already marked done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

		internal static void Reset() { loaded.Clear(); }
	}
}
