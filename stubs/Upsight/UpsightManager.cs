// Stand-in for the Upsight Unity plugin's UpsightManager: no content is ever shown; only a driver raises its events.
using System;

public static class UpsightManager
{
	public static event Action<string, string> contentDismissedEvent;
	public static event Action<string, string> contentRequestFailedEvent;

	public static void RaiseContentDismissed(string placement, string dismissType)
	{
		if (contentDismissedEvent != null)
			contentDismissedEvent(placement, dismissType);
	}

	public static void RaiseContentRequestFailed(string placement, string error)
	{
		if (contentRequestFailedEvent != null)
			contentRequestFailedEvent(placement, error);
	}
}
