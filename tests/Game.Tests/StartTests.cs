using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootRollsTheLogoThenShowsTheTitleMenuWithTheManagersJoined()
	{
		// After one frame the logo roll is still running and the title is off. The 300 frames
		// below are enough for both.
		tGame game = GameBoot.Start(1);
		Assert.False(game.MenuFramework.fGetTitleEnabled());
		Assert.False(game.MenuFramework.fCompanyLogoRollFinished());

		EngineLoop.Step(300);
		Assert.True(game.MenuFramework.fGetTitleEnabled());
		Assert.Same(game, tGame.Instance);
		Assert.NotNull(game.Player.PlayerState);
		Assert.NotNull(game.GameServer);
		Assert.NotNull(game.LevelMap);
		Assert.NotNull(game.ProfileManager);
		Assert.False(game.fSignedIn());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void PlayDecliningFacebookSignsInPastUpsightWithTheStartingGrantAndLoadsTheFirstLevel()
	{
		tGame game = GameBoot.Start(300);
		UICamera.Click(GameObject.Find("Play"));
		EngineLoop.Step(60);
		Assert.True(game.MenuFramework.fIsShowingFacebookFirstTimeDialog());

		// Declining Facebook still signs in.
		UICamera.Click(GameObject.Find("No"));
		GameBoot.StepUntilDownloaded();
		EngineLoop.Step(120);
		Assert.True(game.fSignedIn());
		// The starting grant is 500 gems and 1 spin, and the first level loaded is 1_0.
		Assert.Equal(500u, game.Player.PlayerState.Inventory.fSTORE_GemCount());
		Assert.Equal(1u, game.Player.PlayerState.Inventory.fGetItemCount("spin"));
		Assert.Equal("1_0", Application.loadedLevelName);
		Assert.Empty(Debug.Errors);
	}
}
