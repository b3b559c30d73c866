// Stand-in for NGUI 2.x's NGUITools: child creation, destruction, sound, and camera/parent look-ups.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		// This always calls Object.Destroy, even outside play mode, where NGUI uses
		// DestroyImmediate.
		Object.Destroy(obj);
	}

	public static AudioSource PlaySound(AudioClip clip)
	{
		return PlaySound(clip, 1f);
	}

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip == null || volume <= 0.01f) return null;
		AudioListener listener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		// With no AudioListener the sound is dropped, whereas NGUI adds a listener to a camera and
		// plays it.
		if (listener == null) return null;
		AudioSource source = listener.GetComponent<AudioSource>();
		if (source == null) source = listener.gameObject.AddComponent<AudioSource>();
		source.PlayOneShot(clip, volume);
		return source;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = o as Camera;
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		}
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
