// Stand-in for the app store's billing plug-in: every purchase answers unpaid and a restore finds nothing to restore.
using System;

public static class Billing
{
	public static void Purchase(string productId, Action<string> onFailed) { onFailed("unpaid"); }
	public static void Restore(Action<int> onRestored) { onRestored(0); }
}
