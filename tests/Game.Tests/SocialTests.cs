/*
 * Runs the game's social features end to end. Friends, logins and incoming requests are set
 * through FB's Test members, and friend progress goes through GameServer. Each test boots to the
 * title, clicks through menus, and checks the requests sent, inventory and progress changes and
 * the views shown, and every test ends by asserting Debug.Errors is empty. Boot and Dispose both
 * shut tFacebook down and call FB.TestReset, so logins, friends and requests do not carry from one
 * test into the next. PlayLoggedIn signs a user in through the title, and OpenMessageCenter opens
 * the message list. Get and View read private fields by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : System.IDisposable
{
	public void Dispose()
	{
		// Matches the reset in Boot, so a session or queued request from this test is cleared
		// before the next one.
		tFacebook.fShutdown();
		FB.TestReset();
	}

	static tGame Boot()
	{
		// Resetting here as well as in Dispose means the boot never sees an earlier session, even
		// in the first test run.
		tFacebook.fShutdown();
		FB.TestReset();
		tGame game = GameBoot.Start(300);
		Assert.True(game.MenuFramework.fGetTitleEnabled());
		return game;
	}

	static T Get<T>(object target, string field)
	{
		// Only fields found on target's runtime type with these flags are read, so private fields
		// of a base class are not seen. A wrong name makes GetField return null and GetValue
		// throw, and a field of another type fails the cast; either fails the test.
		return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
	}

	static GameObject View(tGame game, string field)
	{
		// Reads one of the menu framework's private GameObject fields, such as mMiniFriendSelector
		// or mInfoDialog.
		return Get<GameObject>(game.MenuFramework, field);
	}

	[Fact]
	public void FacebookButtonWithNobodyLoggedInAsksTakesTheRefusalQuietlyAndAsksAgain()
	{
		tGame game = Boot();
		UICamera.Click(GameObject.Find("Facebook"));
		EngineLoop.Step(2);
		Assert.True(game.MenuFramework.fIsShowingFacebookFirstTimeDialog());

		// Yes with nobody logged in must leave no session, no friend selector and no request sent.
		UICamera.Click(GameObject.Find("Yes"));
		EngineLoop.Step(5);
		Assert.False(game.MenuFramework.fIsShowingFacebookFirstTimeDialog());
		Assert.False(tFacebook.fIsSessionValid());
		Assert.Null(game.MenuFramework.fMiniFriendSelector());
		Assert.Empty(FB.SentAppRequests);

		// The refusal is not remembered, so the button opens the first-time dialog again.
		UICamera.Click(GameObject.Find("Facebook"));
		EngineLoop.Step(5);
		Assert.True(game.MenuFramework.fIsShowingFacebookFirstTimeDialog());
		Assert.Empty(Debug.Errors);
	}

	// The title's Play with a user logged in by the test: the first-time dialog's yes logs the game in and signs in.
	static tGame PlayLoggedIn(tGame game)
	{
		// The friends with ids 201 to 203 exist before user 100 logs in. The invite and message
		// tests address them by these ids.
		FB.TestFriends["201"] = "Alice Smith";
		FB.TestFriends["202"] = "Alan Jones";
		FB.TestFriends["203"] = "Bob Brown";
		FB.TestLogIn("100", "token", "Pat Player");
		UICamera.Click(GameObject.Find("Play"));
		EngineLoop.Step(2);
		UICamera.Click(GameObject.Find("Yes"));
		// Steps until the downloads are done, then 60 more frames, before the sign-in assert.
		GameBoot.StepUntilDownloaded();
		EngineLoop.Step(60);
		Assert.True(game.fSignedIn());
		return game;
	}

	// A view the map scene would hold, wired the way the boot views are.
	static T Wired<T>(bool active) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		// The active flag is set before AddComponent, so false keeps the view's GameObject
		// inactive while the component is added and wired.
		go.SetActive(active);
		T view = go.AddComponent<T>();
		tBootViews.fWire(view, 1);
		return view;
	}

	[Fact]
	public void InviteButtonListsAndSearchesFriendsWithoutTheAppAndSendsTheInvite()
	{
		tGame game = Boot();
		// All three friends are marked as lacking the app before login, which makes them the
		// invite list.
		FB.TestFriendsWithoutApp.UnionWith(new[] { "201", "202", "203" });
		PlayLoggedIn(game);
		game.MenuFramework.fSetInterfaceEnabled(true);
		tFriendSelector selector = View(game, "mMiniFriendSelector").GetComponent<tFriendSelector>();
		UICamera.Click(GameObject.Find("mInviteButton"));
		EngineLoop.Step(2);
		// The invite button must open the very selector held in mMiniFriendSelector.
		Assert.Same(selector, game.MenuFramework.fMiniFriendSelector());

		selector.GetComponentInChildren<UIInput>().text = "al";
		EngineLoop.Step(1);
		// After typing "al" and one frame, only active entries with a profile count. The two
		// matching names come back sorted, and 203 is left out.
		tFriendCheckbox[] listed = selector.GetComponentsInChildren<tFriendCheckbox>().Where(entry => entry.gameObject.activeSelf && entry.Profile != null).ToArray();
		Assert.Equal(new[] { "Alan Jones", "Alice Smith" }, listed.Select(entry => entry.Profile.FullName));

		// listed[1] is friend 201, second in sorted order. The selector's Send and then the
		// request view's Send must yield exactly one request, to 201 only, with the Invite type in
		// its data.
		UICamera.Click(listed[1].GetComponentInChildren<UICheckbox>().gameObject);
		UICamera.Click(selector.transform.Find("Send").gameObject);
		UICamera.Click(View(game, "mMiniFacebookRequest").transform.Find("Send").gameObject);
		var sent = Assert.Single(FB.SentAppRequests);
		Assert.Equal(new[] { "201" }, sent["to"]);
		Assert.Contains("\"Invite\"", (string)sent["data"]);
		Assert.Empty(Debug.Errors);
	}

	static Dictionary<string, object> Incoming(string id, string from, string data)
	{
		// The sender's id and name are both set to from, and the message is empty. The data holds
		// the request's JSON as a string.
		return new Dictionary<string, object> { { "id", id }, { "from", new Dictionary<string, object> { { "id", from }, { "name", from } } }, { "message", "" }, { "data", data } };
	}

	// The interface menu's message button opens the message center.
	static tMessageCenter OpenMessageCenter(tGame game)
	{
		game.MenuFramework.fSetInterfaceEnabled(true);
		UICamera.Click(GameObject.Find("Messages"));
		EngineLoop.Step(1);
		return (tMessageCenter)Object.FindObjectOfType(typeof(tMessageCenter));
	}

	[Fact]
	public void GateKeyAskFromAFriendRoundTripsThroughTheMessageCenterAsAnAnswer()
	{
		tGame game = Boot();
		FB.TestIncomingRequests.Add(Incoming("900", "201", tGateKeyAskRequest.fSerialize(tLevelStats.tActId.Act2, tLevelStats.tGroupId.Group_3)));
		// Request 901 carries an unknown RequestType. The single label asserted next shows it is
		// not listed.
		FB.TestIncomingRequests.Add(Incoming("901", "202", "{\"RequestType\":\"Nonsense\"}"));
		PlayLoggedIn(game);
		tMessageCenter center = OpenMessageCenter(game);
		tMessageLabel label = Assert.Single(center.GetComponentsInChildren<tMessageLabel>());
		Assert.Equal(eRequestType.GateKeyAsk, label.Request.RequestType);
		Assert.Equal("201", label.Request.FacebookRequest.SenderId);

		// Accept answers the ask with a GateKeyAnswer to 201. It removes request 900 from the
		// incoming queue, while the unlisted 901 stays and the list ends empty.
		UICamera.Click(center.transform.Find("mContainerActiveOnMessages/Accept").gameObject);
		var sent = Assert.Single(FB.SentAppRequests);
		Assert.Equal(new[] { "201" }, sent["to"]);
		var answer = (Dictionary<string, object>)MiniJSON.Json.Deserialize((string)sent["data"]);
		Assert.Equal("GateKeyAnswer", answer["RequestType"]);
		// Convert.ToInt64 accepts whichever numeric type the parsed JSON holds.
		Assert.Equal((long)tLevelStats.tActId.Act2, System.Convert.ToInt64(answer["ActId"]));
		Assert.Equal((long)tLevelStats.tGroupId.Group_3, System.Convert.ToInt64(answer["GroupId"]));
		Assert.Equal(new[] { "901" }, FB.TestIncomingRequests.Select(request => request["id"]));
		Assert.Empty(center.GetComponentsInChildren<tMessageLabel>());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void MagicAskAndMagicAnswerFromFriendsAreListedAndAcceptedInTheMessageCenter()
	{
		tGame game = Boot();
		FB.TestIncomingRequests.Add(Incoming("910", "201", "{\"RequestType\":\"MagicAsk\"}"));
		FB.TestIncomingRequests.Add(Incoming("911", "202", "{\"RequestType\":\"MagicAnswer\"}"));
		PlayLoggedIn(game);
		tInventoryData inventory = game.Player.PlayerState.Inventory;
		// One refill is used first, taking the count from 5 to 4, so the answer's refill shows as
		// 4 to 5.
		inventory.fConsumeItem(tInventoryData.cMagicRefillId);
		Assert.Equal(4u, inventory.fSTORE_MagicRefillCount());
		tMessageCenter center = OpenMessageCenter(game);
		Assert.Equal(new[] { eRequestType.MagicAsk, eRequestType.MagicAnswer }, center.GetComponentsInChildren<tMessageLabel>().Select(label => label.Request.RequestType));

		// One Accept handles both listed requests. The ask gets a single MagicAnswer sent to 201,
		// the answer from 202 adds a refill, and both requests leave the queue.
		UICamera.Click(center.transform.Find("mContainerActiveOnMessages/Accept").gameObject);
		var sent = Assert.Single(FB.SentAppRequests);
		Assert.Equal(new[] { "201" }, sent["to"]);
		Assert.Equal("MagicAnswer", ((Dictionary<string, object>)MiniJSON.Json.Deserialize((string)sent["data"]))["RequestType"]);
		Assert.Equal(5u, inventory.fSTORE_MagicRefillCount());
		Assert.Empty(FB.TestIncomingRequests);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void ThreeGateKeyAnswersAcceptedInTheMessageCenterUnlockTheGate()
	{
		tGame game = Boot();
		foreach (string friend in new[] { "201", "202", "203" })
			FB.TestIncomingRequests.Add(Incoming("9" + friend, friend, tGateKeyAnswerRequest.fSerialize(tLevelStats.tActId.Act1, tLevelStats.tGroupId.Group_1)));
		PlayLoggedIn(game);
		tLevelProgressData progress = game.Player.PlayerState.LevelProgress;
		// Unlocking up to Level_5 with a bronze score of 1000 must leave the gate locked before
		// any answer is used.
		progress.fModifyUnlock(tLevelStats.tActId.Act1, tLevelStats.tGroupId.Group_1, tLevelStats.tLevelId.Level_5);
		progress.fModifyScore(tLevelStats.tActId.Act1, tLevelStats.tLevelId.Level_5, 1000, tLevelStats.tMedal.cBronze);
		Assert.True(game.GateManager.fGateLocked());
		// The map controller is created inactive and given an empty mProgressGates array, so the
		// unlock runs with a controller that holds no gate objects.
		game.LevelMapController = Wired<tLevelMapController>(false);
		LevelScene.Set(game.LevelMapController, "mProgressGates", new tProgressGate[0]);

		tMessageCenter center = OpenMessageCenter(game);
		Assert.Equal(3, center.GetComponentsInChildren<tMessageLabel>().Count(label => label.Request.RequestType == eRequestType.GateKeyAnswer));
		// One Accept uses all three answers. The player moves to Group_2 and holds no "key" items
		// afterwards.
		UICamera.Click(center.transform.Find("mContainerActiveOnMessages/Accept").gameObject);
		Assert.Equal(tLevelStats.tGroupId.Group_2, game.Player.GroupId);
		Assert.Equal(0u, game.Player.PlayerState.Inventory.fGetItemCount("key"));
		Assert.Empty(FB.TestIncomingRequests);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void LeaderboardsButtonWithoutGameCenterSignInShowsConnectToUse()
	{
		tGame game = Boot();
		UICamera.Click(GameObject.Find("Leaderboards"));
		Assert.True(game.MenuFramework.fIsShowingInfoDialog());
		// The dialog's private mDescText must hold the localized ConnectToUse line while nobody is
		// signed in.
		UILabel text = Get<UILabel>(View(game, "mInfoDialog").GetComponent<tYesNoDialog>(), "mDescText");
		Assert.Equal(Localization.Localize("LeaderboardsGoogleButton_ConnectToUse"), text.text);
		// No frame is stepped between the Close click and the check that the dialog is hidden.
		UICamera.Click(GameObject.Find("mInfoDialog/mButtonContainer/Close"));
		Assert.False(game.MenuFramework.fIsShowingInfoDialog());
		Assert.Empty(Debug.Errors);
	}

	// A friend's synced progress on the game server: up to level 1_3 with two scores.
	static void FriendProgress(string facebookId)
	{
		// Signs in as the friend and takes the token from the JSON reply.
		string token = (string)System.Text.Json.Nodes.JsonNode.Parse(GameServer.Instance.SignIn("{\"facebookId\":\"" + facebookId + "\"}"))["token"];
		// unlockedLevel 2 counts from 0, so it reaches the third level of act 1. Indexes 0 and 1
		// carry scores of 4000 and 3000, each with medal 1.
		string sync = "{\"currentSyncId\":0,\"progress\":{\"unlockedAct\":0,\"unlockedGroup\":0,\"unlockedLevel\":2},\"levelStats\":[{\"index\":0,\"score\":4000,\"medal\":1},{\"index\":1,\"score\":3000,\"medal\":1}]}";
		// JsonHash is the Base64 of the MD5 of the exact string embedded as SyncObject, so any
		// edit to sync changes the hash along with it.
		string hash = System.Convert.ToBase64String(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(sync)));
		GameServer.Instance.Sync(token, "{\"SyncObject\":" + sync + ",\"JsonHash\":\"" + hash + "\"}");
	}

	[Fact]
	public void FriendsProgressAndTheirDownloadedPicturesShowOnTheLevelMap()
	{
		tGame game = Boot();
		FriendProgress("301");
		// The picture URL points at a content server holding one file, 301.png, of a single byte.
		// The texture named 301 asserted later comes from it.
		FB.TestPictureUrls["301"] = ContentServer.Start(new Dictionary<string, byte[]> { { "301.png", new byte[] { 1 } } }) + "/301.png";
		FB.TestFriends["301"] = "Fay Friend";
		PlayLoggedIn(game);
		game.fLoadScene("LevelMap");
		EngineLoop.Step(60);
		tLevelMapController map = MapScene.Build();
		EngineLoop.Step(60);
		// The friend must appear exactly once among the friend profiles at Act1 Level_3, the level
		// that unlockedLevel 2 reaches.
		tProfileBehaviour friend = Assert.Single(map.fGetLevelNode(tLevelStats.tActId.Act1, tLevelStats.tLevelId.Level_3).ProfileGroupFriends.GetComponentsInChildren<tProfileBehaviour>());
		Assert.Equal("Fay Friend", friend.Profile.FullName);
		Assert.Equal("301", friend.renderer.material.mainTexture.name);

		UICamera.Click(friend.gameObject);
		Assert.Equal(eMenuID.Profile, game.MenuFramework.fGetCurrentMenu());
		tProfileLabelBehaviour label = game.MenuFramework.fGetCurrentMenuObject().GetComponentInChildren<tProfileLabelBehaviour>();
		// The profile label shows only the first word of the full name. 7000 is the sum of the two
		// synced scores, 4000 + 3000.
		Assert.Equal("Fay", Get<UISysFontLabel>(label, "mLabelName").Text);
		Assert.Equal("7000", Get<UILabel>(label, "mLabelScore").text);
		Assert.Empty(Debug.Errors);
	}

	static tYesNoDialog MapAfterLevel1_6(tGame game, string dialog)
	{
		// Each call replays the same route: enter 1_6, record a win of 100 with no medal, go to
		// LevelMap and build it. It then returns the named dialog, shown or not.
		LevelScene.Load<tScene1_6>("1_6");
		game.Player.fLevelWin(100, tLevelStats.tMedal.cNone, eScoreGoals.None);
		game.fLoadScene("LevelMap");
		EngineLoop.Step(60);
		MapScene.Build();
		EngineLoop.Step(120);
		return View(game, dialog).GetComponent<tYesNoDialog>();
	}

	[Fact]
	public void AfterAListedLevelTheMapAsksToRateTheAppThenNextTimeToLikeOnFacebookWhichPaysItsReward()
	{
		tGame game = Boot();
		uint gems = game.Player.PlayerState.Inventory.fSTORE_GemCount();

		// The first visit offers rating, which is refused with No.
		tYesNoDialog rate = MapAfterLevel1_6(game, "mRateAppDialog");
		Assert.True(rate.gameObject.activeSelf);
		Assert.False(game.MenuFramework.fIsShowingFacebookLikeDialog());
		UICamera.Click(rate.transform.Find("mButtonContainer/No").gameObject);
		EngineLoop.Step(2);
		Assert.False(rate.gameObject.activeSelf);

		// The second visit offers the like dialog instead. Its Yes must pay FacebookLikeReward's
		// gems on top of the starting count.
		tYesNoDialog like = MapAfterLevel1_6(game, "mFacebookLikeDialog");
		Assert.False(rate.gameObject.activeSelf);
		Assert.True(like.gameObject.activeSelf);
		UICamera.Click(like.transform.Find("mButtonContainer/Yes").gameObject);
		EngineLoop.Step(2);
		Assert.False(like.gameObject.activeSelf);
		Assert.Equal(gems + (uint)tGameData.Instance.FacebookData.FacebookLikeReward.Gems, game.Player.PlayerState.Inventory.fSTORE_GemCount());

		// A third visit must not show the like dialog again.
		MapAfterLevel1_6(game, "mFacebookLikeDialog");
		Assert.False(like.gameObject.activeSelf);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void FirstFacebookConnectPaysItsPrizeAtOnceAndItIsKept()
	{
		tGame game = Boot();
		// The expected total is taken before any login: the current gems plus the first-connect
		// reward.
		uint gems = game.Player.PlayerState.Inventory.fSTORE_GemCount() + (uint)tGameData.Instance.FacebookData.FirstTimeConnectReward.Gems;
		Assert.False(FacebookData.HasFacebookPrizeBeenAwarded());
		FB.TestLogIn("400", "token", "New Player");
		UICamera.Click(GameObject.Find("Play"));
		EngineLoop.Step(2);
		UICamera.Click(GameObject.Find("Yes"));
		EngineLoop.Step(60);
		Assert.Equal(gems, game.Player.PlayerState.Inventory.fSTORE_GemCount());
		Assert.True(FacebookData.HasFacebookPrizeBeenAwarded());

		// The persistent data path is saved, the engine reset, and the path set back, so the tGame
		// built on a fresh GameObject uses the same path as the first run.
		string path = Application.persistentDataPath;
		tFacebook.fShutdown();
		Assert.Empty(Debug.Errors);
		EngineLoop.Reset();
		Application.persistentDataPath = path;
		game = new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(300);
		// After 300 frames the session is valid again and the gem count equals the same total, so
		// the prize is neither lost nor paid a second time.
		Assert.True(tFacebook.fIsSessionValid());
		Assert.Equal(gems, game.Player.PlayerState.Inventory.fSTORE_GemCount());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void TheLevelPopupRanksThePlayersScoreAmongFriendsAndAsksAFriendForMagic()
	{
		tGame game = Boot();
		FriendProgress("301");
		FB.TestFriends["301"] = "Fay Friend";
		PlayLoggedIn(game);
		Application.LoadLevel("1_1");
		EngineLoop.Step(1);
		// The win of 5000 is recorded while 1_1 is the loaded level, above the friend's 4000
		// synced for index 0.
		game.Player.fLevelWin(5000, tLevelStats.tMedal.cNone, eScoreGoals.None);
		game.fLoadScene("LevelMap");
		EngineLoop.Step(60);
		tLevelMapController map = MapScene.Build();
		EngineLoop.Step(120);
		UICamera.Click(map.fGetLevelNode(tLevelStats.tActId.Act1, tLevelStats.tLevelId.Level_1).gameObject);
		EngineLoop.Step(1);
		tScoreLabelBehaviour[] labels = game.MenuFramework.fGetCurrentMenuObject().GetComponentsInChildren<tScoreLabelBehaviour>();
		// Each row reads as rank, first name, score: the player's 5000 ranks first and the
		// friend's 4000 second.
		Assert.Equal(new[] { "1 Pat 5000", "2 Fay 4000" }, labels.Select(label => Get<UILabel>(label, "mLabelRank").text + " " + Get<UISysFontLabel>(label, "mLabelName").Text + " " + Get<UILabel>(label, "mLabelScore").text));
		// The player's own row shows no ask button. Clicking the friend's sends one MagicAsk to
		// 301 and shows that row's mBlacklistContainer.
		Assert.False(Get<GameObject>(labels[0], "mButtonContainer").activeSelf);
		UICamera.Click(Get<GameObject>(labels[1], "mButtonContainer"));
		var sent = Assert.Single(FB.SentAppRequests);
		Assert.Equal(new[] { "301" }, sent["to"]);
		Assert.Contains("MagicAsk", (string)sent["data"]);
		Assert.True(Get<GameObject>(labels[1], "mBlacklistContainer").activeSelf);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void GameCenterPanelOpensFromTheMapAndItsCloseReturnsToNoMenu()
	{
		tGame game = Boot();
		game.MenuFramework.fSetInterfaceEnabled(true);
		UICamera.Click(GameObject.Find("GameCenter"));
		Assert.Equal(eMenuID.TempGameCenter, game.MenuFramework.fGetCurrentMenu());
		GameObject panel = game.MenuFramework.fGetCurrentMenuObject().GetComponentInChildren<tLeaderboardsPanel>().gameObject;
		UICamera.Click(panel.transform.Find("Achievements").gameObject);
		// Achievements is clicked while nobody is authenticated, and the user must still be
		// unauthenticated afterwards. After Close, two frames run before no menu may be current.
		Assert.False(tGameCenter.fIsUserAuthenticated());
		UICamera.Click(panel.transform.Find("Close").gameObject);
		EngineLoop.Step(2);
		Assert.Equal(eMenuID.None, game.MenuFramework.fGetCurrentMenu());
		Assert.Empty(Debug.Errors);
	}
}
