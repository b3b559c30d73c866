// Stand-in for NGUI 2.x's Localization: a key -> text table loaded from a "key = value" TextAsset per language.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	private static Localization mInstance;

	public string startingLanguage = "English";
	public TextAsset[] languages = new TextAsset[0];
	private string mLanguage;
	private Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					Object.DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	void Awake()
	{
		// A second Localization is kept rather than destroyed, and nothing is marked
		// DontDestroyOnLoad, unlike NGUI's Awake, which keeps only the first instance across
		// scenes and loads the saved language at once.
		if (mInstance == null) mInstance = this;
	}

	void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}

	public string currentLanguage
	{
		get
		{
			EnsureLoaded();
			return mLanguage;
		}
		set
		{
			if (value == mLanguage) return;
			bool changed = !string.IsNullOrEmpty(mLanguage);
			Load(value);
			PlayerPrefs.SetString("Language", value);
			if (!changed) return;
			foreach (Object o in Object.FindObjectsOfType(typeof(Transform)))
			{
				Transform t = o as Transform;
				if (t != null && t.parent == null)
					t.gameObject.BroadcastMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void EnsureLoaded()
	{
		if (string.IsNullOrEmpty(mLanguage)) Load(PlayerPrefs.GetString("Language", startingLanguage));
	}

	void Load(string language)
	{
		mLanguage = language;
		mDictionary = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(language)) return;
		TextAsset asset = null;
		if (languages != null)
			foreach (TextAsset a in languages)
				if (a != null && a.name == language) asset = a;
		if (asset == null) asset = Resources.Load(language, typeof(TextAsset)) as TextAsset;
		if (asset == null) return;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("//")) continue;
			mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	public string Get(string key)
	{
		EnsureLoaded();
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static string Localize(string key)
	{
		return instance.Get(key);
	}
}
