// Stand-in for the Facebook SDK for Unity (FB, FBResult era): a sign-in service; nobody is logged in unless a test's own call logs a user in.
// Test hooks: friends, their picture URLs and incoming app requests a test puts in, and a record of the app requests sent.
using System;
using System.Collections.Generic;
using Facebook;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }

	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	const string cNotLoggedIn = "not logged in";

	public static readonly Dictionary<string, string> TestFriends = new Dictionary<string, string>();
	public static readonly HashSet<string> TestFriendsWithoutApp = new HashSet<string>();
	public static readonly Dictionary<string, string> TestPictureUrls = new Dictionary<string, string>();
	public static readonly List<Dictionary<string, object>> TestIncomingRequests = new List<Dictionary<string, object>>();
	public static readonly List<Dictionary<string, object>> SentAppRequests = new List<Dictionary<string, object>>();
	static string sUserName;
	static int sNextId;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }
	public static string AccessToken { get; private set; }

	public static void TestLogIn(string userId, string accessToken, string userName = "")
	{
		IsLoggedIn = true;
		UserId = userId;
		AccessToken = accessToken;
		sUserName = userName;
	}

	public static void TestReset()
	{
		Logout();
		TestFriends.Clear();
		TestFriendsWithoutApp.Clear();
		TestPictureUrls.Clear();
		TestIncomingRequests.Clear();
		SentAppRequests.Clear();
	}

	public static void Init(Action onInitComplete)
	{
		IsInitialized = true;
		if (onInitComplete != null)
			onInitComplete();
	}

	/// <summary>
	/// Unlike the SDK, which shows a login dialog, this stub logs nobody in. It answers with the
	/// current session if TestLogIn ran, and with the not-logged-in error otherwise.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback = null)
	{
		if (!IsLoggedIn)
			Answer(callback, null);
		else
			Answer(callback, new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken } });
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = "";
		AccessToken = "";
	}

	/// <summary>
	/// Unlike the SDK, no dialog is shown; the request is only recorded and answered at once.
	/// </summary>
	public static void AppRequest(string message, string[] to = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Dictionary<string, object> sent = IsLoggedIn ? new Dictionary<string, object> { { "request", NewId() }, { "to", to ?? new string[0] } } : null;
		if (sent != null)
			SentAppRequests.Add(new Dictionary<string, object>(sent) { { "message", message }, { "data", data }, { "title", title } });
		Answer(callback, sent);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", FacebookDelegate callback = null)
	{
		Answer(callback, IsLoggedIn ? new Dictionary<string, object> { { "id", NewId() } } : null);
	}

	/// <summary>
	/// Unlike the SDK, which sends the query to the Graph API, this stub answers only from test
	/// data. It handles a user, that user's friends, the user's app requests and a DELETE of a
	/// request; any other query gets an error.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		if (!IsLoggedIn)
		{
			Answer(callback, null);
			return;
		}
		string[] path = query.Split('?')[0].Trim('/').Split('/');
		string id = path[0] == "me" ? UserId : path[0];
		object answer = null;
		if (method == HttpMethod.DELETE)
			answer = TestIncomingRequests.RemoveAll(request => (string)request["id"] == path[0]) > 0 ? true : null;
		else if (method == HttpMethod.GET && path.Length == 1 && (id == UserId || TestFriends.ContainsKey(id)))
			answer = User(id);
		else if (method == HttpMethod.GET && path.Length == 2 && id == UserId && path[1] == "friends")
		{
			List<object> friends = new List<object>();
			foreach (string friend in TestFriends.Keys)
				friends.Add(User(friend));
			answer = new Dictionary<string, object> { { "data", friends } };
		}
		else if (method == HttpMethod.GET && path.Length == 2 && id == UserId && path[1] == "apprequests")
			answer = new Dictionary<string, object> { { "data", new List<object>(TestIncomingRequests) } };
		if (callback != null)
			callback(answer == null ? new FBResult("", "unsupported query: " + query) : new FBResult(MiniJSON.Json.Serialize(answer), null));
	}

	static Dictionary<string, object> User(string id)
	{
		string url;
		TestPictureUrls.TryGetValue(id, out url);
		Dictionary<string, object> picture = new Dictionary<string, object> { { "url", url ?? "" }, { "is_silhouette", url == null } };
		Dictionary<string, object> user = new Dictionary<string, object> {
			{ "id", id },
			{ "name", id == UserId ? sUserName : TestFriends[id] },
			{ "picture", new Dictionary<string, object> { { "data", picture } } } };
		if (!TestFriendsWithoutApp.Contains(id))
			user["installed"] = true;
		return user;
	}

	static string NewId()
	{
		return (++sNextId).ToString();
	}

	static void Answer(FacebookDelegate callback, object answer)
	{
		if (callback != null)
			callback(answer == null ? new FBResult("", cNotLoggedIn) : new FBResult(MiniJSON.Json.Serialize(answer), null));
	}
}
