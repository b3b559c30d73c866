/*
 * Fills a level details popup from the level table and the player's saved results, then starts
 * that level. The level comes from the map scene's selection when a tMapScene exists, otherwise
 * from the current scene's stats. A player who is out of magic gets the magic options dialog when
 * starting. Otherwise, and again from fPurchaseLivesComplete, the menu framework is asked to
 * enable the transition menu. TransitionMenuEnabled then records the level as last active and last
 * played before loading it.
 */
using UnityEngine;

using System;

public class tLevelPopupScreen : MonoBehaviour 
{
	protected tLevelMapController mLevelMapController = null;

    [SerializeField]
    private UILabel mLevelTitle;

    [SerializeField]
    private UILabel mLevelTitleDrop;

    [SerializeField]
    private UILabel mScore;

    [SerializeField]
    private UILabel mScoreDrop;

    [SerializeField]
    private UISprite mMedalSprite;

    [SerializeField]
    private UILabel mTimeLabel;

    [SerializeField]
    private UILabel mGemLabel;

    [SerializeField]
    private UILabel mGoalLabel;

    [SerializeField]
    private GameObject mZCoinContainer;

    [SerializeField]
    private GameObject mHighScoreContainer;

    [SerializeField]
    private GameObject mGoalsContainer;

    [SerializeField]
    private GameObject mChallengesContainer;

    private tLevelStats mCurrLevelInfo = null;

    private tMapScene mMapScene;

    TimeSpan goalCompletionTime;

    private int goalTimeMinutes;
    private int goalTimeSeconds;

    private bool mChallengesVisible;

    protected void Awake()
    {
        mCurrLevelInfo = null;

		mLevelMapController = FindObjectOfType(typeof(tLevelMapController)) as tLevelMapController;

        //Set Z-emblem nonactive by default
        mZCoinContainer.SetActive(false);
    }

    protected void Start()
    {
        mMapScene = FindObjectOfType(typeof(tMapScene)) as tMapScene;

        if(mMapScene)
        {
            fSetLevelStats(mMapScene.fGetSelectedActID(), mMapScene.fGetSelectedLevelID());

        }else
        {
            fSetLevelStats(tGame.Instance.CurrentSceneStats.ActId, tGame.Instance.CurrentSceneStats.LevelId);
        }
    }

    public void fSetLevelStats(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        // mCurrLevelInfo is what TransitionMenuEnabled later loads, so the popup starts whichever
        // level was set last.
        mCurrLevelInfo = tGame.Instance.LevelTable.fGetLevelStats(actId, levelId);

        mLevelTitle.text = mCurrLevelInfo.fGetLocalizedTitle();
        mLevelTitleDrop.text = mCurrLevelInfo.fGetLocalizedTitle();

        mLevelTitle.font = tGameData.Instance.GetCurrentLanguageFont();
        mLevelTitleDrop.font = tGameData.Instance.GetCurrentLanguageFont();

        // Convert.ToInt32 makes GoalTime whole seconds, which are scaled to milliseconds. A goal
        // of 95 becomes 95000 ms, so Minutes is 1 and Seconds is 35, and the label shows 01:35.
        goalCompletionTime = TimeSpan.FromMilliseconds((double)((Convert.ToInt32(mCurrLevelInfo.GoalTime)) * 1000));

        goalTimeMinutes = goalCompletionTime.Minutes;
        goalTimeSeconds = goalCompletionTime.Seconds;

        mTimeLabel.text = string.Format("{0:D2}:{1:D2}", goalTimeMinutes, goalTimeSeconds);

        mGemLabel.text = mCurrLevelInfo.GoalGems.ToString();

        // The third argument is the player's medal on Level_15 of the same act, which fSetScore
        // uses to decide on the Z-coin emblem.
        fSetScore(tGame.Instance.Player.fLevelScore(actId, levelId),tGame.Instance.Player.fLevelMedal(actId, levelId), tGame.Instance.Player.fLevelMedal(actId, tLevelStats.tLevelId.Level_15));
    }

    public void fCheckStartLevel()
    {
        if(tGame.Instance.Player.PlayerState.OutOfMagic)
        {
			tGame.Instance.MenuFramework.fShowMagicOptionsDialog(gameObject, eMiniLivesMode.Map, eMagicOptionsMode.OutOfMagic);
        }
        else
        {
            fCheckDownloadOrLaunch();
        }
    }

    public void fConnectToFacebook()
    {
		tGame.Instance.MenuFramework.fLoginToFacebook();
    }
    
    public void fPurchaseLivesComplete()
    {
        fCheckDownloadOrLaunch();
    }

    public void fToggleChallenges()
    {
        // The swap follows mChallengesVisible alone: the flag flips, and the challenges container
        // replaces the high score and goals containers, or the other way round.
        if(mChallengesVisible)
        {
            mChallengesVisible = false;

            mHighScoreContainer.SetActive(true);
            mGoalsContainer.SetActive(true);
            mChallengesContainer.SetActive(false);
        }
        else
        {
            mChallengesVisible = true;

            mHighScoreContainer.SetActive(false);
            mGoalsContainer.SetActive(false);
            mChallengesContainer.SetActive(true);
        }
    }

    /// <summary>
    /// fShowChallenges and fHideChallenges leave mChallengesVisible unchanged, while
    /// fToggleChallenges decides only by that flag.
    /// </summary>
    public void fShowChallenges()
    {
        mHighScoreContainer.SetActive(false);
        mGoalsContainer.SetActive(false);
        mChallengesContainer.SetActive(true);
    }

    public void fHideChallenges()
    {
        mHighScoreContainer.SetActive(true);
        mGoalsContainer.SetActive(true);
        mChallengesContainer.SetActive(false);
    }

    private void fCheckDownloadOrLaunch()
    {
        //Inform when done
        tGame.Instance.MenuFramework.SendMessage("EnableTransitionMenu", gameObject);
    }

    private void fSetScore(int score, tLevelStats.tMedal medal, tLevelStats.tMedal actMedal)
    {
        // The chained assignment writes the same score to the label and to its drop label.
        mScore.text = mScoreDrop.text = score.ToString();

		mGoalLabel.font = tGameData.Instance.GetCurrentLanguageFont();

        // Each medal shows its own sprite and the localized goal for the next tier: none shows the
        // bronze goal, bronze the silver goal, silver the gold goal, gold the platinum goal and
        // platinum no goal.
        if(medal == tLevelStats.tMedal.cNone)
        {
            mMedalSprite.spriteName = "medal_bronze_outline";

			mGoalLabel.text = Localization.Localize("LevelDetails_BronzeGoal");

			mZCoinContainer.SetActive(false);
        }else if(medal == tLevelStats.tMedal.cBronze)
        {
            mMedalSprite.spriteName = "medal_bronze";

			mGoalLabel.text = Localization.Localize("LevelDetails_SilverGoal");

			mZCoinContainer.SetActive(false);
        }else if(medal == tLevelStats.tMedal.cSilver)
        {
            mMedalSprite.spriteName = "medal_silver";

			mGoalLabel.text = Localization.Localize("LevelDetails_GoldGoal");

			mZCoinContainer.SetActive(false);
        }else if(medal == tLevelStats.tMedal.cGold)
        {
            mMedalSprite.spriteName = "medal_gold";

            // At gold, the platinum goal and the Z-coin emblem appear only when Level_15 of the
            // act has any medal; otherwise the goal text is empty and the emblem hidden.
            if (actMedal != tLevelStats.tMedal.cNone)
            {
		        mGoalLabel.text = Localization.Localize("LevelDetails_PlatinumGoal");
                mZCoinContainer.SetActive(true);
            }
            else
            {
                mGoalLabel.text = "";
                mZCoinContainer.SetActive(false);
            }

		}else if(medal == tLevelStats.tMedal.cPlatinum)
        {
            mMedalSprite.spriteName = "medal_platinum";

			mGoalLabel.text = Localization.Localize("LevelDetails_NoGoal");

            // At platinum the emblem is turned on when Level_15 has a medal, but it is not turned
            // off otherwise, so it keeps its state from Awake or an earlier call.
            if (actMedal != tLevelStats.tMedal.cNone)
            {
                mZCoinContainer.SetActive(true);
            }
        }
    }

    protected void TransitionMenuEnabled()
    {
        // The level is recorded as last active and last played before the scene load begins.
        tGame.Instance.LevelMap.fTrySetLastActiveLevel(mCurrLevelInfo);

        tGame.Instance.LevelMap.fSetLastPlayedLevel(mCurrLevelInfo);

        tGame.Instance.fLoadScene(mCurrLevelInfo.fGetLoadName());
    }
}
