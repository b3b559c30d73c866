// Stand-in for Unity's Debug (UnityEngine): log to the console and count what was logged for tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static int ErrorCount { get; private set; }
		public static readonly List<string> Errors = new List<string>();

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) { ErrorCount++; Errors.Add(text); }
			// Lines go to standard output rather than to Unity's Console window or player log.
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		internal static void Reset() { ErrorCount = 0; Errors.Clear(); }
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
