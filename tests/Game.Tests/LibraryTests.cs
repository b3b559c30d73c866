/*
 * Checks that library code reaches the game. A tap raised on the input system's recognizer goes to
 * listeners added through tMessenger, and the interface menu's gem label counts up over frames to
 * the new inventory total.
 */
using System.Reflection;
using nMessenger;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	[Fact]
	public void ATapReachesTheMessengersListenersAsTheInputSystemWiresIt()
	{
		GameBoot.Start(1);
		GameObject input = new GameObject("Input");
		input.SetActive(false);
		LevelScene.Wire(input.AddComponent<tInputSystem>());
		input.SetActive(true);
		EngineLoop.Step(1);

		TapGestureRecognizer heard = null;
		dCallback<TapGestureRecognizer> listener = tap => heard = tap;
		tMessenger<TapGestureRecognizer>.fAddListener(tInputSystem.cTapEvent, listener);
		tGame.Instance.InputSystem.mTapRecognizer.Raise(new Vector2(10, 20));
		// The listener is removed so later raises of the tap event no longer reach this test's
		// lambda.
		tMessenger<TapGestureRecognizer>.fRemoveListener(tInputSystem.cTapEvent, listener);

		Assert.Same(tGame.Instance.InputSystem.mTapRecognizer, heard);
		Assert.Equal(new Vector2(10, 20), heard.Position);
	}

	[Fact]
	public void TheInterfaceGemCountTicksUpToTheNewTotal()
	{
		tGame game = GameBoot.Start(300);
		tInterfaceMenu menu = game.MenuFramework.GetComponentsInChildren<tInterfaceMenu>(true)[0];
		menu.gameObject.SetActive(true);
		EngineLoop.Step(1);
		UILabel label = (UILabel)typeof(tInterfaceMenu).GetField("mGemCount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
		uint gems = game.Player.PlayerState.Inventory.fSTORE_GemCount();

		game.Player.PlayerState.Inventory.fAddItem("gem", 100);
		EngineLoop.Step(15);
		int halfway = int.Parse(label.text);
		// Fifteen frames in, the label shows a value strictly between the old and new totals;
		// thirty frames later it shows the full total.
		Assert.InRange(halfway, (int)gems + 1, (int)gems + 99);
		EngineLoop.Step(30);
		Assert.Equal((gems + 100).ToString(), label.text);
	}
}
