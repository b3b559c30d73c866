// The store, the boost menu and its buff, the slot machine and the magic refills, run from tGame's start as a player runs them.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// Every test starts here: a new game, signed in and stepped two frames. The gem assertions
	/// below rely on it holding 500 gems: a refused cash purchase leaves 500 and a 20-gem purchase
	/// leaves 480.
	/// </summary>
	static tGame Boot()
	{
		tGame game = GameBoot.Start(300);
		game.fSignIn();
		EngineLoop.Step(2);
		return game;
	}

	/// <summary>
	/// Returns the first live component of type T, or null when none exists, so a null result is
	/// how the tests check that a menu has closed.
	/// </summary>
	static T Shown<T>() where T : Component
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault();
	}

	/// <summary>
	/// Store buttons with no offer attached are skipped, so the lists the tests compare hold only
	/// real offers, in the order FindObjectsOfType returns them.
	/// </summary>
	static List<tStoreOfferButton> Offers()
	{
		return Object.FindObjectsOfType(typeof(tStoreOfferButton)).Cast<tStoreOfferButton>().Where(b => b.Offer != null).ToList();
	}

	/// <summary>
	/// Clicks the offer's button, then Buy in the confirm menu that opens, then steps one frame so
	/// the purchase settles; First throws if no shown offer has that id.
	/// </summary>
	static void Buy(string offerId)
	{
		UICamera.Click(Offers().First(b => b.Offer.OfferId == offerId).gameObject);
		UICamera.Click(Shown<tMiniBoostPurchaseMenu>().transform.Find("mButtonGO/Buy").gameObject);
		EngineLoop.Step(1);
	}

	[Fact]
	public void GemPurchaseThroughTheStoreConfirmLowersTheGemsGrantsTheItemAndCongratulates()
	{
		tGame game = Boot();
		tInventoryData inventory = game.Player.PlayerState.Inventory;
		UICamera.Click(GameObject.Find("Store"));
		EngineLoop.Step(1);
		Assert.Equal(new[] { "Gem Pile", "Magic Refills", "Spin Tokens", "Infini-Magic", "Double Magic", "Permanent Active PowerUps" }, Offers().Select(b => b.Offer.OfferId));

		Buy("Spin Tokens");
		// 500 gems less the 20 that Spin Tokens costs leaves 480, and the purchase grants 4
		// tokens.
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
		// Opens the shop popup directly through the menu framework instead of clicking the Store
		// button.
		game.MenuFramework.ChangePopupMenu(eMenuID.Shop);
		EngineLoop.Step(1);

		Buy("Gem Pile");
		// The cash offer goes to billing, which comes back unpaid, so an error dialog is shown and
		// the gems stay at the starting 500.
		Assert.True(game.MenuFramework.fIsShowingErrorDialog());
		Assert.Equal(500u, inventory.fSTORE_GemCount());
		Assert.Null(Shown<tPurchaseCongratsMenu>());
		Assert.Empty(Debug.Errors);
	}

	static string GemsAndSpins(tGame game)
	{
		tInventoryData inventory = game.Player.PlayerState.Inventory;
		return "gem " + inventory.fSTORE_GemCount() + ", spin " + inventory.fGetItemCount(tInventoryData.cSpinTokenId);
	}

	// The server stand-in's save, taken in by a hard sync.
	static string ServerGemsAndSpins(tGame game)
	{
		// The go step must come before the finalize step; afterwards the local inventory holds the
		// server's save, so GemsAndSpins reads the server's counts.
		game.GameServer.fHardSyncGo();
		game.GameServer.fFinalizeHardSync();
		return GemsAndSpins(game);
	}

	[Fact]
	public void GemsPickedUpBeforeAGemPurchaseAreStillThereLocallyAndInTheServersSave()
	{
		tGame game = Boot();
		// Two pickups raise 500 to 502, and the 20-gem purchase then leaves 482; the test fails if
		// the purchase writes back a gem count taken before the pickups.
		game.Player.PlayerState.Inventory.fAddOneGem();
		game.Player.PlayerState.Inventory.fAddOneGem();
		UICamera.Click(GameObject.Find("Store"));
		EngineLoop.Step(1);

		Buy("Spin Tokens");
		Assert.Equal("gem 482, spin 4", GemsAndSpins(game));
		Assert.Equal("gem 482, spin 4", ServerGemsAndSpins(game));
	}

	[Fact]
	public void GemPurchaseAfterARefusedCashPurchaseGrantsItsItem()
	{
		tGame game = Boot();
		UICamera.Click(GameObject.Find("Store"));
		EngineLoop.Step(1);
		// This refused cash purchase comes first, so the gem purchase after it must still
		// complete, giving 480 gems and 4 tokens both locally and on the server.
		Buy("Gem Pile");

		Buy("Spin Tokens");
		Assert.Equal("gem 480, spin 4", GemsAndSpins(game));
		Assert.Equal("gem 480, spin 4", ServerGemsAndSpins(game));
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void MagicRefillsBoughtAtTheMapsRefillIconAreGrantedAndTooFewGemsForMoreOpensTheGemPurchase()
	{
		tGame game = Boot();
		tInventoryData inventory = game.Player.PlayerState.Inventory;
		// Spending one refill leaves 4, which leaves room to buy one; without input enabled the
		// map's Refill button would not respond.
		inventory.fConsumeItem(tInventoryData.cMagicRefillId);
		game.MenuFramework.fSetInterfaceEnabled(true);
		UICamera.Click(GameObject.Find("Refill"));
		UICamera.Click(Shown<tMiniLivesPurchaseMenu>().transform.Find("Buy").gameObject);
		UICamera.Click(Shown<tMiniBoostPurchaseMenu>().transform.Find("mButtonGO/Buy").gameObject);
		EngineLoop.Step(1);
		// The refill costs 30 gems, so 500 becomes 470 and the refills are back at 5.
		Assert.Equal(470u, inventory.fSTORE_GemCount());
		Assert.Equal(5u, inventory.fSTORE_MagicRefillCount());
		// Closing the congratulations menu also closes the lives purchase menu behind it.
		UICamera.Click(Shown<tPurchaseCongratsMenu>().transform.Find("Close").gameObject);
		Assert.Null(Shown<tMiniLivesPurchaseMenu>());
		Assert.Empty(Debug.Errors);

		// With every gem spent the refill can't be paid for, so the same clicks lead to the Shop
		// popup, which offers only Gem Pile.
		inventory.fConsumeAllItems(tInventoryData.cGemId, string.Empty);
		UICamera.Click(GameObject.Find("Refill"));
		UICamera.Click(Shown<tMiniLivesPurchaseMenu>().transform.Find("Buy").gameObject);
		UICamera.Click(Shown<tMiniBoostPurchaseMenu>().transform.Find("mButtonGO/Buy").gameObject);
		EngineLoop.Step(1);

		Assert.Equal(eMenuID.Shop, game.MenuFramework.fGetCurrentPopup());
		Assert.Equal(new[] { "Gem Pile" }, Offers().Select(b => b.Offer.OfferId));
		Assert.Empty(Debug.Errors);

		UICamera.Click(Shown<tStorePanel>().transform.Find("Close").gameObject);
		Assert.Equal(eMenuID.None, game.MenuFramework.fGetCurrentPopup());
	}

	[Fact]
	public void SpentMagicRefillComesBackWhenItsTimerRunsOut()
	{
		tGame game = Boot();
		tInventoryData inventory = game.Player.PlayerState.Inventory;
		// One frame after the refill is spent, its timer counts down from about 1800 seconds.
		inventory.fConsumeItem(tInventoryData.cMagicRefillId);
		EngineLoop.Step(1);
		Assert.Equal(4u, inventory.fSTORE_MagicRefillCount());
		Assert.InRange(inventory.fSTORE_SecondsRemainingUntilMagicRefill(), 1790, 1800);

		// Setting the server's refill timer to the current time makes it due, so one frame later
		// the count is back to 5 and the remaining time reads -1.
		game.GameServer.PlayerData.fSetInventoryTimer(tInventoryData.cMagicRefillId, System.DateTime.UtcNow.Ticks);
		EngineLoop.Step(1);
		Assert.Equal(5u, inventory.fSTORE_MagicRefillCount());
		Assert.Equal(-1, inventory.fSTORE_SecondsRemainingUntilMagicRefill());
	}

	[Fact]
	public void SlotMachinePullSpendsOneOfTheSpinTokensForARewardFromTheRewardTable()
	{
		tGame game = Boot();
		tInventoryData inventory = game.Player.PlayerState.Inventory;
		UICamera.Click(GameObject.Find("Store"));
		EngineLoop.Step(1);
		Buy("Spin Tokens");
		UICamera.Click(Shown<tPurchaseCongratsMenu>().transform.Find("Close").gameObject);
		UICamera.Click(Shown<tStorePanel>().transform.Find("Close").gameObject);
		// The snapshot of the server's counts is taken here, after the token purchase and the
		// spent refill, so only the pull's own changes show up in the diff.
		inventory.fConsumeItem(tInventoryData.cMagicRefillId);
		Dictionary<string, int> before = game.GameServer.PlayerData.fInventoryItems().ToDictionary(item => item.Key, item => item.Value.count);
		game.MenuFramework.fSetInterfaceEnabled(true);
		UICamera.Click(GameObject.Find("Spin"));
		// Steps at most 100 frames, waiting for the SlotMachine level to become the loaded level.
		for (int i = 0; i < 100 && Application.loadedLevelName != "SlotMachine"; i++) EngineLoop.Step(1);

		// Each private instance field declared on tSlotMachine gets its own object carrying
		// Animation and AudioSource. A GameObject field receives that object; any other field
		// receives a ParticleSystem added to it, so SetValue succeeds only if those fields accept
		// a ParticleSystem.
		tSlotMachine machine = new GameObject("SlotMachine").AddComponent<tSlotMachine>();
		foreach (FieldInfo field in typeof(tSlotMachine).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			GameObject part = new GameObject(field.Name, typeof(Animation), typeof(AudioSource));
			field.SetValue(machine, field.FieldType == typeof(GameObject) ? part : part.AddComponent<ParticleSystem>());
		}
		EngineLoop.Step(1);
		Assert.Equal(eMenuID.SlotMachine, game.MenuFramework.fGetCurrentMenu());
		// The lever is the first UISlider under the controller, inactive ones included.
		UISlider lever = game.MenuFramework.GetComponentInChildren<tSlotMachineController>().GetComponentsInChildren<UISlider>(true)[0];
		Assert.Equal(4, before["spin"]);
		Assert.Equal(before["spin"], (int)inventory.fGetItemCount("spin"));
		// Pressing the lever and dragging it 200 pixels sideways pulls it; the 600 frames that
		// follow give the spin and its reward time to finish.
		UICamera.Press(lever.gameObject, true, Vector2.zero);
		UICamera.Drag(lever.gameObject, new Vector2(200, 0));
		EngineLoop.Step(600);

		Dictionary<string, int> after = game.GameServer.PlayerData.fInventoryItems().ToDictionary(item => item.Key, item => item.Value.count);
		// Lists every key that is new or whose count changed, as the key and its change, for
		// example "spin -1" when 4 tokens become 3.
		List<string> changed = after.Where(item => !before.ContainsKey(item.Key) || before[item.Key] != item.Value)
			.Select(item => item.Key + " " + (item.Value - (before.ContainsKey(item.Key) ? before[item.Key] : 0))).ToList();
		Assert.Equal(2, changed.Count);
		Assert.Contains("spin -1", changed);
		// The second change must be one of the rewards listed here.
		Assert.Contains(changed.First(c => c != "spin -1"), new[] { "gem 10", "refillMagicFull 1", "gemMagnet 1", "starFinder 1", "swiftGuide 1", "ezTime 1", "fireShield 1" });
		Assert.NotNull(Shown<tPurchaseCongratsMenu>());
	}

	[Fact]
	public void BoostBoughtInTheBoostMenuRaisesThePrincesMagnetPullForItsTime()
	{
		// These messengers keep their handlers in static tables that outlive a test, so both
		// tables are cleared before boot to keep handlers from earlier tests from receiving this
		// test's events.
		foreach (System.Type messenger in new[] { typeof(nMessenger.tMessenger<tBuffController.tBuffTargetEvent>), typeof(nMessenger.tMessenger<tInventoryItemDef, GameObject>) })
			((System.Collections.IDictionary)messenger.GetField("mEventTable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		tGame game = Boot();
		EngineLoop.Step(120);
		// Writes a bronze score into the server's level progress; fLoad then reads it back into
		// the player, and the flag unlocks only Gem Magnet.
		game.GameServer.fLevelProgressScoreModify(2, 1000, (int)tLevelStats.tMedal.cBronze);
		game.Player.fLoad();
		game.Player.fSetFlag("BoostUnlock_GemMagnet", true);
		LevelScene.Load<tScene1_6>("1_6");
		tBoostMenuController menu = Shown<tBoostMenuController>();
		List<tBoostMenuOfferButton> offered = menu.GetComponentsInChildren<tBoostMenuOfferButton>().Where(b => b.Offer != null).ToList();
		Assert.Equal(new[] { "Gem Magnet", "Star Finder", "Swift Guide", "EZ Time", "Fire Shield" }, offered.Select(b => b.Offer.OfferId));
		Assert.Equal(new[] { "Gem Magnet" }, offered.Where(b => !b.IsLocked).Select(b => b.Offer.OfferId));

		UICamera.Click(offered[0].gameObject);
		// Taking the boost costs 10 gems, 500 to 490, and highlights its button.
		Assert.Equal(490u, game.Player.PlayerState.Inventory.fSTORE_GemCount());
		Assert.True(offered[0].IsHighlighted);
		EngineLoop.Step(60);
		UICamera.Click(menu.transform.Find("mCloseButton/Close").gameObject);
		EngineLoop.Step(60);
		tStatsInstance prince = game.Prince.GetComponent<tStatsInstance>();
		// Once the menu closes, the boost item is used up as a buff: magnetic pull reads 5 and the
		// time scale is back at 1.
		Assert.Equal(0u, game.Player.PlayerState.Inventory.fGetItemCount(tInventoryData.cBoostGemMagnetId));
		Assert.Equal(5f, prince.fGetStatValue(tScalingStat.tStatType.cStat_MagneticPull));
		Assert.Equal(1f, Time.timeScale);

		// With one-second frames, 600 steps cover 600 seconds, long enough for the buff to run
		// out; the 1/60 frame time is then restored for later tests.
		EngineLoop.FrameTime = 1f;
		EngineLoop.Step(600);
		EngineLoop.FrameTime = 1f / 60f;
		Assert.Equal(1f, prince.fGetStatValue(tScalingStat.tStatType.cStat_MagneticPull));
	}

	[Fact]
	public void FireShieldTakenFromTheBoostMenuCirclesItsFireballsAroundThePrince()
	{
		tGame game = Boot();
		EngineLoop.Step(120);
		game.Player.PlayerState.LevelProgress.fModifyScore(tLevelStats.tActId.Act2, tLevelStats.tLevelId.Level_1, 1000, tLevelStats.tMedal.cBronze);
		game.Player.fSetFlag("BoostUnlock_FireShield", true);
		LevelScene.Load<tScene1_6>("1_6");
		tBoostMenuController menu = Shown<tBoostMenuController>();
		UICamera.Click(menu.GetComponentsInChildren<tBoostMenuOfferButton>().First(b => b.Offer != null && b.Offer.InventoryItemId == tInventoryData.cBoostFireShieldId).gameObject);
		EngineLoop.Step(60);
		UICamera.Click(menu.transform.Find("mCloseButton/Close").gameObject);
		EngineLoop.Step(60);
		// Five fireballs under the root, with still exactly one player controller, show the shield
		// was set up on the prince alone.
		Assert.Equal(5, GameObject.Find("_fireballRoot").transform.childCount);
		Assert.Single(Object.FindObjectsOfType(typeof(tPlayerController)));
		// The message lists the logged errors if any exist.
		Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
	}

	[Fact]
	public void BoostUnlockedBeforeALevelIsGiftedAndTheLevelPlaysOnOnceTheBoostMenuCloses()
	{
		tGame game = Boot();
		EngineLoop.Step(120);
		game.GameServer.fLevelProgressScoreModify(2, 1000, (int)tLevelStats.tMedal.cBronze);
		game.Player.fLoad();
		LevelScene.Load<tScene1_6>("1_6");
		EngineLoop.Step(60);
		// The scene stays paused while the unlock menu is shown; closing that menu gifts one Gem
		// Magnet.
		Assert.True(game.fGetScenePaused());
		UICamera.Click(Shown<tBoostUnlockMenu>().transform.Find("Close").gameObject);
		Assert.Equal(1u, game.Player.PlayerState.Inventory.fGetItemCount(tInventoryData.cBoostGemMagnetId));

		tBoostMenuController menu = Shown<tBoostMenuController>();
		// Info opens the locked-boost menu, and closing it leaves no menu current, while the boost
		// menu itself is still open until its own Close is clicked.
		UICamera.Click(menu.transform.Find("Info").gameObject);
		UICamera.Click(Shown<tBoostLockedMenu>().transform.Find("Close").gameObject);
		Assert.Equal(eMenuID.None, game.MenuFramework.fGetCurrentMenu());
		UICamera.Click(menu.transform.Find("mCloseButton/Close").gameObject);
		EngineLoop.Step(120);
		Assert.False(game.fGetScenePaused());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void PowerUpBoughtAtItsSpawnerInALevelSpawnsThereAndArmsThePrinceWhoTouchesIt()
	{
		tGame game = Boot();
		EngineLoop.Step(120);
		tScene1_9 scene = LevelScene.Load<tScene1_9>("1_9");
		// A collider is added so the click on the spawner can register.
		scene.StarterKing.gameObject.AddComponent<BoxCollider>();
		EngineLoop.Step(60);
		UICamera.Click(scene.StarterKing.gameObject);
		EngineLoop.Step(1);
		// Buying at the spawner costs 10 gems; the spawner's collider is then off, so it can't be
		// clicked a second time.
		Assert.Equal(490u, game.Player.PlayerState.Inventory.fSTORE_GemCount());
		tPowerUp powerUp = scene.StarterKing.GetComponentInChildren<tPowerUp>();
		Assert.False(scene.StarterKing.collider.enabled);

		// Touching the spawned power-up equips the prince's sword.
		LevelScene.Touch(powerUp);
		EngineLoop.Step(1);
		Assert.True(game.Prince.fSwordEquipped());
		Assert.Empty(Debug.Errors);
	}
}
