/// <summary>
/// Turns a level's collected counts and finish time into a medal and a score. Four goals are
/// checked: all gems, all stars, a time at or under the goal, and all zCoins. The medal depends
/// only on how many goals are met, from 0 for none up to 4 for platinum. The score adds a
/// completion award, per-item points and a bonus for each goal met.
/// </summary>
public class tScoreCalculator
{
	public const int cBonusGemsAll = 500;
	public const int cBonusStarsAll = 400;
	public const int cBonusTimeBeatGoal = 500;
	public const int cBonusZCoinsAll = 1000;
	public const int cPointGem = 10;
	public const int cPointStar = 200;
	public const int cPointLevelComplete = 1000;
	public const int cPointZCoin = 500;
	public const int cPointTime = 13;	// per second
	public const int cStandardNumberOfStars = 3;
	public const int cStandardNumberOfZCoins = 5;

	/*
	 * Medal resolution has no dependency on the score calculation.
	 */ 
	public static void fCalculateMedal
	(
	     int gems
		,int gemsTotal
		,int stars
		,int starsTotal
		,int timeSeconds
		,int timeGoalSeconds
		,int zCoins
		,int zCoinsTotal
		,out tLevelStats.tMedal outMedal
		,out eScoreGoals outGoalsCompleted
	)
	{
		outMedal = tLevelStats.tMedal.cNone;
		outGoalsCompleted = eScoreGoals.None;
		int bonuses = 0;
		
		// Determine many goals completed.
		if(gems >= gemsTotal)
		{
			outGoalsCompleted |= eScoreGoals.Gems;
			bonuses++;
		}
		if(stars >= starsTotal)
		{
			outGoalsCompleted |= eScoreGoals.Stars;
			bonuses++;
		}
		if(timeSeconds <= timeGoalSeconds)
		{
			outGoalsCompleted |= eScoreGoals.Time;
			bonuses++;
		}
		if(zCoins >= zCoinsTotal)
		{
			outGoalsCompleted |= eScoreGoals.ZCoins;
			bonuses++;
		}
		
		// The four independent checks keep this count between 0 and 4. For example, all gems and
		// all stars, but over time and one zCoin short, gives 2 goals and so silver.
		switch(bonuses)
		{
		case 0:
			outMedal = tLevelStats.tMedal.cNone;
			break;
		case 1:
			outMedal = tLevelStats.tMedal.cBronze;
			break;
		case 2:
			outMedal = tLevelStats.tMedal.cSilver;
			break;
		case 3:
			outMedal = tLevelStats.tMedal.cGold;
			break;
		case 4:
			outMedal = tLevelStats.tMedal.cPlatinum;
			break;
		default:
			outMedal = tLevelStats.tMedal.cNone;
			break;
		}
	}

	/// <summary>
	/// For example, 40 of 40 gems, 2 of 3 stars, 50 s against a 60 s goal and 5 of 5 zCoins gives
	/// 1000 + 900 + 400 + 630 + 3500 = 6430.
	/// </summary>
	public static int fCalculateScore
	(
	     int gems
		,int gemsTotal
		,int stars
		,int starsTotal
		,int timeSeconds
		,int timeGoalSeconds
		,int zCoins
		,int zCoinsTotal
	)
	{
		int score = 0;
		
		score += cPointLevelComplete;
		
		score += fScoreGems(gems, gemsTotal);
		
		score += fScoreStars(stars, starsTotal);
		
		score += fScoreTime(timeSeconds, timeGoalSeconds);
		
		score += fScoreZCoins(zCoins, zCoinsTotal);
		
		return score;
	}
	
	/// <summary>
	/// Models a perfect run: every gem and star at zero seconds. With 0 zCoins collected against a
	/// total of 1, the zCoin term adds nothing.
	/// </summary>
	public static int fCalculateTotalPossibleScore(int gemsTotal, int starsTotal, int timeGoalSeconds)
	{
		return fCalculateScore
		(
			gemsTotal
			,gemsTotal
			,starsTotal
			,starsTotal
			,0
			,timeGoalSeconds
			,0
			,1
		);
	}
	
	private static int fScoreGems(int gems, int gemsTotal)
	{
		int bonus = (gems >= gemsTotal) ? cBonusGemsAll : 0;
		return bonus + gems * cPointGem;
	}
	
	private static int fScoreStars(int stars, int starsTotal)
	{
		int bonus = (stars >= starsTotal) ? cBonusStarsAll : 0;
		return bonus + stars * cPointStar;
	}
	
	private static int fScoreTime(int timeSeconds, int timeGoalSeconds)
	{
		// A time over the goal earns nothing; at or under the goal it earns the bonus plus 13 per
		// second to spare.
		if (timeSeconds > timeGoalSeconds)
			return 0;
		
		return 
		(
			cBonusTimeBeatGoal
			+ ((timeGoalSeconds - timeSeconds) * cPointTime)
		);
	}
	
	private static int fScoreZCoins(int zCoins, int zCoinsTotal)
	{
		int bonus = (zCoins >= zCoinsTotal) ? cBonusZCoinsAll : 0;
		return bonus + zCoins * cPointZCoin;
	}
}
