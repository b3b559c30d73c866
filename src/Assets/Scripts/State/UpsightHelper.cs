// Asks Upsight for a placement's content; no Upsight service runs here, so no content is shown (returns false).
using System.Collections.Generic;
using UnityEngine;

public static class UpsightHelper
{
	public static bool sendContentRequest(string placement, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dims = null)
	{
		Debug.Log("UpsightHelper: no content for placement " + placement);
		return false;
	}
}
