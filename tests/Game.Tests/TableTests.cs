// Every table loads through the game's start and answers the lookups the game makes of it.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TableTests
{
	[Fact]
	public void BootLoadsEveryTableAndEachAnswersALookupTheGameMakes()
	{
		// Start(1) loads every table; no error may be logged while they load.
		tGame game = GameBoot.Start(1);
		Assert.Empty(Debug.Errors);

		tLevelStats level = game.LevelTable.fGetLevelStatsByLoadName("1_1");
		Assert.Equal(tLevelStats.tGroupId.Group_1, level.GroupId);
		Assert.Equal(100, level.GoalGems);
		Assert.Equal(120, level.fGetGoalTime());
		Assert.Equal(1000, level.fGetBronzeThreshold());
		// The next act and level ids of 1_1 resolve back through the level table to load name 1_2.
		Assert.Equal("1_2", game.LevelTable.fGetLevelStats(level.NextLevelActId, level.NextLevelId).fGetLoadName());

		iOffer refills = game.OfferTable.fFindOffer("Magic Refills");
		Assert.Equal(30, refills.GemCost);
		Assert.Equal(3u, refills.Count);
		Assert.Equal("refillMagicFull", refills.InventoryItemId);

		Assert.Equal(7, game.InventoryItemTable.fGetInventoryItem("spin").ServerId);
		Assert.Equal(tBuff.tBuffType.GemMagnet, game.InventoryItemTable.fGetInventoryItem("gemMagnet").BuffType);
		// Looks up the refill's buff type through the offer's item id, tying the offer table to
		// the item table. The buff is applied below.
		tBuff.tBuffType refill = game.InventoryItemTable.fGetInventoryItem(refills.InventoryItemId).BuffType;

		List<string> allButGems = new List<string> { "refillMagicFull", "gemMagnet", "starFinder", "swiftGuide", "ezTime", "fireShield" };
		// With every item but gems excluded, the reward table can only return gems: ten of them.
		tReward reward = game.RewardTable.fGetSlotMachineReward(allButGems);
		Assert.Equal("gem", reward.InventoryItemId);
		Assert.Equal(10u, reward.Count);

		GameObject prince = new GameObject("Prince");
		tStatsInstance stats = prince.AddComponent<tStatsInstance>();
		// One frame is stepped before the new stats instance's magic meter maximum is read.
		EngineLoop.Step(1);
		Assert.Equal(100f, stats.fGetStatMax(tScalingStat.tStatType.cStat_MagicMeter));
		stats.fSetStatValue(tScalingStat.tStatType.cStat_MagicMeter, 0f);
		// Starting from an empty meter, the refill buff fills it to its maximum of 100.
		game.BuffController.fApplyBuff(refill, prince, prince);
		Assert.Equal(100f, stats.fGetStatValue(tScalingStat.tStatType.cStat_MagicMeter));

		tGateDef gate = game.GateManager.fGateDefTryGet(tLevelStats.tActId.Act1, tLevelStats.tGroupId.Group_1);
		Assert.Equal(tLevelStats.tMedal.cSilver, gate.MedalType);
		Assert.Equal(3, gate.MedalCount);
		Assert.Equal(3, gate.KeyCount);
		// The gate's key purchase offer id resolves in the offer table to a cost of 50 gems.
		Assert.Equal(50, game.OfferTable.fFindOffer(gate.OfferKeyPurchase).GemCost);

		Assert.Equal("gemMagnet", game.MiscTable.fGetBoostUnlockedAt(tLevelStats.tActId.Act1, tLevelStats.tLevelId.Level_3));
		// A fresh boot has not yet unlocked the boost that Act 1, Level 3 grants.
		Assert.False(game.MiscTable.fBoostUnlocked("gemMagnet"));

		Assert.Empty(Debug.Errors);
	}
}
