/*
 * Keeps leaderboard profiles for the local player and their Facebook friends, plus lookups over
 * them. Sign-in or a profile change triggers a refresh, which asks the game server for profile
 * data. fReInitialize then clears all state, and fProfileBuild rebuilds it in a fixed order: the
 * player profile, up to 100 friend profiles, the name prefix trees and the per-level rankings. It
 * then fires the refreshed event and starts friend picture downloads. When the last download
 * returns, the texture atlas is rebuilt and mRefreshing is cleared, so another refresh can begin.
 * The query methods read whatever the last build left in these collections.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tProfileManager : MonoBehaviour
{
	private const string cPlayerNameDefault = "Guest";

	/// <summary>
	/// Set by fProfileRefresh and cleared only once picture downloads finish (or by
	/// fHackProfileRestart), so refreshes cannot overlap.
	/// </summary>
	private bool mRefreshing;
	private UIAtlas mUiAtlas;
	/// <summary>
	/// Only friends with the app installed; these are the profiles ranked per level.
	/// </summary>
	private List<tProfile> mFriends = new List<tProfile>();
	private tProfile mPlayer;
	/// <summary>
	/// Every created friend profile, installed or not, keyed by Facebook id; the player is not in
	/// it.
	/// </summary>
	private readonly Dictionary<string, tProfile> mAllFriendIdsToProfile = new Dictionary<string, tProfile>();
	/// <summary>
	/// Level index to every ranked profile, player included, sorted by that level's score, highest
	/// first.
	/// </summary>
	private readonly Dictionary<int, List<tProfile>> mLevelsToAllScores = new Dictionary<int, List<tProfile>>();
	/// <summary>
	/// Level index of the level each friend is currently on, to those friends sorted by total
	/// score, highest first.
	/// </summary>
	private readonly Dictionary<int, List<tProfile>> mLevelsToFriendsProgression = new Dictionary<int, List<tProfile>>();

	private static readonly int cFriendCap = 100;
	private Services.tPrefixTree<tProfile> mAllProfiles = new Services.tPrefixTree<tProfile>();
	private Services.tPrefixTree<tProfile> mAppNotInstalledProfiles = new Services.tPrefixTree<tProfile>();

	public System.Action OnProfilesPreRefreshed = delegate { };
	public System.Action OnAtlasChanged = delegate { };

	private event System.Action mOnProfilesRefreshed = delegate { };

	public event System.Action OnProfilesReinitialized = delegate { };

	// prevent OnProfilesRefresh event handlers from being removed after they're first registered.
	// during the Load Leaderboard event, the first thing that occurs is the registering of 
	//    OnProfileRefresh events. Then profiles are refreshed (this fires OnProfileRefresh) to render
	//    the default profile (no FB profile.  Only once session/friends retrieved does the profile manager
	//    then proceed to refresh the entire set of profiles (creating any that are not present).
	public event System.Action OnProfilesRefreshed
	{
		add 
		{ 
			// The new handler runs once at once, so it must cope with the default guest profile
			// built in Start.
			value();
			mOnProfilesRefreshed += value; 
		}

		remove
		{ 
			mOnProfilesRefreshed -= value; 
		}
	}

	public UIAtlas TextureAtlas
	{
		get { return mUiAtlas; }
	}

	public tProfile Player
	{
		get { return mPlayer; }
	}

	public IEnumerable<tProfile> Friends
	{
		get { return mFriends; }
	}

	public void fFindAllProfiles(string prefix, List<tProfile> refResults)
	{
		mAllProfiles.fFind(prefix, refResults);
	}

	public void fFindAppNotInstalledProfiles(string prefix, List<tProfile> refResults)
	{
		mAppNotInstalledProfiles.fFind(prefix, refResults);
	}

	/// <summary>
	/// Returns the stored list itself, not a copy, so callers see later inserts and re-sorts.
	/// </summary>
	public IEnumerable<tProfile> fAllLevelScores(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
	{
		if (mLevelsToAllScores.Count == 0)
		{
			return Enumerable.Empty<tProfile>();
		}

		List<tProfile> profiles;

		if (!mLevelsToAllScores.TryGetValue(actId.fGetLevelIndex(levelId), out profiles))
		{
			return Enumerable.Empty<tProfile>();
		}

		return profiles;
	}

	public IEnumerable<tProfile> fFriendsProgression(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
	{
		if (mLevelsToFriendsProgression.Count == 0)
		{
			return Enumerable.Empty<tProfile>();
		}

		List<tProfile> profiles;

		if (!mLevelsToFriendsProgression.TryGetValue(actId.fGetLevelIndex(levelId), out profiles))
		{
			return Enumerable.Empty<tProfile>();
		}

		return profiles;
	}

	/// <summary>
	/// Try to find the profile given the identifier.
	/// </summary>
	/// <returns>The <see cref="tProfile"/>, null if there is no profile for that id.</returns>
	/// <param name="profileId">Profile identifier.</param>
	public tProfile fProfileTryFind(string profileId)
	{
		tProfile result;
		mAllFriendIdsToProfile.TryGetValue(profileId, out result);
		return result;
	}

	/// <summary>
	/// Example: LevelScores has 2 entries and levelIndex is 4, so scoresToAdd is 3. Zeros are added
	/// at 2, 3 and 4, and the player joins the ranking lists of those levels before the score is
	/// written and level 4 is re-sorted.
	/// </summary>
	public void fProfilePlayerModify(int levelIndex, int score)
	{
		tPlayer player = tGame.Instance.Player;
		tLevelProgressData playerLevelProgression = player.PlayerState.LevelProgress;
		tProgressionData progression = Player.Player.Progression;
		var levelScores = progression.LevelScores;

		if (levelScores.Count <= levelIndex)
		{
			Trace.tTrace.Log(Trace.eTrace.InGame, "levelScores Added\n\tlevelScores.Count:\t{0}\n\tlevelIndex:\t{1}", levelScores.Count, levelIndex);

			int scoresToAdd = (levelIndex - levelScores.Count) + 1;

			for (int i = 0; i < scoresToAdd; i++)
			{
				levelScores.Add(0);
				// Each padded level gets the player in its ranking, so the comparer can later
				// index LevelScores without going out of range.
				fLevelFindOrCreateFriendList(mLevelsToAllScores, levelScores.Count - 1).Add(Player);
			}
		}

		progression.ActId = playerLevelProgression.UnlockedActId;
		progression.LevelId = playerLevelProgression.UnlockedLevelId;
		progression.Score = player.ScoreTracker.TotalScore;
		levelScores[levelIndex] = score;

		Trace.tTrace.Log(Trace.eTrace.InGame, "levelIndex:\t{0}\n\tlevelScores.Count:\t{1}\n\tmLevelsToAllScores contains key?\t{2}", levelIndex, levelScores.Count, mLevelsToAllScores.ContainsKey(levelIndex));

		// Ensures the list exists even when the levels were not padded, so the indexer below
		// cannot throw.
		fLevelFindOrCreateFriendList(mLevelsToAllScores, levelIndex);
		mLevelsToAllScores[levelIndex].Sort(new tLevelScoreComparer(levelIndex));
	}

	/// <summary>
	/// The guest profile and atlas are built before the event hooks, so Player is non-null from the
	/// first frame on.
	/// </summary>
	private void Start()
	{
		fProfileBuildDefault();

		tGame.Instance.OnSignIn += fProfileRefresh;
		tGame.Instance.Player.OnProfileChanged += fFacebookProfileChange;
		tGame.Instance.Player.OnFriendsAcquired += fFacebookFriendsAcquired;
	}

	private void OnDestroy()
	{
		tGame game = tGame.Instance;

		if (game != null)
		{
			game.OnSignIn -= fProfileRefresh;
			game.Player.OnProfileChanged -= fFacebookProfileChange;
			game.Player.OnFriendsAcquired -= fFacebookFriendsAcquired;
		}
	}

	private void fFacebookProfileChange()
	{
		fProfileRefresh();
	}

	/// <summary>
	/// With null args, the player comes from local progress and no server friend data is used.
	/// Friends still come from Facebook while a session is valid, and they get fresh player data.
	/// </summary>
	private void fInitialize(tGameServer.tProfileResponseArgs args)
	{
		Dictionary<string, tPlayerData> friends = new Dictionary<string, tPlayerData>();

		if (args != null)
		{
			foreach (var friend in args.Friends)
			{
				// Dictionary.Add throws if the server sends the same friend id twice.
				friends.Add(friend.Id, friend);
			}
		}

		IEnumerable<tFacebookProfile> friendFbProfiles = null;
		bool inISession = tFacebook.fIsSessionValid();

		if (inISession)
		{
			friendFbProfiles = tGame.Instance.Player.FacebookProfile.fGetFriends();
		}
		else
		{
			friendFbProfiles = Enumerable.Empty<tFacebookProfile>();
		}

		tPlayerData player = (args == null) ? tPlayerHelper.fCreateFromPlayerProgress() : args.Player;

		fProfileBuild(
					  player,
					  tGame.Instance.Player.FacebookProfile,
					  friends,
					  friendFbProfiles);
	}

	/// <summary>
	/// Clears profiles and rankings only; the prefix trees are cleared by fPrefixTreeBuild, and the
	/// atlas is kept until the next build replaces it.
	/// </summary>
	private void fDestroy()
	{
		mPlayer = null;
		mLevelsToFriendsProgression.Clear();
		mLevelsToAllScores.Clear();
		mFriends.Clear();
		mAllFriendIdsToProfile.Clear();
	}

	private void fAtlasBuild()
	{
		// The set drops duplicates, since many profiles share the default Facebook texture.
		HashSet<Texture2D> textures = new HashSet<Texture2D>();
		
		fAtlasTryAddTexture(tTextureHelper.FacebookDefaultTexture, textures);
		fAtlasTryAddTexture(tTextureHelper.FacebookDefaultFrameTexture, textures);

		foreach (var friend in mAllFriendIdsToProfile.Values)
		{
			fAtlasTryAddTexture(friend.Image, textures);
		}

		fAtlasTryAddTexture(Player.Image, textures);

		// With no textures the previous atlas stays in place and OnAtlasChanged is not raised.
		if (textures.Count == 0)
		{
			return;
		}

		// An existing UIAtlas on this object is reused rather than adding a second one.
		mUiAtlas = gameObject.GetComponent<UIAtlas>();

		if (mUiAtlas == null)
		{
			mUiAtlas = gameObject.AddComponent<UIAtlas>();
		}

		tAtlasHelper.Build(mUiAtlas, textures);
		OnAtlasChanged();
	}

	private void fAtlasTryAddTexture(Texture2D texture, HashSet<Texture2D> textures)
	{
		if (texture == null)
		{
			return;
		}

		// Clamp is set on each texture before it is packed into the atlas.
		texture.wrapMode = TextureWrapMode.Clamp;
		textures.Add(texture);
	}

	private void fLevelBuildProgression()
	{
		// One comparer is shared across levels; fLevelAddToAllScores resets its LevelIndex for
		// each level.
		tLevelScoreComparer levelScoreComparer = new tLevelScoreComparer(0);
		tLevelProgressionCompareer levelProgressionCompareer = new tLevelProgressionCompareer();

		foreach (var friend in mFriends)
		{
			fLevelAddToAllScores(levelScoreComparer, friend);
			fLevelAddToFriendsProgression(levelProgressionCompareer, friend);
		}

		// The player joins the score rankings but not the friends progression lists.
		fLevelAddToAllScores(levelScoreComparer, mPlayer);
	}

	private void fLevelAddToAllScores(tLevelScoreComparer comparer, tProfile profile)
	{
		List<int> scores = profile.Player.Progression.LevelScores;

		for (int levelIndex = 0; levelIndex < scores.Count; levelIndex++)
		{
			List<tProfile> profilesWithLevelsAtScore = fLevelFindOrCreateFriendList(mLevelsToAllScores, levelIndex);
			comparer.LevelIndex = levelIndex;
			profilesWithLevelsAtScore.Add(profile);
			// Each insert re-sorts the whole list, so it stays ordered after every profile is
			// added.
			profilesWithLevelsAtScore.Sort(comparer);
		}
	}

	private void fLevelAddToFriendsProgression(tLevelProgressionCompareer comparer, tProfile friend)
	{
		tProgressionData progression = friend.Player.Progression;
		// Keyed by the friend's current act and level, not by the levels they have scored on.
		List<tProfile> friendsOnSameLevel = fLevelFindOrCreateFriendList(mLevelsToFriendsProgression, progression.ActId.fGetLevelIndex(progression.LevelId));
		friendsOnSameLevel.Add(friend);
		friendsOnSameLevel.Sort(comparer);
	}

	private List<tProfile> fLevelFindOrCreateFriendList(Dictionary<int, List<tProfile>> levelDictionary, int levelIndex)
	{
		List<tProfile> profilesWithLevelsAtScore;

		if (!levelDictionary.TryGetValue(levelIndex, out profilesWithLevelsAtScore))
		{
			profilesWithLevelsAtScore = new List<tProfile>();
			levelDictionary[levelIndex] = profilesWithLevelsAtScore;
		}

		return profilesWithLevelsAtScore;
	}

	private void fPrefixTreeBuild()
	{
		mAllProfiles.fClear();
		mAppNotInstalledProfiles.fClear();
		
		foreach (var profile in mAllFriendIdsToProfile.Values)
		{
			mAllProfiles.fAdd(profile.Name, profile);

			if (!profile.AppInstalled)
			{
				mAppNotInstalledProfiles.fAdd(profile.Name, profile);
			}
		}
	}

	/// <summary>
	/// The refreshed event fires before pictures arrive, so handlers see default textures until
	/// fAtlasBuild raises OnAtlasChanged.
	/// </summary>
	private void fProfileBuild(
		tPlayerData player,
		tFacebookProfile playerFbProfile,
		Dictionary<string, tPlayerData> friends,
		IEnumerable<tFacebookProfile> friendFbProfiles)
	{
		fProfileBuildPlayer(player, playerFbProfile);
		fProfileBuildFriends(friends, friendFbProfiles, cFriendCap);
		fPrefixTreeBuild();
		fLevelBuildProgression();
		mOnProfilesRefreshed();
		fProfileDownloadPictures(friendFbProfiles);
	}

	private void fProfileBuildDefault()
	{
		tPlayerData player = tPlayerHelper.fCreateNew(cPlayerNameDefault);
		fProfileBuildPlayer(player, null);
		fAtlasBuild();
	}

	/// <summary>
	/// Friends without server data get fresh player data named by their id. The cap counts every
	/// profile created, installed or not, and a duplicate Facebook id makes Dictionary.Add throw.
	/// </summary>
	private void fProfileBuildFriends(Dictionary<string, tPlayerData> friends, IEnumerable<tFacebookProfile> friendFbProfiles, int friendCap)
	{
		int friendsCreated = 0;

		foreach (var friend in friendFbProfiles)
		{
			tPlayerData playerData = null;

			if (!friends.TryGetValue(friend.fGetId(), out playerData))
			{
				playerData = tPlayerHelper.fCreateNew(friend.fGetId());
			}

			var profile = fProfileCreate(friend, playerData);

			mAllFriendIdsToProfile.Add(friend.fGetId(), profile);

			if (profile.AppInstalled)
			{
				mFriends.Add(profile);
			}

			friendsCreated++;

			if (friendsCreated >= cFriendCap)
			{
				break;
			}
		}
	}

	private void fProfileBuildPlayer(tPlayerData player, tFacebookProfile playerFbProfile)
	{
		bool inSession = tFacebook.fIsSessionValid();

		// Without a valid session, or without a Facebook profile, the player is shown as the guest
		// name, while the given player data is kept.
		if (inSession && playerFbProfile != null)
		{
			mPlayer = fProfileCreate(playerFbProfile, player);
		}
		else
		{
			mPlayer = fProfileCreateDefault(cPlayerNameDefault, player);
		}
	}

	private tProfile fProfileCreate(tFacebookProfile fbProfile, tPlayerData player)
	{
		// Example: "Ada  Lovelace" splits to "Ada" and "Lovelace", so the first name is "Ada"; a
		// blank name gives an empty first name.
		string[] firstAndLastNames = fbProfile.fGetName().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string firstName = firstAndLastNames.Length > 0 ? firstAndLastNames[0] : string.Empty;

		var profile = new tProfile(
						  firstName,
						  fbProfile.fGetName(),
		                  fbProfile.fGetPicture() ?? tTextureHelper.FacebookDefaultTexture,
						  fbProfile.fAppInstalled(),
						  player);

		return profile;
	}

	private tProfile fProfileCreateDefault(string name, tPlayerData player)
	{
		var profile = new tProfile(
						  name,
						  name,
						  tTextureHelper.FacebookDefaultTexture,
						 true,
						  player);

		return profile;
	}

	private void fProfileDownloadPictures(IEnumerable<tFacebookProfile> friendFbProfiles)
	{
		int fetchRequestCount = 0;
		
		List<IEnumerator> fetchRequests = new List<IEnumerator>();

		foreach (var friendFbProfile in friendFbProfiles)
		{
			// Silhouette pictures are not fetched, and their profiles keep whichever picture
			// fProfileCreate gave them.
			if (friendFbProfile.fPictureIsSilhouette())
			{
			}
			else
			{
				var friendProfileId = friendFbProfile.fGetId();

				var request = tFacebookProfile.fetchImageAtUrl(friendFbProfile.fGetPictureUrl(), image =>
				{
					if (image != null)
					{
						// The image is named by the friend id, and it is applied only if the
						// profile still exists in the current build.
						image.name = friendProfileId;

						tProfile profile;

						if (mAllFriendIdsToProfile.TryGetValue(friendProfileId, out profile))
						{
							profile.SetImage(image);
						}
					}

					// Each callback counts down from the total set before the coroutines start,
					// and the last one rebuilds the atlas and ends the refresh.
					if (--fetchRequestCount <= 0)
					{
						fAtlasBuild();
						mRefreshing = false;
					}
				});

				fetchRequests.Add(request);
				fetchRequestCount = fetchRequests.Count;
			}
		}

		// With nothing to fetch, the refresh ends here at once.
		if (fetchRequestCount == 0)
		{
			fAtlasBuild();
			mRefreshing = false;
			return;
		}

		foreach (var fetchRequest in fetchRequests)
		{
			tGame.Instance.StartCoroutine(fetchRequest);
		}
	}

	public void fHackProfileRestart()
	{
		mRefreshing = false;
	}
	
	public void fProfileRefresh()
	{
		// A refresh is ignored while one is still running or when there is no Facebook session.
		if (mRefreshing || !tFacebook.fIsSessionValid())
		{
			return;
		}

		mRefreshing = true;
		OnProfilesPreRefreshed();

		if (tFacebook.fIsSessionValid())
		{
			tGame.Instance.GameServer.fProfileRequest(fReInitialize);
		}
		else
		{
			fReInitialize(null);
		}
	}

	private void fReInitialize(tGameServer.tResponseArgs args)
	{
		fDestroy();
		// A null args passes the cast and takes the local-progress path in fInitialize.
		fInitialize((tGameServer.tProfileResponseArgs)args);
		OnProfilesReinitialized();
	}

	private void fFacebookFriendsAcquired()
	{
		// Rebuilds from local progress and Facebook friends without asking the game server.
		fReInitialize(null);
	}

	/// <summary>
	/// Downloads each profile's picture. Note; this function downloads pictures for any friend
	/// that does NOT have the app installed.
	/// </summary>
	/// <remarks>
	/// This function is no longer used.  Will keep it in case we need it.
	/// </remarks>
	private IEnumerator fAddFacebookFriends()
	{
		mAppNotInstalledProfiles.fClear();
		bool downloaded = false;
		int timeoutInSeconds = 5;
		int timeoutLimit = 5;

		foreach (var friend in tGame.Instance.Player.FacebookProfile.fGetFriends())
		{
			if (!friend.fAppInstalled())
			{
				var timeout = System.DateTime.Now.AddSeconds(timeoutInSeconds);
				friend.fDownloadPicture(() => downloaded = true);

				// Each download waits up to five seconds; after five timeouts, later downloads are
				// started without waiting.
				if (timeoutLimit > 0)
				{
					while (!downloaded && System.DateTime.Now < timeout)
					{
						yield return null;
					}

					if (System.DateTime.Now >= timeout)
					{
						timeoutLimit--;
					}
				}

				var profile = fProfileCreate(friend, null);
				mAppNotInstalledProfiles.fAdd(friend.fGetName(), profile);
			}
		}
	}

	private class tLevelProgressionCompareer : Comparer<tProfile>
	{
		public tLevelProgressionCompareer()
		{
		}

		/// <summary>
		/// Orders by total score, descending: scores 9 and 5 give Compare(5, 9) = 1, so 9 sorts
		/// first.
		/// </summary>
		public override int Compare(tProfile a, tProfile b)
		{
			int aScore = a.Player.Progression.Score;
			int bScore = b.Player.Progression.Score;

			return (aScore < bScore) 
			? 1 
			: (aScore > bScore) 
			? -1 
			: 0;
		}
	}

	private class tLevelScoreComparer : Comparer<tProfile>
	{
		public tLevelScoreComparer(int levelIndex)
		{
			this.LevelIndex = levelIndex;
		}

		public int LevelIndex { get; set; }

		/// <summary>
		/// Orders by the score at LevelIndex, descending, and needs both profiles to have an entry
		/// at that index.
		/// </summary>
		public override int Compare(tProfile a, tProfile b)
		{
			int aScore = a.Player.Progression.LevelScores[this.LevelIndex];
			int bScore = b.Player.Progression.LevelScores[this.LevelIndex];

			return (aScore < bScore) 
			? 1 
			: (aScore > bScore) 
			? -1 
			: 0;
		}
	}
}
