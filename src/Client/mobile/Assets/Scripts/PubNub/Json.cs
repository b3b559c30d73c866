using System;
using System.Collections.Generic;
using System.Linq;


namespace JalraRix.Parsers
{
  /// <summary>
  /// Represents an Array of objects in the metadata (JSON).
  ///
  /// Provides access using standard array syntax.
  /// </summary>
  public struct JsonArray
  {
    internal List<object> Array;
    
    /// <summary>
    /// Construct the wrapper around the JSON string element.
    /// </summary>
    /// <param name="miniJsonArray">Generic object representation of the JSON element</param>
    /// <param name="desc">Describes this object for generating proper exception messages. It is a block desciber.</param>
    internal JsonArray(object miniJsonArray, string desc)
    {
      Array = Json.Cast<List<object>>(miniJsonArray, desc, "array");
    }
    
    /// <summary>
    /// Access the JSON objects in this array.
    /// 
    /// Use LINQ or a foreach loop to access the objects.
    /// </summary>
    public IEnumerable<JsonObject> Objects { get { List<object> a = Array; return a.Select((e, i) => new JsonObject(a[i], "Element " + i)); } }
    
    /// <summary>
    /// Access the JSON arrays in this array.
    /// 
    /// Use LINQ or a foreach loop to access the arrays.
    /// </summary>
    public IEnumerable<JsonArray> Arrays { get { List<object> a = Array; return a.Select((e, i) => new JsonArray(a[i], "Element " + i)); } }
    
    /// <summary>
    /// Access the integers in this array.
    /// 
    /// Use LINQ or a foreach loop to access the integers.
    /// </summary>
    /// <exception cref="InvalidCastException">A JSON element of this array is not an Integer</exception>
    public IEnumerable<int> Ints { get { List<object> a = Array; return a.Select((e, i) => (int)Json.Cast<long>(a[i], "Element " + i, "integer")); } }
    
    /// <summary>
    /// Access the long integers in this array.
    /// 
    /// Use LINQ or a foreach loop to access the long integers.
    /// </summary>
    /// <exception cref="InvalidCastException">A JSON element of this array is not an integer</exception>
    public IEnumerable<long> Longs { get { List<object> a = Array; return a.Select((e, i) => Json.Cast<long>(a[i], "Element " + i, "integer")); } }
    
    /// <summary>
    /// Access the strings in this array.
    /// 
    /// Use LINQ or a foreach loop to access the strings.
    /// </summary>
    /// <exception cref="InvalidCastException">A JSON element of this array is not a String</exception>
    public IEnumerable<string> Strings { get { List<object> a = Array; return a.Select((e, i) => Json.Cast<string>(a[i], "Element " + i, "string")); } }
  }

  /// <summary>
  /// Represents an JSON object in the metadata.
  ///
  /// Allows access using Try-patterns and exceptions.
  /// </summary>
  public struct JsonObject
  {
    internal Dictionary<string, object> Dict;
    
    /// <summary>
    /// Construct the wrapper around the JSON dictionary element.
    /// </summary>
    /// <param name="miniJsonObject">Generic object representation of the JSON element</param>
    /// <param name="desc">Describes this object for generating proper exception messages. It is a block desciber.</param>
    internal JsonObject(object miniJsonObject, string desc)
    {
      Dict = Json.Cast<Dictionary<string, object>>(miniJsonObject, desc, "object");
    }

    /// <summary>
    /// Access an JSON object (sub-object) by name.
    /// </summary>
    /// <param name="member">Name of the JSON object to retrieve</param>
    /// <returns>JsonObject value from the named element of this object</returns>
    /// <exception cref="Parsers.ParseError">This JSON object is missing the named element</exception>
    /// <exception cref="InvalidCastException">The named element is not a JSON object</exception>
    public JsonObject Object(string member) { return new JsonObject(Member(member), member); }

    /// <summary>
    /// Access an JSON array by name.
    /// </summary>
    /// <param name="member">Name of the JSON array to retrieve</param>
    /// <returns>JsonArray value from the named element of this object</returns>
    /// <exception cref="Parsers.ParseError">This JSON object is missing the named element</exception>
    /// <exception cref="InvalidCastException">The named element is not a JSON array</exception>
    public JsonArray Array(string member) { return new JsonArray(Member(member), member); }

    /// <summary>
    /// Access an JSON integer by name.
    /// </summary>
    /// <param name="member">Name of the JSON integer to retrieve</param>
    /// <returns>Int value from the named element of this object</returns>
    /// <exception cref="Parsers.ParseError">This JSON object is missing the named element</exception>
    /// <exception cref="InvalidCastException">The named element is not a JSON integer</exception>
    public int Int(string member) { return (int)Json.Cast<long>(Member(member), member, "integer"); }

    /// <summary>
    /// Access an JSON long integer by name.
    /// </summary>
    /// <param name="member">Name of the JSON long integer to retrieve</param>
    /// <returns>Long value from the named element of this object</returns>
    /// <exception cref="Parsers.ParseError">This JSON object is missing the named element</exception>
    /// <exception cref="InvalidCastException">The named element is not a JSON integer</exception>
    public long Long(string member) { return Json.Cast<long>(Member(member), member, "integer"); }

    /// <summary>
    /// Access an JSON string by name.
    /// </summary>
    /// <param name="member">Name of the JSON string to retrieve</param>
    /// <returns>String value from the named element of this object</returns>
    /// <exception cref="Parsers.ParseError">This JSON object is missing the named element</exception>
    /// <exception cref="InvalidCastException">The named element is not a JSON string</exception>
    public string String(string member) { return Json.Cast<string>(Member(member), member, "string"); }

    /// <summary>
    /// Attempt to access a JSON object (sub-object) by name.
    /// </summary>
    /// <param name="member">Name of the JSON object to retrieve</param>
    /// <param name="outResult">Result holder. Only valid if true is returned.</param>
    /// <returns>true if the element exists and is the correct type</returns>
    public bool TryObject(string member, out JsonObject outResult) {
      try { outResult = Object(member); return true; } catch(Exception) { outResult = new JsonObject(); return false; }
    }

    /// <summary>
    /// Attempt to access a JSON array by name.
    /// </summary>
    /// <param name="member">Name of the JSON array to retrieve</param>
    /// <param name="outResult">Result holder. Only valid if true is returned.</param>
    /// <returns>true if the element exists and is the correct type</returns>
    public bool TryArray(string member, out JsonArray outResult) {
      try { outResult = Array(member); return true; } catch(Exception) { outResult = new JsonArray(); return false; }
    }

    /// <summary>
    /// Attempt to access a JSON integer by name.
    /// </summary>
    /// <param name="member">Name of the JSON integer to retrieve</param>
    /// <param name="outResult">Result holder. Only valid if true is returned.</param>
    /// <returns>true if the element exists and is the correct type</returns>
    public bool TryInt(string member, out int outResult) {
      try { outResult = Int(member); return true; } catch(Exception) { outResult = 0; return false; }
    }

    /// <summary>
    /// Attempt to access a JSON long integer by name.
    /// </summary>
    /// <param name="member">Name of the JSON long integer to retrieve</param>
    /// <param name="outResult">Result holder. Only valid if true is returned.</param>
    /// <returns>True if the element exists and is the correct type</returns>
    public bool TryLong(string member, out long outResult) {
      try { outResult = Long(member); return true; } catch(Exception) { outResult = 0; return false; }
    }

    /// <summary>
    /// Attemp to access a JSON string by name.
    /// </summary>
    /// <param name="member">Name of the JSON string to retrieve</param>
    /// <param name="outResult">Result holder. Only valid if true is returned.</param>
    /// <returns>True if the element exists and is the correct type</returns>
    public bool TryString(string member, out string outResult) {
      try { outResult = String(member); return true; } catch(Exception) { outResult = string.Empty; return false; }
    }

    /// <summary>
    /// Get a generic object element from this object.
    /// </summary>
    /// <param name="member">Name of the object member to retrieve</param>
    /// <returns>The generic element of this object</returns>
    internal object Member(string member) {
      Json.Assert(Dict.ContainsKey(member), @"""{0}"" is missing from object");
      return Dict[member];
    }
  }

  /// <summary>
  /// Generic Exception thrown to indicate all Json.
  /// </summary>
  public class ParseError : Exception
  {
    /// <summary>
    /// Construct an exception with appropriate error message.
    /// </summary>
    /// <param name="format">Message as format string.</param>
    /// <param name="args">Argument list to format.</param>
    public ParseError(string format, params object[] args) : base(string.Format(format, args))
    { ; }
  }
}
