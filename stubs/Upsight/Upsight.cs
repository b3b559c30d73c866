// Stand-in for the Upsight Unity plugin's Upsight calls: a content request is sent and answered through UpsightManager.
using System.Collections.Generic;

public static class Upsight
{
	public static void sendContentRequest(string placementID, bool showsOverlayImmediately, bool shouldAnimate = true, Dictionary<string, object> dimensions = null)
	{
		UpsightManager.Request(placementID);
	}
}
