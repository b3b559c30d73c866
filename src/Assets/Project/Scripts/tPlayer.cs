using System.Linq;
using UnityEngine;
using Trace;

public class tPlayer
{
    public System.Action OnFriendsAcquired = new System.Action(() => {
        return;
    } );

    public System.Action OnProfileChanged = new System.Action(() => {
        return;
    } );

    ///
    /// Ctor.
    /// 
    public tPlayer()
    {
        FacebookProfile = tFacebookProfile.Empty;
        tFacebook .OnLoginSuccessHandlers +=  this.  fOnFacebookLoginSuccessHandler;
        tFacebook .OnLogoutHandlers +=  this  .fOnFacebookLogoutSuccessHandler;
    } // ctor

    public tPlayerState PlayerState {get;private set;}


    ///
    /// Returns the player's facebook profile stuff.
    /// 
    public tFacebookProfile FacebookProfile {get;private set;}

    public tScoreTracker ScoreTracker {get;private set;}

    public tLevelStats.tActId ActId
    {
        get
        {
           return PlayerState.LevelProgress.UnlockedActId;
        }
    } // ActId

    public tLevelStats.tGroupId GroupId
    {
        get
        {
             return PlayerState.LevelProgress.UnlockedGroupId;
        }
    } // GroupId

    public tLevelStats.tLevelId LevelId
    {
        get
        {
            return PlayerState.LevelProgress.UnlockedLevelId;
        }
    } // LevelId

    ///
    /// Load player progress.
    /// 
    public void fLoad()
    {
        if ( PlayerState != null )
        {
            PlayerState.OnComplete -= fOnPlayerStateComplete;

            // Definitely evil.
            PlayerState.fDestroy();
            PlayerState = null;
        } // if

        PlayerState = new tPlayerState();
        PlayerState.OnComplete += fOnPlayerStateComplete;

        PlayerState.fInitialize();
    } // fLoad()

    ///
    /// Store the magic meter in the player progress and, if asked, save and sync.
    /// 
    public void fSave()
    {
        fSave( forceSync: false );
    } // fSave()

    public void fSave( bool forceSync )
    {
        if (tGame.Instance.Prince != null && tGame.Instance.Player.PlayerState.Complete)
        {
            float magic = tGame.Instance.Prince.GetComponent<tStatsInstance>().fGetStatValue(tScalingStat.tStatType.cStat_MagicMeter);
            magic = Mathf.Ceil(magic);     // Round up to nearest point to avoid floating point rounding error exploits.
            PlayerState.Stats.fModifyMagic(magic);
        }
        if (forceSync)
            tGame.Instance.GameServer.fSaveAndSync();
    }

    ///
    /// Clear out the player progress.
    /// 
    public void fResetProgress()
    {
        ScoreTracker.fReset();

        PlayerState.LevelProgress.fReset();
        PlayerState.Inventory.fReset();
        PlayerState.Stats.fReset();
        PlayerState.Flags.fReset();

        tGame.Instance.GameServer.fDeleteLocalData();

        fTryReturnToTitle();
    }

    public tLevelProgressData fGetLevelProgressData()
    {
        if ( PlayerState == null )
            return tLevelProgressData.fEmpty();
        if ( PlayerState.LevelProgress == null )
            return tLevelProgressData.fEmpty();
        return PlayerState.LevelProgress;
    }

    ///
    /// Has player completed the specified level at any score and/or medal?
    /// 
    public bool fHasCompletedLevel( tLevelStats.tActId actId, tLevelStats.tLevelId levelId )
    {
        return ( PlayerState.LevelProgress.fLevelScore( actId, levelId ) != 0 );
    }
    public bool fHasMedalOnLevel(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        return (PlayerState.LevelProgress.fLevelMedal(actId, levelId) != tLevelStats.tMedal.cNone);
    }

    ///
    /// Has the player began working on the specified group?
    /// 
    public bool fHasReachedGroup( tLevelStats.tActId actId, tLevelStats.tGroupId groupId )
    {
        bool hasReached = ( (int)PlayerState.LevelProgress.UnlockedActId > (int)actId )
            || ( ( PlayerState.LevelProgress.UnlockedActId == actId )
            && !( (int)PlayerState.LevelProgress.UnlockedGroupId < (int)groupId ) );
            return hasReached;
    } // fHasReachedGroup()

    ///
    /// Has the player completed the specified group?
    /// 
    public bool fHasFinishedGroup(tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
    {
        if ( (int)PlayerState.LevelProgress.UnlockedActId > (int)actId )
            return true;
        if ( PlayerState.LevelProgress.UnlockedActId == actId )
        {
            if ( (int)PlayerState.LevelProgress.UnlockedGroupId > (int)groupId )
                return true;
            if ( PlayerState.LevelProgress.UnlockedGroupId == groupId )
            {
                var stage_list = tGame.Instance.LevelTable.fGetLevelsForGroup(actId, groupId);
                return stage_list.All(stats => (fHasCompletedLevel(stats.ActId, stats.LevelId)));
            } // if
        } // if
            return false;
    } // fHasFinishedGroup()

    ///
    /// Update player score and associated GameCenter scores.
    /// 
    public void fLevelWin(int score, tLevelStats.tMedal medal, eScoreGoals goalsCompleted)
    {

        // Update Player's achievements
        fGiveAchievements(score, medal, goalsCompleted);

        // Update what the player thinks his score is for this level.
        fGiveScore(score, medal);

        // Give player progress.
        fTryGiveProgress(medal);

        // Definitely save the player progress, we felt the need to do this, so make it so.
        fSave( forceSync: true );
    } // fLevelWin()

    public void fLevelLose()
    {
        // Definitely save the player progress, we felt the need to do this, so make it so.
     fSave( forceSync: true );
    } // fLevelLose()

    ///
    /// Progress the game state if the given group is the last unlocked one.
    /// 
    public void fGateUnlock(tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
    {
        tLevelStats stats = tGame.Instance.LevelTable.fGetLastUnlocked();
        if (stats.ActId != actId || stats.GroupId != groupId)
            return;

        fGiveProgress(stats);
    }

    ///
    /// Query player score.
    /// 
    public tLevelStats.tMedal fLevelMedal(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        return PlayerState.LevelProgress.fLevelMedal(actId, levelId);
    }

    public tLevelStats.tMedal fLevelMedal(int levelIndex)
    {
        return PlayerState.LevelProgress.fLevelMedal(levelIndex);
    }

    ///
    /// Query player score.
    /// 
    public int fLevelScore( tLevelStats.tActId actId, tLevelStats.tLevelId levelId )
    {
        return PlayerState.LevelProgress.fLevelScore( actId, levelId );
    } // fLevelScore()

    public int fLevelScore(int levelIndex)
    {
        return PlayerState.LevelProgress.fLevelScore(levelIndex);
    }

    ///
    /// Gets a flag value in player data.
    /// 
    public bool fGetFlag( string flagName )
    {
        tTrace.Log( eTrace.Player, "fGetFlag: BEGIN" );

        if ( PlayerState == null )
        {
            tTrace.Log( eTrace.Player, "fGetFlag: PlayerState is NULL" );
            return false;
        } // if

        if ( PlayerState.Flags == null )
        {
            tTrace.Log( eTrace.Player, "fGetFlag: PlayerState is NULL" );
            return false;
        } // if

        return PlayerState.Flags.fGetFlag( flagName );
    } // fGetFlag()

    ///
    /// Sets a flag value in player data.
    /// 
    public void fSetFlag( string flagName, bool val )
    {
        PlayerState.Flags.fSetFlag( flagName, val );
    } // fSetFlag()

    void  fOnPlayerStateComplete()
    {
        ScoreTracker = new tScoreTracker
            ( PlayerState.LevelProgress.LevelScores.ToArray()
            , PlayerState.LevelProgress.LevelMedals.ToArray() );
        
        if (tFacebook.fIsSessionValid() && tGameData.Instance.FacebookData != null)
            tGameData.Instance.FacebookData.HandleConnection();
    } // fOnPlayerStateComplete()

    void  fGiveAchievements(int score, tLevelStats.tMedal medal, eScoreGoals goalsCompleted)
    {
        tLevelStats levelStats = tGame.Instance.CurrentSceneStats;


        // Give Indivdual Level Leaderboard
        string levelLeaderboardId = tGameCenter.fComposeLeaderboardId((int)levelStats.ActId,(int)levelStats.LevelId);
        tGameCenter.fReportLeaderboardScore(levelLeaderboardId, score);

        fGiveAchievementsGoals(goalsCompleted);
        fGiveAchievementsMedals(medal);
    } // fGiveAchievements()

    void  fGiveAchievementsGoals(eScoreGoals goalsCompleted)
    {

        // Give Collectables ZCoins Achievement
        if( (goalsCompleted & eScoreGoals.ZCoins) != 0 )
        {
            tGameCenter.fReportAchievement("YOUR_COLLECTABLES_ACHIEVEMENT_ID");
        }

    } // fGiveAchievementsGoals()

    void  fGiveAchievementsMedals( tLevelStats.tMedal medal )
    {
        // Give Platinum achievement.
        if ( tMedalEx.fIsEqualOrBetter( medal, tLevelStats.tMedal.cPlatinum ) )
        {
            tGameCenter.fReportAchievement("YOUR_PLATINUM_ACHIEVEMENT_ID");
        } // if
    
    } // fGiveAchievementsMedals()

    void  fGiveProgress( tLevelStats currLevelStats )
    {
        tLevelStats nextLevelStats = tGame.Instance.LevelTable.fGetLevelStats( currLevelStats.NextLevelActId, currLevelStats.NextLevelId );

        nMessenger.tMessenger<tLevelStats>.fInvoke( "nextLevelUnlocked", nextLevelStats );

        tLevelStats.tActId actId = nextLevelStats.ActId;
        tLevelStats.tGroupId groupId = nextLevelStats.GroupId;
        tLevelStats.tLevelId levelId = nextLevelStats.LevelId;
        tGame.Instance.Player.PlayerState.LevelProgress.fModifyUnlock( actId, groupId, levelId );

        // This is probably part of GameManager, there's got to be a smaller scoped place for this data.
        tGame.Instance.LevelMap.fSetActUnlockedGroupID( actId, groupId );
    } // fGiveProgress()

    void  fGiveScore(int score, tLevelStats.tMedal medal)
    {
        tLevelStats levelStats = tGame.Instance.CurrentSceneStats;
        bool recordBroken = ScoreTracker.fLevelScoreChanged( levelStats.ActId, levelStats.LevelId, fLevelScore( levelStats.ActId, levelStats.LevelId ), score, fLevelMedal( levelStats.ActId, levelStats.LevelId ), medal );

        PlayerState.LevelProgress.fModifyScore( levelStats.ActId, levelStats.LevelId, score, medal );

        if ( recordBroken )
        {
            int levelIndex = levelStats.ActId.fGetLevelIndex( levelStats.LevelId );
            tGame.Instance.ProfileManager.fProfilePlayerModify( levelIndex, score );
        }

        // Give player total score.
        const string TOTAL_SCORE_BOARD = "YOUR_TOTAL_SCORE_LEADERBOARD_ID";
        tGameCenter.fReportLeaderboardScore( TOTAL_SCORE_BOARD, ScoreTracker.TotalScore );
    } // fGiveScore()

    void  fTryGiveProgress( tLevelStats.tMedal medal )
    {

        // So, we basically need to handle the case of the JV vs old levels where: If you score on a new
        // higher level, but you've done the lower level, you currently do NOT continue progress to the new
        // level. You must replay the level till your intended goal (the progress).

        if ( medal == tLevelStats.tMedal.cNone )
            return;
     
        tLevelStats currLevelStats = tGame.Instance.CurrentSceneStats;
        tLevelStats progressLevelStats = tGame.Instance.LevelTable.fGetLastUnlocked();

        int currLevelIndex = currLevelStats.ActId.fGetLevelIndex( currLevelStats.LevelId );
        int progressLevelIndex = progressLevelStats.ActId.fGetLevelIndex( progressLevelStats.LevelId );

        // Current unlocked, give them the "score" specified, but make sure NOT to proceed DIRECTLY to this level.
        // The iPhone "protocol" is that they can play the level, but they don't get credit for the shortcutted level.
        if ( currLevelIndex > progressLevelIndex )
        {
            fGiveProgress( currLevelStats );
            return;
        } // if

        tGateManager gateManager = tGame.Instance.GateManager;
        if ( gateManager.fGateLocked() )
            return;

        if ( currLevelIndex == progressLevelIndex )
        {
            fGiveProgress( progressLevelStats );
            return;
        } // if
    
    } // fTryGiveProgress()

    void  fOnFacebookLoginSuccessHandler()
    {
        var facebookProfile = new tFacebookProfile();
        bool getFriends = true;
        bool getProfileImage = true;

        FacebookProfile = facebookProfile;

        FacebookProfile.OnFriendsAcquired += fOnFriendsAcquired;
        FacebookProfile.OnProfileAcquired += fOnProfileAcquired;
        
        FacebookProfile.fPopulate("me", getFriends, getProfileImage);

        if (tGameData.Instance.FacebookData != null)
            tGameData.Instance.FacebookData.HandleConnection();
    }

    void  fOnProfileAcquired()
    {
        OnProfileChanged();
    }

    void  fOnFacebookLogoutSuccessHandler()
    {
        FacebookProfile = tFacebookProfile.Empty;

        OnProfileChanged();
    }

    void  fOnFriendsAcquired()
    {
        OnFriendsAcquired();
    }


    void  fTryReturnToTitle()
    {
        tGame.Instance.MenuFramework.fTryReturnToTitle();
    }

} // tPlayer
