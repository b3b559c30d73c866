using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StoreExplore
{
	static void Set(object o, string f, object v) { o.GetType().GetField(f, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, v); }

	[Fact]
	public void ExploreSlot()
	{
		tGame game = StoreTests.Boot();
		tInventoryData inv = game.Player.PlayerState.Inventory;
		game.fLoadScene("SlotMachine");
		for (int i = 0; i < 200 && Application.loadedLevelName != "SlotMachine"; i++) EngineLoop.Step(1);
		var sm = new GameObject("SlotMachine").AddComponent<tSlotMachine>();
		foreach (var f in new[] { "mPlushkinSlotMachine", "mPlushkinSlotToken", "mLeverObject", "mGaugeNeedle" }) Set(sm, f, new GameObject(f));
		foreach (var f in new[] { "mCoinSlotFX", "mVentFX", "mLeverFX", "mRandomizerFX", "mWinFX" }) Set(sm, f, new GameObject(f).AddComponent<ParticleSystem>());
		sm.fGetSlotMachineObject().AddComponent<Animation>(); sm.fGetSlotTokenObject().AddComponent<Animation>(); sm.fGetLeverObject().AddComponent<AudioSource>();
		EngineLoop.Step(2);
		System.Console.WriteLine("MENU " + game.MenuFramework.fGetCurrentMenu() + " SPIN=" + inv.fGetItemCount("spin") + " GEMS=" + inv.fSTORE_GemCount());
		var ctl = Object.FindObjectOfType(typeof(tSlotMachineController)) as tSlotMachineController;
		EngineLoop.Step(400);
		System.Console.WriteLine("SPIN=" + inv.fGetItemCount("spin") + " GEMS=" + inv.fSTORE_GemCount() + " refill=" + inv.fSTORE_MagicRefillCount());
		foreach (string e in Debug.Errors) System.Console.WriteLine("ERR: " + e.Split('\n').Take(3).Aggregate((a,b)=>a+"|"+b));
	}
}
