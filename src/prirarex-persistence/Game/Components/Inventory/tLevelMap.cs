public class tLevelMap
{
    tLevelTable mLevelTable;
    tLevelStats mLastActiveLevelOverride;
    tLevelStats mLastPlayedLevel;
    tLevelStats.tGroupId mAct1LastGroupUnlocked;
    tLevelStats.tGroupId mAct2LastGroupUnlocked;
    tLevelStats.tGroupId mAct3LastGroupUnlocked;
    private bool mCheatUnlockAllLevels;

    public tLevelMap()
    {}

    public void fInitialize(tLevelTable levelTable)
    {
        mLevelTable = levelTable;

        mAct1LastGroupUnlocked = mLevelTable.fGetAct1GroupUnlocked();
        mAct2LastGroupUnlocked = mLevelTable.fGetAct2GroupUnlocked();
        mAct3LastGroupUnlocked = mLevelTable.fGetAct3GroupUnlocked();
    }

    public tLevelStats fGetLastPlayedLevel()
    {
        return mLastPlayedLevel;
    }

    public tLevelStats fGetNextActiveLevel()
    {
        // Current level, or which ever level is after that
        return mLevelTable.fGetLastUnlocked();
    }

    public tLevelStats fGetLastActiveLevel()
    {
        return mLastActiveLevelOverride ?? mLevelTable.fGetLastUnlocked();
    }

    public void fSetLastActiveLevel(tLevelStats level)
    {
        mLastActiveLevelOverride = level;
    }

    // only set the last active level if it comes after the current one
    public void fTrySetLastActiveLevel(tLevelStats level)
    {
        if(mLastActiveLevelOverride == null)
        {
            mLastActiveLevelOverride = level;
        }
        else if(level.fGetLevelIndex() > mLastActiveLevelOverride.fGetLevelIndex())
        {
            mLastActiveLevelOverride = level;
        }
    }

    public void fSetLastPlayedLevel(tLevelStats level)
    {
        mLastPlayedLevel = level;
    }

    public tLevelStats fGetFirstLevel()
    {
        return mLevelTable.fGetFirstLevel();
    }

    // Gives the Prince's first page on the map for the given Act.
    // Without this function, when you click Continue, the Prince might be on Act 2's map
    // but his Continue button won't be to Act 2.  Instead it would show the button to Act 1.
    public tLevelStats.tGroupId fGetActUnlockedGroupID(tLevelStats.tActId mActID)
    {
        switch (mActID)
        {
            case tLevelStats.tActId.Act1:
                return mAct1LastGroupUnlocked;
            case tLevelStats.tActId.Act2:
                return mAct2LastGroupUnlocked;
            case tLevelStats.tActId.Act3:
                return mAct3LastGroupUnlocked;
            default:
                return mAct1LastGroupUnlocked;
        }
    }

    public void fSetActUnlockedGroupID(tLevelStats.tActId mActID, tLevelStats.tGroupId mNewGroupID)
    {
        switch (mActID)
        {
            case tLevelStats.tActId.Act1:
                mAct1LastGroupUnlocked = mNewGroupID;
                break;
            case tLevelStats.tActId.Act2:
                mAct2LastGroupUnlocked = mNewGroupID;
                break;
            case tLevelStats.tActId.Act3:
                mAct3LastGroupUnlocked = mNewGroupID;
                break;
            default:
                break;
        }
    }

    public bool fGetCheatUnlockAllLevels()
    {
        return mCheatUnlockAllLevels;
    }

    public void fSetCheatUnlockAllLevels(bool unlock)
    {
        mCheatUnlockAllLevels = unlock;
    }

}
