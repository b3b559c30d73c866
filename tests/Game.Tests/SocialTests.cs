using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
	static tGame Boot()
	{
		tFacebook.fShutdown();
		FB.TestReset();
		tGame game = GameBoot.Start(300);
		Assert.True(game.MenuFramework.fGetTitleEnabled());
		return game;
	}

	static GameObject View(tGame game, string field)
	{
		return (GameObject)typeof(tMenuFramework).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(game.MenuFramework);
	}

	[Fact]
	public void FacebookButtonWithNobodyLoggedInAsksThenTakesTheRefusalQuietly()
	{
		tGame game = Boot();
		game.MenuFramework.fSetInterfaceEnabled(true);
		EngineLoop.Step(1);
		View(game, "interfaceMenu").SendMessage("fInviteFriends");
		EngineLoop.Step(2);
		Assert.True(game.MenuFramework.fIsShowingFacebookFirstTimeDialog());

		View(game, "mFacebookFirstTimeDialog").SendMessage("fOnYes");
		EngineLoop.Step(5);
		Assert.False(game.MenuFramework.fIsShowingFacebookFirstTimeDialog());
		Assert.False(tFacebook.fIsSessionValid());
		Assert.Null(game.MenuFramework.fMiniFriendSelector());
		Assert.Empty(FB.SentAppRequests);
		Assert.Empty(Debug.Errors);
	}

	// The title's Play with a user logged in by the test: the first-time dialog's yes logs the game in and signs in.
	static tGame BootLoggedIn(params string[] friendsWithoutApp)
	{
		tGame game = Boot();
		FB.TestFriendsWithoutApp.UnionWith(friendsWithoutApp);
		FB.TestFriends["201"] = "Alice Smith";
		FB.TestFriends["202"] = "Alan Jones";
		FB.TestFriends["203"] = "Bob Brown";
		FB.TestLogIn("100", "token", "Pat Player");
		View(game, "mTitleMenu").SendMessage("fPlayGame");
		EngineLoop.Step(2);
		View(game, "mFacebookFirstTimeDialog").SendMessage("fOnYes");
		EngineLoop.Step(60);
		Assert.True(game.fSignedIn());
		return game;
	}

	// The list entry prefab the scene would hold: a tFriendCheckbox whose checkbox reports to it.
	static GameObject FriendPrefab()
	{
		tFriendCheckbox entry = new GameObject("FriendEntry").AddComponent<tFriendCheckbox>();
		typeof(tBootViews).GetMethod("fWire", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { entry, 1 });
		UICheckbox checkbox = entry.GetComponentInChildren<UICheckbox>();
		checkbox.gameObject.AddComponent<BoxCollider>();
		checkbox.eventReceiver = entry.gameObject;
		checkbox.functionName = "fOnActivate";
		entry.gameObject.SetActive(false);
		return entry.gameObject;
	}

	[Fact]
	public void InviteButtonListsAndSearchesFriendsWithoutTheAppAndSendsTheInvite()
	{
		tGame game = BootLoggedIn("201", "202", "203");
		game.MenuFramework.fSetInterfaceEnabled(true);
		tFriendSelector selector = View(game, "mMiniFriendSelector").GetComponent<tFriendSelector>();
		typeof(tFriendSelector).GetField("mPrefabFriendContainer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(selector, FriendPrefab());
		View(game, "interfaceMenu").SendMessage("fInviteFriends");
		EngineLoop.Step(2);
		Assert.Same(selector, game.MenuFramework.fMiniFriendSelector());

		selector.GetComponentInChildren<UIInput>().text = "al";
		EngineLoop.Step(1);
		tFriendCheckbox[] listed = selector.GetComponentsInChildren<tFriendCheckbox>().Where(entry => entry.gameObject.activeSelf && entry.Profile != null).ToArray();
		Assert.Equal(new[] { "Alan Jones", "Alice Smith" }, listed.Select(entry => entry.Profile.FullName));

		UICamera.Click(listed[1].GetComponentInChildren<UICheckbox>().gameObject);
		selector.SendMessage("fSendToFriends");
		View(game, "mMiniFacebookRequest").SendMessage("fSend");
		var sent = Assert.Single(FB.SentAppRequests);
		Assert.Equal(new[] { "201" }, sent["to"]);
		Assert.Contains("\"Invite\"", (string)sent["data"]);
		Assert.Empty(Debug.Errors);
	}
}
