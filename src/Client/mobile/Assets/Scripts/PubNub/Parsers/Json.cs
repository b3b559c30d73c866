// Typed access to JSON text: parses with MiniJSON and hands the root to the JsonObject wrapper.
using System;

namespace JalraRix.Parsers
{
	public static class Json
	{
		public static T Parse<T>(string json, Func<JsonObject, T> build)
		{
			return build(new JsonObject(global::MiniJSON.Json.Deserialize(json), "Root"));
		}

		public static T Cast<T>(object value, string desc, string typeName)
		{
			if (!(value is T))
				throw new InvalidCastException(desc + " is not a JSON " + typeName);
			return (T)value;
		}

		public static void Assert(bool condition, string format, params object[] args)
		{
			if (!condition)
				throw new ParseError(args.Length == 0 ? format.Replace("{", "{{").Replace("}", "}}") : format, args);
		}
	}
}
