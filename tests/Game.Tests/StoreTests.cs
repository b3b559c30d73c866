using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
	internal static tGame Boot()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("store-test").FullName;
		new GameObject("InitialPlayerData").AddComponent<tInitialPlayerData>();
		new GameObject("GameData").AddComponent<tGameData>().mFontReference_Key = new System.Collections.Generic.List<string>();
		tGame game = new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(1);
		return game;
	}

	[Fact]
	public void Explore()
	{
		tGame game = Boot();
		tInventoryData inv = game.Player.PlayerState.Inventory;
		System.Console.WriteLine("GEMS=" + inv.fSTORE_GemCount());
		game.MenuFramework.ChangePopupMenu(eMenuID.Shop);
		EngineLoop.Step(2);
		var buttons = Object.FindObjectsOfType(typeof(tStoreOfferButton)).Cast<tStoreOfferButton>().ToList();
		foreach (var b in buttons) System.Console.WriteLine("BTN " + b.Offer?.OfferId + " " + b.gameObject.activeInHierarchy);
		var spin = buttons.First(b => b.Offer != null && b.Offer.OfferId == "Spin Tokens");
		UICamera.Click(spin.gameObject);
		EngineLoop.Step(1);
		foreach (var m in Object.FindObjectsOfType(typeof(tMiniBoostPurchaseMenu)).Cast<tMiniBoostPurchaseMenu>()) System.Console.WriteLine("CONFIRM " + m.gameObject.name + " " + m.gameObject.activeInHierarchy);
		var confirm = Object.FindObjectsOfType(typeof(tMiniBoostPurchaseMenu)).Cast<tMiniBoostPurchaseMenu>().First(m => m.gameObject.activeInHierarchy);
		confirm.SendMessage("fTryPurchase");
		EngineLoop.Step(2);
		System.Console.WriteLine("GEMS=" + inv.fSTORE_GemCount() + " SPIN=" + inv.fGetItemCount("spin"));
		var congrats = Object.FindObjectsOfType(typeof(tPurchaseCongratsMenu)).Cast<tPurchaseCongratsMenu>().First();
		System.Console.WriteLine("CONGRATS " + congrats.gameObject.activeSelf + " " + congrats.gameObject.activeInHierarchy);
		foreach (string e in Debug.Errors) System.Console.WriteLine("ERR: " + e.Split('\n').Take(3).Aggregate((a,b)=>a+"|"+b));
	}
}
