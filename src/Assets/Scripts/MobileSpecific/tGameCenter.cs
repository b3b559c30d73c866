/*
 * Wraps Unity's Social API, backed by Google Play Games, for sign-in, achievements and
 * leaderboards. fInitialize must run first: it configures and activates the Play Games platform
 * and then starts authentication. Reporting and UI calls go through AuthenticateAndRun, which runs
 * the action at once when the user is already signed in. Otherwise it asks for sign-in first and
 * runs the action only if that succeeds. Achievement and leaderboard IDs are held as string
 * constants, and fComposeLeaderboardId picks the per-level leaderboard IDs.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public static class tGameCenter
{
    // This should be the ONLY place hard-codes the IDs
    public const string cLevel11Complete = "ACHIEVEMENT_LEVEL11_COMPLETE_ID";
    public const string cUnlockQueen = "ACHIEVEMENT_UNLOCK_QUEEN_ID";
    public const string cUnlockKing = "ACHIEVEMENT_UNLOCK_KING_ID";
    public const string cUnlockPlushkin = "ACHIEVEMENT_UNLOCK_PLUSHKIN_ID";
    public const string cUnlockSword = "ACHIEVEMENT_UNLOCK_SWORD_ID";
    public const string cAct1Complete = "ACHIEVEMENT_ACT1_COMPLETE_ID";
    public const string cAct2Complete = "ACHIEVEMENT_ACT2_COMPLETE_ID";
    public const string cAct3Complete = "ACHIEVEMENT_ACT3_COMPLETE_ID";
    public const string cRequestMagic = "ACHIEVEMENT_REQUEST_MAGIC_ID";
    public const string cRequestKey = "ACHIEVEMENT_REQUEST_KEY_ID";
    public const string cMedalPlatinum = "ACHIEVEMENT_MEDAL_PLATINUM_ID";
    public const string cGemHoard10000 = "ACHIEVEMENT_GEM_HOARD_10000_ID";
    public const string cLevel315Complete = "ACHIEVEMENT_LEVEL315_COMPLETE_ID";
    public const string cBoostFlameShield = "ACHIEVEMENT_BOOST_FLAME_SHIELD_ID";
    public const string cBoostEzTime = "ACHIEVEMENT_BOOST_EZ_TIME_ID";
    public const string cBoostStarFinder = "ACHIEVEMENT_BOOST_STAR_FINDER_ID";
    public const string cBoostSwiftGuide = "ACHIEVEMENT_BOOST_SWIFT_GUIDE_ID";
    public const string cBoostGemMagnet = "ACHIEVEMENT_BOOST_GEM_MAGNET_ID";
    public const string cGoalZCoins = "ACHIEVEMENT_GOAL_Z_COINS_ID";
    /// <summary>
    /// Leaderboard for the overall total score, separate from the per-level boards that
    /// fComposeLeaderboardId picks.
    /// </summary>
    public const string cTotalScoreLeaderboardId = "LEADERBOARD_TOTAL_SCORE_ID";

    public static void fInitialize() {
        // Saved games support is enabled in the configuration before the platform instance is
        // created from it.
        var config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        // The instance is initialized with the configuration before Activate, which makes Play
        // Games the platform behind Unity's Social calls.
        PlayGamesPlatform.InitializeInstance( config );
        // Turns on the plugin's debug logging unconditionally.
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        // Starts sign-in right after activation with no completion callback, so the result is only
        // visible later through fIsUserAuthenticated.
        fAuthenticateLocalUser();
    }

    public static void fAuthenticateLocalUser() {
        // Passes a null callback, so the caller gets no notice of whether sign-in worked.
        fAuthenticateLocalUser( null );
    }

    public static void fAuthenticateLocalUser( Action<bool> onComplete ) {
        // Forwards straight to Social, which routes to Play Games once fInitialize has run;
        // onComplete receives true on success.
        Social.localUser.Authenticate( onComplete );
    }

    public static bool fIsUserAuthenticated() {
        // Reads the current sign-in state without prompting; AuthenticateAndRun uses it to skip a
        // second sign-in.
        return Social.localUser.authenticated;
    }

    public static void fReportAchievement( string id ) {
        // A progress of 100 percent marks the achievement complete, so this overload serves
        // one-step unlocks.
        tGameCenter.fReportAchievement( id, 100.0f );
    }

    public static void fReportAchievement( string id, float percentComplete ) {
        AuthenticateAndRun(
            () => {
                // The report result is ignored, and a failed report is neither retried nor
                // surfaced.
                Social.ReportProgress( id, percentComplete, ( success ) => { } );
            }
        );
    }

    public static void fShowAchievementUI() {
        AuthenticateAndRun(
            () => {
                // Shows the platform's achievement list only once the user is signed in.
                Social.ShowAchievementsUI();
            }
        );
    }

    public static void fResetAchievements() {
    }

    /// <summary>
    /// Maps zero-based act and level numbers to a per-level leaderboard ID. Acts 0 to 2 and levels
    /// 0 to 14 give 45 distinct IDs; for example, act 1 with level 5 yields
    /// LEADERBOARD_ACT1_LEVEL5_ID.
    /// </summary>
    public static string fComposeLeaderboardId(
        int act,
        int level
    ) {
        if ( act == 0 && level == 0 ) {
            return "LEADERBOARD_ACT0_LEVEL0_ID";
        } else if ( act == 0 && level == 1 ) {
            return "LEADERBOARD_ACT0_LEVEL1_ID";
        } else if ( act == 0 && level == 2 ) {
            return "LEADERBOARD_ACT0_LEVEL2_ID";
        } else if ( act == 0 && level == 3 ) {
            return "LEADERBOARD_ACT0_LEVEL3_ID";
        } else if ( act == 0 && level == 4 ) {
            return "LEADERBOARD_ACT0_LEVEL4_ID";
        } else if ( act == 0 && level == 5 ) {
            return "LEADERBOARD_ACT0_LEVEL5_ID";
        } else if ( act == 0 && level == 6 ) {
            return "LEADERBOARD_ACT0_LEVEL6_ID";
        } else if ( act == 0 && level == 7 ) {
            return "LEADERBOARD_ACT0_LEVEL7_ID";
        } else if ( act == 0 && level == 8 ) {
            return "LEADERBOARD_ACT0_LEVEL8_ID";
        } else if ( act == 0 && level == 9 ) {
            return "LEADERBOARD_ACT0_LEVEL9_ID";
        } else if ( act == 0 && level == 10 ) {
            return "LEADERBOARD_ACT0_LEVEL10_ID";
        } else if ( act == 0 && level == 11 ) {
            return "LEADERBOARD_ACT0_LEVEL11_ID";
        } else if ( act == 0 && level == 12 ) {
            return "LEADERBOARD_ACT0_LEVEL12_ID";
        } else if ( act == 0 && level == 13 ) {
            return "LEADERBOARD_ACT0_LEVEL13_ID";
        } else if ( act == 0 && level == 14 ) {
            return "LEADERBOARD_ACT0_LEVEL14_ID";
        } else if ( act == 1 && level == 0 ) {
            return "LEADERBOARD_ACT1_LEVEL0_ID";
        } else if ( act == 1 && level == 1 ) {
            return "LEADERBOARD_ACT1_LEVEL1_ID";
        } else if ( act == 1 && level == 2 ) {
            return "LEADERBOARD_ACT1_LEVEL2_ID";
        } else if ( act == 1 && level == 3 ) {
            return "LEADERBOARD_ACT1_LEVEL3_ID";
        } else if ( act == 1 && level == 4 ) {
            return "LEADERBOARD_ACT1_LEVEL4_ID";
        } else if ( act == 1 && level == 5 ) {
            return "LEADERBOARD_ACT1_LEVEL5_ID";
        } else if ( act == 1 && level == 6 ) {
            return "LEADERBOARD_ACT1_LEVEL6_ID";
        } else if ( act == 1 && level == 7 ) {
            return "LEADERBOARD_ACT1_LEVEL7_ID";
        } else if ( act == 1 && level == 8 ) {
            return "LEADERBOARD_ACT1_LEVEL8_ID";
        } else if ( act == 1 && level == 9 ) {
            return "LEADERBOARD_ACT1_LEVEL9_ID";
        } else if ( act == 1 && level == 10 ) {
            return "LEADERBOARD_ACT1_LEVEL10_ID";
        } else if ( act == 1 && level == 11 ) {
            return "LEADERBOARD_ACT1_LEVEL11_ID";
        } else if ( act == 1 && level == 12 ) {
            return "LEADERBOARD_ACT1_LEVEL12_ID";
        } else if ( act == 1 && level == 13 ) {
            return "LEADERBOARD_ACT1_LEVEL13_ID";
        } else if ( act == 1 && level == 14 ) {
            return "LEADERBOARD_ACT1_LEVEL14_ID";
        } else if ( act == 2 && level == 0 ) {
            return "LEADERBOARD_ACT2_LEVEL0_ID";
        } else if ( act == 2 && level == 1 ) {
            return "LEADERBOARD_ACT2_LEVEL1_ID";
        } else if ( act == 2 && level == 2 ) {
            return "LEADERBOARD_ACT2_LEVEL2_ID";
        } else if ( act == 2 && level == 3 ) {
            return "LEADERBOARD_ACT2_LEVEL3_ID";
        } else if ( act == 2 && level == 4 ) {
            return "LEADERBOARD_ACT2_LEVEL4_ID";
        } else if ( act == 2 && level == 5 ) {
            return "LEADERBOARD_ACT2_LEVEL5_ID";
        } else if ( act == 2 && level == 6 ) {
            return "LEADERBOARD_ACT2_LEVEL6_ID";
        } else if ( act == 2 && level == 7 ) {
            return "LEADERBOARD_ACT2_LEVEL7_ID";
        } else if ( act == 2 && level == 8 ) {
            return "LEADERBOARD_ACT2_LEVEL8_ID";
        } else if ( act == 2 && level == 9 ) {
            return "LEADERBOARD_ACT2_LEVEL9_ID";
        } else if ( act == 2 && level == 10 ) {
            return "LEADERBOARD_ACT2_LEVEL10_ID";
        } else if ( act == 2 && level == 11 ) {
            return "LEADERBOARD_ACT2_LEVEL11_ID";
        } else if ( act == 2 && level == 12 ) {
            return "LEADERBOARD_ACT2_LEVEL12_ID";
        } else if ( act == 2 && level == 13 ) {
            return "LEADERBOARD_ACT2_LEVEL13_ID";
        } else if ( act == 2 && level == 14 ) {
            return "LEADERBOARD_ACT2_LEVEL14_ID";
        } else {
            // Any pair outside act 0 to 2 and level 0 to 14, such as act 3 or a negative level,
            // falls through to this string.
            return "meh";
        }
    }

    public static void fReportLeaderboardScore(
        string id,
        long score
    ) {
        // A score posted while signed out first prompts sign-in and is dropped if that sign-in
        // fails.
        AuthenticateAndRun(
            () => {
                // Unity's ReportScore takes the score before the board ID; the success flag is
                // ignored here.
                Social.ReportScore(
                    score,
                    id,
                    ( success ) => { }
                );
            }
        );
    }

    public static void fShowLeaderboardUI() {
        AuthenticateAndRun(
            () => {
                // Opens the platform's leaderboard list rather than one specific board, since no
                // ID is passed.
                Social.ShowLeaderboardUI();
            }
        );
    }

    /// <summary>
    /// onFailure is optional, and every caller in this class passes only onSuccess, so a refused or
    /// failed sign-in ends silently.
    /// </summary>
    private static void AuthenticateAndRun( System.Action onSuccess, System.Action onFailure = null ) {
        if ( !fIsUserAuthenticated() ) {
            // When sign-in is needed, the action runs later inside the authentication callback, so
            // callers cannot assume it has run when this returns.
            Social.localUser.Authenticate( ( success ) => {
                if ( success ) {
                    if ( onSuccess != null ) {
                        onSuccess.Invoke();
                    }
                } else {
                    if ( onFailure != null ) {
                        onFailure.Invoke();
                    }
                }
            } );
        } else {
            // Already signed in, so the action runs synchronously before AuthenticateAndRun
            // returns.
            if ( onSuccess != null ) {
                onSuccess.Invoke();
            }
        }
    }
}
