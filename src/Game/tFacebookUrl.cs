/*
 * Read-only holder for a Facebook app id, two flags, an access token and request ids. Empty is a
 * shared blank value whose request list is a zero-length array. ToString writes one labelled line
 * per field and joins the request ids with commas, using the ToArray from System.Linq.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class tFacebookUrl
{
	public	readonly		string						AppId;
	public	readonly		bool						Authenticated;
	public	readonly		bool						Notification;
	public	readonly		string						AccessToken;
	public	readonly		IEnumerable<string>			RequestIds;

	public	static readonly tFacebookUrl				Empty				= new tFacebookUrl(string.Empty, false, false, string.Empty, new string[0]);

	public tFacebookUrl(string appId, bool authenticated, bool notification, string accessToken, string[] requestIds)
	{
		AppId			= appId;
		Authenticated	= authenticated;
		Notification	= notification;
		AccessToken		= accessToken;
		// The array is stored by reference, so later changes the caller makes to it show through
		// RequestIds.
		RequestIds		= requestIds;
	}

	public override string ToString()
	{
		string output = string.Empty;

		output += "App Id: " + AppId + "\n";
		output += "Authenticated: " + Authenticated + "\n";
		output += "Notification: " + Notification + "\n";
		output += "Access Token: " + AccessToken + "\n";
		output += "Request Ids: " + string.Join(", ", RequestIds.ToArray()) + "\n";
		
		return output;
	}
}
