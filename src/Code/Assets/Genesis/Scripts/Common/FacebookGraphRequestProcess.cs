/*
 * Describes a graph request: its type, the path string for each type, and success and failure
 * callbacks that default to no-ops so callers can invoke them without checking.
 */
using System;
using System.Collections.Generic;

public class FacebookGraphRequestProcessParams
{
    public enum GraphRequestType
    {
        Me,
    }

    public GraphRequestType RequestType { get; set; }

    public Action<Dictionary<string, object>> OnSuccess = (obj) => { };
    public Action<string> OnFailure = (obj) => { };

    public static string CreateRequestString(GraphRequestType requestType)
    {
        switch (requestType)
        {
            case GraphRequestType.Me:
                return "me";
            default:
                break;
        }

        // Types without a case map to an empty string.
        return string.Empty;
    }
}
