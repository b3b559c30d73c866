/*
 * Keeps running totals of level scores and medal counts across a set of levels. The constructor
 * sums the given scores and tallies the medals, and fLevelScoreChanged then applies per-level
 * improvements. Medal counts are cumulative: a medal adds to its own tier and to every lower one,
 * so the gold count means levels with gold or better.
 */
using System;
public class tScoreTracker
{
	public Int32 TotalScore{get{return mTotalScore;}}
	public Int32 MedalsBronze{get{return mMedalsBronze;}}
	public Int32 MedalsSilver{get{return mMedalsSilver;}}
	public Int32 MedalsGold{get{return mMedalsGold;}}
	public Int32 MedalsPlatinum{get{return mMedalsPlatinum;}}

	private Int32 mTotalScore;
	private Int32 mMedalsBronze;
	private Int32 mMedalsSilver;
	private Int32 mMedalsGold;
	private Int32 mMedalsPlatinum;
	
	public tScoreTracker(Int32[] levelScores, tLevelStats.tMedal[] levelMedals)
	{
		foreach(Int32 score in levelScores)
		{
			mTotalScore += score;
		}
		foreach(tLevelStats.tMedal medal in levelMedals)
		{
			fMedalsModify(medal, +1);
		}
	}
	
	public void fCheatMedals()
	{
		mMedalsBronze = 99;
		mMedalsSilver = 99;
		mMedalsGold = 99;
		mMedalsPlatinum = 99;
	}
	
	public Int32 fMedalCount(tLevelStats.tMedal medalType)
	{
		switch (medalType)
		{
		// cNone has no counter of its own, so it always reports 0.
		case tLevelStats.tMedal.cNone: return 0;
		case tLevelStats.tMedal.cBronze: return mMedalsBronze;
		case tLevelStats.tMedal.cSilver: return mMedalsSilver;
		case tLevelStats.tMedal.cGold: return mMedalsGold;
		case tLevelStats.tMedal.cPlatinum: return mMedalsPlatinum;
		default: return 0;
		}
	}
	
	public void fReset()
	{
		mTotalScore = 0;
		mMedalsBronze = 0;
		mMedalsSilver = 0;
		mMedalsGold = 0;
		mMedalsPlatinum = 0;
	}
	
	public bool fLevelScoreChanged
	(
		tLevelStats.tActId actId,
		tLevelStats.tLevelId levelId,
		Int32 prevLevelScore,
		Int32 currLevelScore,
		tLevelStats.tMedal prevMedal,
		tLevelStats.tMedal currMedal
	)
	{
		if (tMedalEx.fIsBetter(currMedal, prevMedal))
		{
			// Moves the level from its old tier to the new one. Because counts are cumulative,
			// going from bronze to gold adds one to silver and gold and leaves bronze unchanged.
			fMedalsModify(prevMedal, -1);
			fMedalsModify(currMedal, +1);
		}
		
		// Only a higher score changes the total, and the return value reports just that, whatever
		// happened to the medals.
		if (currLevelScore > prevLevelScore)
		{
			// Adjust the total score
			mTotalScore += (currLevelScore - prevLevelScore);
			return true;
		}
		
		return false;
	}
	
	private void fMedalsModify(tLevelStats.tMedal medalType, int count)
	{
		if (medalType.fIsEqualOrBetter(tLevelStats.tMedal.cPlatinum))
		{
			mMedalsPlatinum += count;
			mMedalsGold += count;
			mMedalsSilver += count;
			mMedalsBronze += count;
		}
		else if (medalType.fIsEqualOrBetter(tLevelStats.tMedal.cGold))
		{
			mMedalsGold += count;
			mMedalsSilver += count;
			mMedalsBronze += count;
		}
		else if (medalType.fIsEqualOrBetter(tLevelStats.tMedal.cSilver))
		{
			mMedalsSilver += count;
			mMedalsBronze += count;
		}
		else if (medalType.fIsEqualOrBetter(tLevelStats.tMedal.cBronze))
		{
			mMedalsBronze += count;
		}
	}
}
