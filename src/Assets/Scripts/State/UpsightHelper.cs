// Asks Upsight for a placement's content; the answer (shown, dismissed or failed) comes through UpsightManager's events.
using System.Collections.Generic;
using UnityEngine;

public static class UpsightHelper
{
	public static bool sendContentRequest(string placement, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dims = null)
	{
		Upsight.sendContentRequest(placement, showsOverlayImmediately, shouldAnimate, dims);
		return true;
	}
}
