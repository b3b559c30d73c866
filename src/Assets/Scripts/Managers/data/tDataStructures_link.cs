using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents the progress that a player has made to individually selected levels.
/// </summary>
public class tLevelProgressData
{
    private tLevelStats.tActId mUnlockedActId;
    private tLevelStats.tGroupId mUnlockedGroupId;
    private tLevelStats.tLevelId mUnlockedLevelId;

    private List<int> mLevelScores;

    /// <summary>
    /// List of medals for each level.
    /// Each element ideally should correspond to each element in mLevelScores within the same index.
    /// </summary>
    private List<tLevelStats.tMedal> mLevelMedals;

    /// <summary>
    /// Records the medal data when player start playing.
    /// </summary>
    private List<tLevelStats.tMedal> mPrevLevelMedals;

    /// <summary>
    /// Consructs a tLevelProgressData from the levels it has unlocked and the player's scores for each level.
    /// Expand levelMedals with none if it's shorter.
    /// </summary>
    public tLevelProgressData(int unlockedActId, int unlockedGroupId, int unlockedLevelId, int[] levelScores, int[] levelMedals)
    {
        mUnlockedActId = (tLevelStats.tActId)unlockedActId;
        mUnlockedGroupId = (tLevelStats.tGroupId)unlockedGroupId;
        mUnlockedLevelId = (tLevelStats.tLevelId)unlockedLevelId;

        mLevelScores =
            (levelScores != null)
            ? new List<int>(levelScores)
            : new List<int>();

        mLevelMedals =
            (levelMedals != null)
          ? new List<tLevelStats.tMedal>(from medal in levelMedals select (tLevelStats.tMedal)medal)
          : new List<tLevelStats.tMedal>();

        mPrevLevelMedals = new List<tLevelStats.tMedal>(mLevelMedals);

        for (int i = mLevelScores.Count - mLevelMedals.Count; i > 0; i--)
        {
            mLevelMedals.Add(tLevelStats.tMedal.cNone);
            mPrevLevelMedals.Add(tLevelStats.tMedal.cNone);
        }
    }

    /// <summary>
    /// Gets actId that represents the highest act the player has unlocked.
    /// </summary>
    public tLevelStats.tActId UnlockedActId
    {
        get { return mUnlockedActId; }
    }

    /// <summary>
    /// Gets groupId that represents the highest group the player has unlocked.
    /// </summary>
    public tLevelStats.tGroupId UnlockedGroupId
    {
        get { return mUnlockedGroupId; }
    }

    /// <summary>
    /// Gets levelId that represents the highest level the player has unlocked.
    /// </summary>
    public tLevelStats.tLevelId UnlockedLevelId
    {
        get { return mUnlockedLevelId; }
    }

    /// <summary>
    /// Gets the score that each of the consequent levels achieved.
    /// </summary>
    public IEnumerable<int> LevelScores
    {
        get { return mLevelScores; }
    }

    /// <summary>
    /// Gets the medal that each of the consequent levels achieved.
    /// </summary>
    public IEnumerable<tLevelStats.tMedal> LevelMedals
    {
        get { return mLevelMedals; }
    }

    public IEnumerable<tLevelStats.tMedal> PrevLevelMedals
    {
        get { return mPrevLevelMedals; }
    }

    public static tLevelProgressData fEmpty()
    {
        return new tLevelProgressData(0, 0, 0, null, null);
    }

    public tLevelStats.tMedal fPrevLevelMedal(int levelIndex)
    {
        if (levelIndex >= mLevelMedals.Count)
        {
            return tLevelStats.tMedal.cNone;
        }

        return mPrevLevelMedals[levelIndex];
    }

    public tLevelStats.tMedal fPrevLevelMedal(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        int levelIndex = tLevelStatsExtension.fGetLevelIndex(actId, levelId);
        return fPrevLevelMedal(levelIndex);
    }

    public void fUpdatePrevLevelMedal(int levelIndex)
    {
        if (levelIndex >= mLevelMedals.Count)
        {
            return;
        }

        mPrevLevelMedals[levelIndex] = mLevelMedals[levelIndex];
    }

    public tLevelStats.tMedal fLevelMedal(int levelIndex)
    {
        if (levelIndex >= mLevelMedals.Count)
        {
            return tLevelStats.tMedal.cNone;
        }

        return mLevelMedals[levelIndex];
    }

    public tLevelStats.tMedal fLevelMedal(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        int levelIndex = tLevelStatsExtension.fGetLevelIndex(actId, levelId);
        return fLevelMedal(levelIndex);
    }

    public int fMedalCountByActId(tLevelStats.tActId actId, tLevelStats.tMedal medal)
    {
        if (medal == tLevelStats.tMedal.cNone)
        {
            return 0;
        }

        tLevelStats.tLevelId[] levelIds = (tLevelStats.tLevelId[])Enum.GetValues(typeof(tLevelStats.tLevelId));
        int medals = 0;
        int reqMedal = (int)medal;
        foreach (var levelId in levelIds)
        {
            if (levelId == tLevelStats.tLevelId.Count) continue;
            tLevelStats.tMedal levelMedal = fLevelMedal(actId, levelId);
            int levelMedalValue = (int)levelMedal;

            if (levelMedalValue <= reqMedal)
            {
                medals += 1;
            }
        }

        return medals;
    }

    public int fLevelScore(int levelIndex)
    {
        if (levelIndex >= mLevelScores.Count)
        {
            return 0;
        }

        return mLevelScores[levelIndex];
    }

    public int fLevelScore(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        int levelIndex = tLevelStatsExtension.fGetLevelIndex(actId, levelId);
        return fLevelScore(levelIndex);
    }

    public int fGetLastScoredLevelIndex()
    {
        for (int i = mLevelScores.Count - 1; i >= 0; --i)
        {
            if (mLevelScores[i] > 0)
            {
                return i;
            }
        }

        return -1;
    }

    #region Modify
    public bool fModifyUnlock(tLevelStats.tActId unlockedActId, tLevelStats.tGroupId unlockedGroupId, tLevelStats.tLevelId unlockedLevelId)
    {
        // Don't allow to lower the unlocked level.
        int actIndex = tLevelStatsExtension.fGetLevelIndex(mUnlockedActId, mUnlockedLevelId);
        int newLevelIndex = tLevelStatsExtension.fGetLevelIndex(unlockedActId, unlockedLevelId);

        if (newLevelIndex <= actIndex)
        {
            return false;
        }

        // update stats in server
        tGame.Instance.GameServer.fLevelProgressUnlockModify((int)unlockedActId, (int)unlockedGroupId, (int)unlockedLevelId);

        mUnlockedActId = unlockedActId;
        mUnlockedGroupId = unlockedGroupId;
        mUnlockedLevelId = unlockedLevelId;

        return true;
    }

    /// <summary>
    /// Overrides the current score if the new one is higher.
    /// </summary>
    public bool fModifyScore(tLevelStats.tActId actId, tLevelStats.tLevelId levelId, int levelScore, tLevelStats.tMedal levelMedal)
    {
        int levelCount = mLevelScores.Count;
        int levelIndex = tLevelStatsExtension.fGetLevelIndex(actId, levelId);

        // Expand list size if desired index is bigger.
        if (levelIndex >= levelCount)
        {
            for (int i = 0; i <= levelIndex - levelCount; i++)
            {
                mLevelScores.Add(0);
                mLevelMedals.Add(tLevelStats.tMedal.cNone);
                mPrevLevelMedals.Add(tLevelStats.tMedal.cNone);
            }
        }

        int scoreOnIndex = mLevelScores[levelIndex];
        tLevelStats.tMedal prevMedal = mLevelMedals[levelIndex];

        // Take greater of the two scores.
        mLevelScores[levelIndex] = Math.Max(levelScore, scoreOnIndex);

        // Take bigger medal of the two medals
        mLevelMedals[levelIndex] = tMedalEx.fIsEqualOrBetter(levelMedal, prevMedal) ? levelMedal : prevMedal;

        // update stats in server
        tGame.Instance.GameServer.fLevelProgressScoreModify(levelIndex, mLevelScores[levelIndex], (int)mLevelMedals[levelIndex]);

        return true;
    }

    public void fReset()
    {
        mUnlockedActId = tLevelStats.tActId.Act1;
        mUnlockedGroupId = tLevelStats.tGroupId.Group_1;
        mUnlockedLevelId = tLevelStats.tLevelId.Level_1;

        mLevelScores.Clear();
        mLevelMedals.Clear();
        mPrevLevelMedals.Clear();

        tGame.Instance.GameServer.fLevelProgressReset();
    }
    #endregion
}

/// <summary>
/// Holds a value for each medal tier.
/// </summary>
public class tMedalData
{
    public readonly int Bronze;
    public readonly int Silver;
    public readonly int Gold;
    public readonly int Platinum;

    public tMedalData(int bronze, int silver, int gold, int platinum)
    {
        Bronze = bronze;
        Silver = silver;
        Gold = gold;
        Platinum = platinum;
    }
}

/// <summary>
/// Represents the progression that a player has made in the game.
/// </summary>
public class tProgressionData
{
    public tLevelStats.tActId ActId;

    /// <summary>
    /// The current level that the player is playing.
    /// </summary>
    public tLevelStats.tLevelId LevelId;

    /// <summary>
    /// Total score.
    /// </summary>
    public int Score;

    /// <summary>
    /// The medals the player has earned for the current level.
    /// </summary>
    public tMedalData Medals;

    public List<int> LevelScores;

    public tProgressionData(tLevelStats.tActId actId, tLevelStats.tLevelId levelId, int score, tMedalData medals, int[] levelScores)
    {
        ActId = actId;
        LevelId = levelId;
        Score = score;
        Medals = medals;
        LevelScores = new List<int>(levelScores);
    }
}

/// <summary>
/// Represents the player data.
/// </summary>
public class tPlayerData
{
    /// <summary>
    /// Unique ID of each player to be used to save and load progress.
    /// </summary>
    public string Id;

    public tProgressionData Progression;

    public tPlayerData(string id, tProgressionData progression)
    {
        Id = id;
        Progression = progression;
    }
}

/// <summary>
/// Holds temporary flags  which should last and be passed between levels.
/// </summary>
public class tFlagData
{
    /// <summary>
    /// Dictionary mapping the flag name to its value.
    /// </summary>
    private Dictionary<string, bool> mFlags;

    public tFlagData(Dictionary<string, bool> flags)
    {
        mFlags = flags;
    }

    public void fReset()
    {
        mFlags.Clear();
        tGame.Instance.GameServer.fFlagDataReset();
    }

    public bool fGetFlag(string flagName)
    {
        bool value = false;
        mFlags.TryGetValue(flagName, out value);
        return value;
    }

    public void fSetFlag(string flagName, bool val)
    {
        mFlags[flagName] = val;
        tGame.Instance.GameServer.fFlagDataSet(flagName, val, null);
    }
}
