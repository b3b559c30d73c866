// The store, the slot machine and the magic refills, run from tGame's start as a player runs them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StoreTests
{
	static tGame Boot(bool startingGrant = true)
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("store-test").FullName;
		if (startingGrant) new GameObject("InitialPlayerData").AddComponent<tInitialPlayerData>();
		new GameObject("GameData").AddComponent<tGameData>().mFontReference_Key = new List<string>();
		tGame game = new GameObject("Game").AddComponent<tGame>();
		foreach (string name in new[] { "mPurchaseConfirm", "mPurchaseConfirmGems", "mPurchaseCongratsMenu", "mMagicOptionsDialog" })
		{
			FieldInfo field = typeof(tMenuFramework).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
			GameObject view = (GameObject)field.GetValue(game.MenuFramework), popup = new GameObject(name);
			popup.SetActive(false);
			popup.transform.parent = view.transform.parent;
			view.transform.parent = popup.transform;
			view.SetActive(true);
			field.SetValue(game.MenuFramework, popup);
		}
		EngineLoop.Step(150);
		game.fSignIn();
		EngineLoop.Step(2);
		return game;
	}

	static T Shown<T>() where T : Component
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault();
	}

	static List<tStoreOfferButton> Offers()
	{
		return Object.FindObjectsOfType(typeof(tStoreOfferButton)).Cast<tStoreOfferButton>().Where(b => b.Offer != null).ToList();
	}

	static void Buy(string offerId)
	{
		UICamera.Click(Offers().First(b => b.Offer.OfferId == offerId).gameObject);
		Shown<tMiniBoostPurchaseMenu>().SendMessage("fTryPurchase");
		EngineLoop.Step(1);
	}

	[Fact]
	public void GemPurchaseThroughTheStoreConfirmLowersTheGemsGrantsTheItemAndCongratulates()
	{
		tGame game = Boot();
		tInventoryData inventory = game.Player.PlayerState.Inventory;
		game.MenuFramework.ChangePopupMenu(eMenuID.Shop);
		EngineLoop.Step(1);
		Assert.Equal(new[] { "Gem Pile", "Magic Refills", "Spin Tokens", "Infini-Magic", "Double Magic", "Permanent Active PowerUps" }, Offers().Select(b => b.Offer.OfferId));

		Buy("Spin Tokens");
		Assert.Equal(480u, inventory.fSTORE_GemCount());
		Assert.Equal(4u, inventory.fGetItemCount(tInventoryData.cSpinTokenId));
		Assert.NotNull(Shown<tPurchaseCongratsMenu>());
		Assert.Null(Shown<tMiniBoostPurchaseMenu>());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void CashPurchaseGoesToBillingAndComesBackUnpaidWithAnErrorAndNothingGranted()
	{
		tGame game = Boot();
		tInventoryData inventory = game.Player.PlayerState.Inventory;
		game.MenuFramework.ChangePopupMenu(eMenuID.Shop);
		EngineLoop.Step(1);

		Buy("Gem Pile");
		Assert.True(game.MenuFramework.fIsShowingErrorDialog());
		Assert.Equal(500u, inventory.fSTORE_GemCount());
		Assert.Null(Shown<tPurchaseCongratsMenu>());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void TooFewGemsForMagicRefillsOpensTheGemPurchase()
	{
		tGame game = Boot(startingGrant: false);
		tInventoryData inventory = game.Player.PlayerState.Inventory;
		game.MenuFramework.fShowMagicOptionsDialog(game.gameObject, eMiniLivesMode.Map, eMagicOptionsMode.Standard);
		Shown<tMiniLivesPurchaseMenu>().SendMessage("fPurchaseMagic");
		Shown<tMiniBoostPurchaseMenu>().SendMessage("fTryPurchase");
		EngineLoop.Step(1);

		Assert.Equal(eMenuID.Shop, game.MenuFramework.fGetCurrentPopup());
		Assert.Equal(new[] { "Gem Pile" }, Offers().Select(b => b.Offer.OfferId));
		Assert.Equal(0u, inventory.fSTORE_MagicRefillCount());
		Assert.Empty(Debug.Errors);

		Shown<tStorePanel>().SendMessage("fExitShop");
		Assert.Equal(eMenuID.None, game.MenuFramework.fGetCurrentPopup());
	}
}
