// Stand-in for MiniJSON (Json.Deserialize/Serialize): hands on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Read(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = Read(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(Read(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long n;
					if (e.GetRawText().IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out n))
						return n;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.Create(System.Text.Unicode.UnicodeRanges.BasicLatin) }))
				Write(w, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		/// <summary>
		/// A NaN or infinite float or double makes Utf8JsonWriter throw here, while MiniJSON writes
		/// it out as its ToString text.
		/// </summary>
		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null)
				w.WriteNullValue();
			else if (v is string || v is char)
				w.WriteStringValue(v.ToString());
			else if (v is bool)
				w.WriteBooleanValue((bool)v);
			else if (v is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					w.WritePropertyName(e.Key.ToString());
					Write(w, e.Value);
				}
				w.WriteEndObject();
			}
			else if (v is IList)
			{
				w.WriteStartArray();
				foreach (object item in (IList)v)
					Write(w, item);
				w.WriteEndArray();
			}
			else if (v is float)
				w.WriteNumberValue((float)v);
			else if (v is double)
				w.WriteNumberValue((double)v);
			else if (v is decimal)
				w.WriteNumberValue((decimal)v);
			else if (v is ulong)
				w.WriteNumberValue((ulong)v);
			else if (v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long)
				w.WriteNumberValue(Convert.ToInt64(v));
			else
				w.WriteStringValue(v.ToString());
		}
	}
}
