// Stand-in for the Upsight Unity plugin's UpsightManager: the plug-in's hidden object raising its events; no content is ever shown, so each content request fails on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpsightManager : MonoBehaviour
{
	public static event Action<string, string> contentDismissedEvent;
	public static event Action<string, string> contentRequestFailedEvent;

	static UpsightManager instance;
	readonly List<string> requested = new List<string>();

	internal static void Request(string placement)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("UpsightManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<UpsightManager>();
		}
		instance.requested.Add(placement);
	}

	void Update()
	{
		string[] due = requested.ToArray();
		requested.Clear();
		foreach (string placement in due) RaiseContentRequestFailed(placement, "no content");
	}

	public static void RaiseContentRequestFailed(string placement, string error)
	{
		if (contentRequestFailedEvent != null)
			contentRequestFailedEvent(placement, error);
	}
}
