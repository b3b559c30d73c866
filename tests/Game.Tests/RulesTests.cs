/*
 * Plain unit tests with no engine stepping: prefix-tree lookup, level score and the medal earned
 * from goals met.
 */
using System.Collections.Generic;
using Services;
using Xunit;

public class RulesTests
{
	[Fact]
	public void PrefixTreeFindsNamesByPrefixIgnoringCase()
	{
		var tree = new tPrefixTree<string>();
		foreach (var name in new[] { "Alice", "Alan", "Bob", "al" })
			tree.fAdd(name, name);

		var found = new List<string>();
		// The search ignores case. Results list "al" before the longer names, and "Alan" before
		// "Alice". An empty prefix matches all four entries.
		tree.fFind("AL", found);
		Assert.Equal(new[] { "al", "Alan", "Alice" }, found);

		found.Clear();
		tree.fFind("Alx", found);
		Assert.Empty(found);

		found.Clear();
		tree.fFind("", found);
		Assert.Equal(4, found.Count);
	}

	[Fact]
	public void ScoreAddsPointsAndBonusesForEachGoalMet()
	{
		// 1000 complete + gems 100+500 + stars 600+400 + time 500+10*13 + z-coins 2500+1000
		Assert.Equal(6730, tScoreCalculator.fCalculateScore(10, 10, 3, 3, 50, 60, 5, 5));
		// nothing met, too slow: only the completion and the points picked up
		Assert.Equal(1000 + 90 + 400 + 0 + 500, tScoreCalculator.fCalculateScore(9, 10, 2, 3, 61, 60, 1, 5));
	}

	/// <summary>
	/// Each row is gems, stars, seconds and z-coins against targets of 10, 3, 60 and 5. The medal
	/// follows the number of goals met, from four (platinum) down to none, and 61 seconds misses
	/// the 60-second time goal.
	/// </summary>
	[Theory]
	[InlineData(10, 3, 60, 5, tLevelStats.tMedal.cPlatinum, eScoreGoals.Gems | eScoreGoals.Stars | eScoreGoals.Time | eScoreGoals.ZCoins)]
	[InlineData(10, 3, 60, 0, tLevelStats.tMedal.cGold, eScoreGoals.Gems | eScoreGoals.Stars | eScoreGoals.Time)]
	[InlineData(10, 0, 61, 5, tLevelStats.tMedal.cSilver, eScoreGoals.Gems | eScoreGoals.ZCoins)]
	[InlineData(0, 0, 30, 0, tLevelStats.tMedal.cBronze, eScoreGoals.Time)]
	[InlineData(0, 0, 61, 0, tLevelStats.tMedal.cNone, eScoreGoals.None)]
	public void MedalCountsTheGoalsMet(int gems, int stars, int seconds, int zCoins, tLevelStats.tMedal medal, eScoreGoals goals)
	{
		tLevelStats.tMedal outMedal;
		eScoreGoals outGoals;
		tScoreCalculator.fCalculateMedal(gems, 10, stars, 3, seconds, 60, zCoins, 5, out outMedal, out outGoals);
		Assert.Equal(medal, outMedal);
		Assert.Equal(goals, outGoals);
	}
}
