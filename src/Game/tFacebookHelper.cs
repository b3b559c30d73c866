/*
 * Static helpers for Facebook app requests and app-launch URLs, built on FB.API and a JSON parser.
 * fDialogBuildOptions assembles the key/value options for a request dialog, and fRequestDelete
 * sends a DELETE for one request id. fFacebookRequestDeserialize combines a request record and its
 * message record into a tFacebookRequest: id, message and sender come from private lookups, and
 * the request type comes from the RequestType field inside the JSON "data" value.
 * fAppUrlDeserialize breaks a launch URL into its app id, access token, auth flag, notification
 * flag and request ids.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalraRix.Parsers;

public static class tFacebookHelper
{
	// See http://stackoverflow.com/questions/6330012/what-characters-should-be-escaped-in-an-uri for a comprehensive list
	// See https://github.com/facebook-csharp-sdk/facebook-unity-sdk/blob/master/Facebook/FB.cs for a Facebook-specific list
	public const string cTokenAmpersand = "&";
	/// <summary>
	/// Token constants used both as dictionary keys and as split separators by the parsing methods
	/// below.
	/// </summary>
	public const string cTokenEquals = "=";
	public const string cTokenPercent = "%";
	public const string cRequestSeparator = "/";
	public const string cTokenAuthorizeSeparator = "authorize?";
	public const string cTokenTypeIdSeparator = "%26ref%"; // replace "&ref=" with this encoding that seems to match Facebook's string escaping
	public const string cTokenUrlSeparator = "://";

	public const string cTokenAccessToken = "access_token";
	public const string cTokenAppRequests = "apprequests";
	public const string cTokenData = "data";
	public const string cTokenExpiresIn = "expires_in";
	public const string cTokenFrom = "from";
	public const string cTokenId = "id";
	public const string cTokenMe = "me";
	public const string cTokenMessage = "message";
	public const string cTokenName = "name";
	public const string cTokenTitle = "title";
	public const string cTokenTo = "to";
	public const string cTokenRequestType = "RequestType";

	public const string cTokenNotifiaction = "notif";
	public const string cTokenRequestIds = "request_ids";
	public const string cTokenTargetUrl = "target_url";

	public static Dictionary<string, string> fDialogBuildOptions(string title, string message, string jsonData, IEnumerable<string> recipientIds)
	{
		Dictionary<string, string> options = new Dictionary<string, string>();

		options[cTokenTitle]		= title;
		options[cTokenMessage]		= message;
		options[cTokenData]			= jsonData; // in the form of a json data dictionary
		// Recipient ids are joined with commas, e.g. {"11","22"} becomes "11,22"; an empty
		// sequence gives an empty string.
		options[cTokenTo]			= string.Join(",", recipientIds.ToArray());

		return options;
	}

	// Delete the facebook app request.
	public static void fRequestDelete(string requestId)
	{
		fRequestDelete(requestId, null);
	}

	public static void fRequestDelete(string requestId, Action<bool, string> onResponse)
	{
		// The request id serves as the graph path, so the DELETE targets that request object.
		FB.API(requestId, Facebook.HttpMethod.DELETE, delegate(FBResult result)
		                                              {
								bool failed = !string.IsNullOrEmpty(result.Error);
								if (failed)
								{
									Debug.Log(result.Error);
								}

								if (onResponse != null)
								{
									// The first argument is true when the call failed. The id is
									// passed back so one handler can serve several deletes.
									onResponse(failed, requestId);
								}
						},
			null);
	}

	public static string fRequestId(Dictionary<string, object> requestData)
	{
		object value = null;

		// A record without an "id" key yields an empty string rather than an exception.
		if (!requestData.TryGetValue(cTokenId, out value))
		{
			return string.Empty;
		}

		return value.ToString();
	}

	public static string fRequestUrlBuild(string[] requests)
	{
		// For example, {"me","apprequests"} becomes "me/apprequests".
		string requestUrl = string.Join(cRequestSeparator, requests);
		return requestUrl;
	}

	public static tFacebookRequest fFacebookRequestDeserialize(Dictionary<string, object> requestData, Dictionary<string, object> requestMessageData)
	{
		string senderName;
		string senderId;
		string requestId = fRequestId(requestData);
		string message = fRequestMessage(requestMessageData);

		fRequestSenderData(requestMessageData, out senderId, out senderName);

		object data = null;

		// The id, message and sender are read first, so even a request with no "data" still
		// carries them and is typed Unknown.
		if (!requestData.TryGetValue(cTokenData, out data))
		{
			//  older facebook apprequest messages do not include <data> so we just abort in
			//  that case - they are still in the facebook inbox and we do nothing
			return new tFacebookRequest(eRequestType.Unknown, requestId, senderName, senderId, message);
		}

		// The callback reads RequestType from the parsed data object and builds the request with
		// the values captured above; whatever Json.Parse returns is handed back.
		tFacebookRequest request = Json.Parse(data.ToString(), delegate(JsonObject jsonObject)
		                                                        {
										string requestTypeName = jsonObject.String(cTokenRequestType);
										eRequestType requestType = fTryParseRequestType(requestTypeName);
										return new tFacebookRequest(requestType, requestId, senderName, senderId, message);
								});

		return request;
	}

	public static tFacebookUrl fAppUrlDeserialize(string appUrl)
	{
		// Expects the URL to contain "://": element 0 becomes the app id and element 1 holds the
		// query.
		string[] firstSplit = appUrl.Split(new string[]{ cTokenUrlSeparator }, StringSplitOptions.RemoveEmptyEntries);
		
		// Everything before "authorize?" is dropped, then the rest is split into name=value pieces
		// at each '&'.
		string[] tokenPairSplit = firstSplit[1].Split(new string[]{ cTokenAuthorizeSeparator }, StringSplitOptions.RemoveEmptyEntries);
		tokenPairSplit = tokenPairSplit[0].Split(new string[]{ cTokenAmpersand }, StringSplitOptions.RemoveEmptyEntries);

		Dictionary<string, string> tokenPairs = new Dictionary<string, string>();
		foreach (string tokenPair in tokenPairSplit)
		{
			string[] tokenPairList = tokenPair.Split(new string[] { cTokenEquals }, StringSplitOptions.RemoveEmptyEntries);
			// A piece must split into exactly two non-empty parts, so "a=b=c" and "a=" are
			// skipped. A later duplicate name overwrites an earlier one.
			if (tokenPairList.Length != 2)
			{
				continue; // bogus
			}
			
			if (string.IsNullOrEmpty(tokenPairList[0]) || string.IsNullOrEmpty(tokenPairList[1]))
			{
				continue; // bogus
			}
			
			tokenPairs[tokenPairList[0]] = tokenPairList[1];
		}

		// Both target_url and access_token are required; without either, the shared Empty value is
		// returned.
		if (!tokenPairs.ContainsKey(cTokenTargetUrl) || !tokenPairs.ContainsKey(cTokenAccessToken))
		{
			return tFacebookUrl.Empty;
		}

		string targetUrl = tokenPairs[cTokenTargetUrl];
		// The target URL is cut at the encoded "&ref=". The part before it must contain
		// "request_ids", and the part after it is checked for the notification marker.
		string[] targetUrlSplit = targetUrl.Split(new string[]{ cTokenTypeIdSeparator }, StringSplitOptions.RemoveEmptyEntries);

		string[] requestUrlSplit = targetUrlSplit[0].Split(new string[]{ cTokenRequestIds }, StringSplitOptions.RemoveEmptyEntries);
		if (targetUrlSplit.Length < 2 || requestUrlSplit.Length < 2)
		{
			return tFacebookUrl.Empty;
		}
		// The text after "request_ids" is cut at every '%', with empty pieces dropped, and those
		// pieces become the request ids passed on.
		string[] requestIds = requestUrlSplit[1].Split(new string[] { cTokenPercent }, StringSplitOptions.RemoveEmptyEntries);

		string appId		= firstSplit[0];
		string accessToken	= tokenPairs[cTokenAccessToken];
		bool isNotification	= targetUrlSplit[1].IndexOf(cTokenNotifiaction) != -1;
		// The presence of expires_in alone sets the auth flag; its value is not read.
		bool requiresAuth	= tokenPairs.ContainsKey(cTokenExpiresIn);

		tFacebookUrl url = new tFacebookUrl(appId, requiresAuth, isNotification, accessToken, requestIds);
		return url;
	}

	private static string fRequestMessage(Dictionary<string, object> requestMessageData)
	{
		object temp = null;
		if (!requestMessageData.TryGetValue(cTokenMessage, out temp))
		{
			return string.Empty;
		}

		return temp.ToString();
	}

	private static void fRequestSenderData(Dictionary<string, object> requestMessageData, out string outSenderId, out string outSenderName)
	{
		// Both outputs are set to empty first so that every return path leaves them assigned,
		// including when "from" is absent.
		outSenderId = string.Empty;
		outSenderName = string.Empty;

		object temp = null;

		if (!requestMessageData.TryGetValue(cTokenFrom, out temp))
		{
			return;
		}

		// "from" is expected to hold a nested dictionary with optional id and name entries.
		Dictionary<string, object> fromData = temp as Dictionary<string, object>;

		object value = null;
		if (fromData.TryGetValue(cTokenId, out value))
		{
			outSenderId = value.ToString();
		}

		if (fromData.TryGetValue(cTokenName, out value))
		{
			outSenderName = value.ToString();
		}
	}

	private static eRequestType fTryParseRequestType(string requestTypeName)
	{
		eRequestType requestType;

		try
		{
			// Enum.Parse is case-sensitive and throws on null or unmatched names, which are mapped
			// to Unknown. A numeric string parses to the value with that number.
			requestType = (eRequestType)Enum.Parse(typeof(eRequestType), requestTypeName);
		}
		catch (Exception)
		{
			requestType = eRequestType.Unknown;
		}

		return requestType;
	}
}
