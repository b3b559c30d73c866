/*
 * Holds one user's Facebook profile and, once loaded, that user's friends, filled in
 * asynchronously from Graph API GET calls. fPopulate requests id, name, picture and install
 * status. Its callback stores these, clears Populating, raises OnProfileAcquired, and then
 * optionally chains fDownloadPicture and fDownloadFriends, both of which need mId to be set.
 * fDownloadPicture either assigns a default texture for silhouette pictures or runs
 * fetchImageAtUrl as a coroutine on tGame.Instance. fDownloadFriends builds a profile per friend
 * from the same field list and then raises OnFriendsAcquired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class tFacebookProfile
{
	public const string		cGraphRequest_Me		= "me";
	/// <summary>
	/// A field-selection query appended to a graph path, asking for a 64x64 picture and the
	/// installed flag.
	/// </summary>
	private const string	cGraphRequest_Profile	= "?fields=id,name,picture.width(64).height(64),installed";
	private const string	cGraphRequest_Friends	= "friends";

	private	string							mId;
	private string							mName;
	private string							mPictureUrl;
	private	bool							mPictureIsSilhouette;
	private Texture2D						mPicture;
	private	bool							mAppInstalled;
	private	List<tFacebookProfile>			mFriends;

	/// <summary>
	/// The events start as empty delegates, so they can be invoked without a null check.
	/// </summary>
	public	System.Action					OnProfileAcquired		= delegate { };
	public	System.Action					OnFriendsAcquired		= delegate { };

	/// <summary>
	/// A single shared instance built by the parameterless constructor.
	/// </summary>
	public	static readonly tFacebookProfile Empty					= new tFacebookProfile();

	/// <summary>
	/// Set to true when fPopulate starts; set back to false when its callback finishes or reports
	/// an error.
	/// </summary>
	public	bool							Populating { get; set; }



	/// <summary>
	/// The silhouette flag defaults to true, so fDownloadPicture on such a profile assigns the
	/// default texture instead of throwing on the empty id.
	/// </summary>
	public tFacebookProfile() :
	this(string.Empty, string.Empty, string.Empty, true, false)
	{}

	public tFacebookProfile(string id, string name, string pictureUrl, bool isPictureSilhouette, bool appInstalled)
	{
		mId						= id;
		mName					= name;
		mPictureUrl				= pictureUrl;
		mPictureIsSilhouette	= isPictureSilhouette;
		mAppInstalled			= appInstalled;
		mPicture				= null;
		mFriends				= new List<tFacebookProfile>();
	}

	public string fGetId()
	{
		return mId;
	}

	public string fGetName()
	{
		return mName;
	}
	
	public bool fPictureIsSilhouette()
	{
		return mPictureIsSilhouette;
	}

	public string fGetPictureUrl()
	{
		return mPictureUrl;
	}
	
	public Texture2D fGetPicture()
	{
		return mPicture;
	}

	public bool fAppInstalled()
	{
		return mAppInstalled;
	}

	public IEnumerable<tFacebookProfile> fGetFriends()
	{
		return mFriends;
	}

	/// This function will spawn asynchronous page load requests.
	/// It may complete after your current thread has died.
	public void fPopulate(string id, bool downloadPicture, bool downloadFriends)
	{
		// An empty id is rejected as well as null.
		if (string.IsNullOrEmpty(id))
		{
			throw new ArgumentNullException("id");
		}

		Populating = true;

		// For example, "me" produces "me?fields=id,name,...".
		string requestUrl = id + cGraphRequest_Profile;
		FB.API(requestUrl, Facebook.HttpMethod.GET, delegate(FBResult result)
		                                            {
									if (!string.IsNullOrEmpty(result.Error))
									{
										Debug.LogError("tFacebookProfile.fPopulate - " + result.Error);
										Populating = false;
										return;
									}

									// Expects a JSON object with picture.data.url and
									// picture.data.is_silhouette present.
									Dictionary<string, object> jsonUserProfile = Json.Deserialize(result.Text) as Dictionary<string, object>;
									Dictionary<string, object> pictureData = jsonUserProfile["picture"] as Dictionary<string, object>;
									Dictionary<string, object> innerData = pictureData["data"] as Dictionary<string, object>;

									mId = jsonUserProfile["id"] as String;
									mName = jsonUserProfile["name"] as String;

									// https://developers.facebook.com/docs/reference/api/field_expansion/
									mPictureUrl = innerData["url"] as String;

									// When a user hasn't uploaded a photo of themselves or
									// choosen something to be their profile picture this flag
									// will be set to true. This flag is useful for checking if you
									// should prompt for a new profile picture.
									mPictureIsSilhouette = (bool)innerData["is_silhouette"];

									// Only the presence of the key is tested, not its value.
									mAppInstalled = jsonUserProfile.ContainsKey("installed");
									Populating = false;

									// Raised before the picture and friends downloads start, so
									// handlers see the id, name and URL but not yet the texture or
									// friends.
									OnProfileAcquired();

									if (downloadPicture)
									{
										fDownloadPicture();
									}

									if (downloadFriends)
									{
										fDownloadFriends();
									}
							},
			null);
	}

	public void fDownloadPicture(System.Action callback = null)
	{
		if (callback == null)
		{
			callback = delegate { };
		}

		// This check comes before the id check, so a silhouette profile never needs an id.
		if (mPictureIsSilhouette)
		{
			mPicture = tTextureHelper.FacebookDefaultTexture;
			callback();
			return;
		}

		if (string.IsNullOrEmpty(mId))
		{
			throw new ArgumentNullException("id");
		}
		
		// fetchImageAtUrl only builds an enumerator; nothing is downloaded until StartCoroutine
		// runs it on the game's MonoBehaviour.
		var result = fetchImageAtUrl(
			mPictureUrl,
			picture =>
			{
				mPicture = picture;
				if (mPicture != null)
				{
					// The texture is named after the user id; on a failed download mPicture
					// becomes null and the callback still runs.
					mPicture.name = mId;
				}
				callback();
			});
		
		tGame.Instance.StartCoroutine(result);
	}
	
	/// <summary>
	/// Downloads an image at the specified url in a Coroutine.
	/// This simply wraps a WWW call.
	/// </summary>
	/// <returns>The image at URI.</returns>
	/// <param name="url">URL.</param>
	/// <param name="completionHandler">The coroutine block to execute once complete.</param>  
	public static IEnumerator fetchImageAtUrl(string url, Action<Texture2D> completionHandler)
	{
		// Start a download of the given URL
		var www = new WWW(url);
		
		// Wait for download to complete
		yield return www;
		
		// Check for an error
		if (www.error != null)
		{
			// On error the handler receives null rather than being skipped, so callers always get
			// exactly one completion.
			Debug.Log("Error attempting to load profile image: " + www.error);
			
			if (completionHandler != null)
			{
				completionHandler(null);
			}
		}
		else
		{
			if (completionHandler != null)
			{
				completionHandler(www.texture);
			}
		}
	}
	
	public void fDownloadFriends()
	{
		if (string.IsNullOrEmpty(mId))
		{
			throw new ArgumentNullException("id");
		}

		// For example, id "123" produces "123/friends?fields=..." with the same field list as the
		// profile request.
		string requestUrl = mId + "/" + cGraphRequest_Friends + cGraphRequest_Profile;
		FB.API(requestUrl, Facebook.HttpMethod.GET, delegate(FBResult result)
		                                            {
									if (!string.IsNullOrEmpty(result.Error))
									{
										Debug.LogError("tFacebookProfile.fDownloadFriends - " + result.Error);
										return;
									}

									Dictionary<string, object> jsonUserFriendsProfile = Json.Deserialize(result.Text) as Dictionary<string, object>;
									List<object> friends = jsonUserFriendsProfile["data"] as List<object>;
									// Entries are appended to the existing list and nothing is
									// cleared first.
									foreach (object friendData in friends)
									{
										Dictionary<string, object> friendDataAsDictionary = friendData as Dictionary<string, object>;
										Dictionary<string, object> pictureData = friendDataAsDictionary["picture"] as Dictionary<string, object>;
										Dictionary<string, object> innerData = pictureData["data"] as Dictionary<string, object>;

										tFacebookProfile friend = new tFacebookProfile(
												friendDataAsDictionary["id"] as string,			// id
												friendDataAsDictionary["name"] as string,		// name
												innerData["url"] as string,						// url
												(bool)innerData["is_silhouette"],				// is_silhouette
												friendDataAsDictionary.ContainsKey("installed"));	// installed

										mFriends.Add(friend);
									}

									// Raised once, after every friend in the response has been
									// added.
									OnFriendsAcquired();
							},
			null);
	}

	////////////////////////////////////////////
	// Helpers
	////////////////////////////////////////////
	public IEnumerable<tFacebookProfile> fQueryFriendSubset(IEnumerable<string> friendIds)
	{
		// A set gives fast lookups and collapses duplicate ids. The result keeps the order of
		// mFriends, and ids that are not loaded friends are ignored.
		HashSet<string> filteredFriendIds = new HashSet<string>();
		foreach (string friendId in friendIds)
		{
			filteredFriendIds.Add(friendId);
		}

		List<tFacebookProfile> friendProfilesSubset = new List<tFacebookProfile>();
		foreach (tFacebookProfile friendProfile in mFriends)
		{
			if (filteredFriendIds.Contains(friendProfile.mId))
			{
				friendProfilesSubset.Add(friendProfile);
			}
		}

		return friendProfilesSubset;
	}
}
