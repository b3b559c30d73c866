/*
 * Two lookup helpers that report success as a bool instead of throwing. On failure they leave the
 * out value at default(T) and log the caught exception's message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public static class tParseHelper
{
    public static bool fTryGet<T>(Dictionary<string, object> jsonData, string key, out T outValue)
    {
        outValue = default(T);

        object outObject;
        var success = jsonData.TryGetValue(key, out outObject);
        if (success == true)
        {
            try
            {
                // This is a plain cast from object, so a stored value of another type, or null
                // when T is a value type, throws and becomes a false result.
                outValue = (T)outObject;
            }
            catch(Exception exception)
            {
                Debug.LogError( string.Format ("tParseHelper: Type-cast failed {0}: {1}", typeof(T), exception.Message ));
                success = false;
            }
        }

        return success;
    }

    public static bool fTryParseEnum<T>(string enumName, out T outValue) where T : IConvertible
    {
        outValue = default(T);

        try
        {
            outValue = (T)Enum.Parse(typeof (T), enumName);
        }
        catch (Exception exception)
        {
            var exceptionMessage = string.Format("tParseHelper: Enum parse failed {0}: {1}", typeof (T), exception.Message);

            Debug.LogError(exceptionMessage);
            return false;
        }

        return true;
    }
}
