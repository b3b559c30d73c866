// Typed JSON (de)serializer for classes with public fields (tables, save state); hands on to System.Text.Json.
using System.Text.Json;

public static class JSONSerializer
{
	static readonly JsonSerializerOptions sOptions = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

	public static string Serialize(object obj)
	{
		return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), sOptions);
	}

	public static T Deserialize<T>(string json)
	{
		return JsonSerializer.Deserialize<T>(json, sOptions);
	}
}
