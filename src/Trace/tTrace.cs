// Trace logging by channel, written to the log.
using UnityEngine;

namespace Trace
{
	public static class tTrace
	{
		public static void Log(eTrace channel, string message)
		{
			Debug.Log("[" + channel + "] " + message);
		}

		/// <summary>
		/// Literal braces in format must be doubled for string.Format.
		/// </summary>
		public static void Log(eTrace channel, string format, params object[] args)
		{
			Log(channel, string.Format(format, args));
		}
	}
}
