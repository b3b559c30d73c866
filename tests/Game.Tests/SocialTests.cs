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
}
