/*
 * Runs the pause popup for a level: Start pauses the scene, fills the level title, and then fills
 * either the gem, time, star and coin summary or the challenge panel, reading live values from
 * tGame.Instance.Scene. fUnpauseGame undoes the pause and closes the popup. Restarting goes
 * through fCheckRestartLevel. When the player is out of magic, a lives purchase menu shows first,
 * and fPurchaseLivesComplete continues the restart. Otherwise the transition menu is requested at
 * once, and TransitionMenuEnabled restarts the scene.
 */
using Facebook;
using Quamebex;
using System;
using UnityEngine;

public class tOnPauseScreen : MonoBehaviour
{
  [SerializeField]
  private UILabel mGemCount;
  [SerializeField]
  private UILabel playerTimeLabel;
  [SerializeField]
  private UISprite mStar1;
  [SerializeField]
  private UISprite mStar2;
  [SerializeField]
  private UISprite mStar3;
  [SerializeField]
  private GameObject mZCoinContainer;
  [SerializeField]
  private UISprite mZCoin1;
  [SerializeField]
  private UISprite mZCoin2;
  [SerializeField]
  private UISprite mZCoin3;
  [SerializeField]
  private UISprite mZCoin4;
  [SerializeField]
  private UISprite mZCoin5;
  /// <summary>
  /// Found by type in Awake, which logs an error when no tSceneScript exists in the scene; the
  /// stats code reads tGame.Instance.Scene instead.
  /// </summary>
  private tSceneScript mSceneScript;
  private tLevelStats mCurrLevelStats;
  private bool mRestart;
  [SerializeField]
  private tOnPauseScreen.tWidgets mWidgets;
  [SerializeField]
  private tOnPauseScreen.tChallengePauseWidgets mChallengePauseWidgets;
  private tLevelStats mCurrLevelInfo;
  private TimeSpan playerCompletionTime;
  private TimeSpan goalCompletionTime;
  private int goalTimeMinutes;
  private int goalTimeSeconds;
  private int playerTimeMinutes;
  private int playerTimeSeconds;
  private int playerGems;
  private int mGoalGems;
  /// <summary>
  /// Picks the challenge layout in Start instead of the level summary; the other mTEMP flags only
  /// matter when this one is set.
  /// </summary>
  private bool mTEMPChallengeCheck;
  private bool mTEMPChallengeFailed;
  private bool mTEMPChallengeComplete;
  private bool mTEMPChallengeTime;

  public void fUnpauseGame()
  {
    // Both steps are needed: the scene is resumed and the popup removed, matching the pause set at
    // the end of Start.
    tGame.Instance.fSetScenePaused(false);
    tGame.Instance.MenuFramework.PopupClose();
  }

  public void fPurchaseLivesComplete()
  {
    // Passes this game object so the menu can address this screen, which also handles
    // TransitionMenuEnabled to restart the scene.
    tGame.Instance.MenuFramework.SendMessage("EnableTransitionMenu", (object) this.gameObject);
  }

  private void fOnCheatWin()
  {
    // A win needs both the current scene stats and a live scene object; if either is missing,
    // nothing happens and the game stays paused.
    if (tGame.Instance.CurrentSceneStats == null)
      return;
    tSceneScript scene = tGame.Instance.Scene;
    if (!((UnityEngine.Object) scene != (UnityEngine.Object) null))
      return;
    scene.fSceneWin();
    // Unpausing after fSceneWin lets the win flow run instead of staying frozen behind the popup.
    this.fUnpauseGame();
  }

  private void Awake()
  {
    this.mSceneScript = UnityEngine.Object.FindObjectOfType(typeof (tSceneScript)) as tSceneScript;
    if (!((UnityEngine.Object) this.mSceneScript == (UnityEngine.Object) null))
      return;
    tLogger.fLogError(this.gameObject, "tOnPauseScreen::Awake( ) - tSceneScript object could not be found in scene!");
  }

  private void Start()
  {
    this.mCurrLevelStats = tGame.Instance.CurrentSceneStats;
    // Fonts are set before the text so localized titles render in the current language's font.
    this.mWidgets.mLevelLabel.font = tGameData.Instance.GetCurrentLanguageFont();
    this.mWidgets.mLevelLabelDrop.font = tGameData.Instance.GetCurrentLanguageFont();
    if (this.mCurrLevelStats != null)
    {
      this.mWidgets.mLevelLabel.text = this.mCurrLevelStats.fGetLocalizedTitle();
      this.mWidgets.mLevelLabelDrop.text = this.mCurrLevelStats.fGetLocalizedTitle();
    }
    else
    {
      // Without current scene stats, for example when a scene runs outside the level table, both
      // labels show a fixed title and fSetLevelStats is skipped.
      this.mWidgets.mLevelLabel.text = "Test Level";
      this.mWidgets.mLevelLabelDrop.text = "Test Level";
    }
    if (this.mTEMPChallengeCheck)
      this.fSetChallengeStats();
    else if (this.mCurrLevelStats != null)
      this.fSetLevelStats(this.mCurrLevelStats.ActId, this.mCurrLevelStats.LevelId);
    // Pausing happens last, after all widgets are filled from the scene's current values.
    tGame.Instance.fSetScenePaused(true);
  }

  private void fCheckRestartLevel()
  {
    // Running out of magic redirects to the lives purchase menu in play mode; otherwise the
    // transition menu is requested directly, and a completed purchase later sends the same
    // request.
    if (tGame.Instance.Player.PlayerState.OutOfMagic)
      tGame.Instance.MenuFramework.fShowMiniLivesPurchaseMenu(this.gameObject, eMiniLivesMode.Play, true);
    else
      tGame.Instance.MenuFramework.SendMessage("EnableTransitionMenu", (object) this.gameObject);
  }

  private void fSetLevelStats(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
  {
    // Goal values come from the level table for this act and level, while the gem count, time,
    // stars and coins come from the running scene.
    this.mCurrLevelInfo = tGame.Instance.LevelTable.fGetLevelStats(actId, levelId);
    this.playerGems = tGame.Instance.Scene.fGetLevelGemCount();
    this.mGoalGems = this.mCurrLevelInfo.GoalGems;
    this.mGemCount.text = this.playerGems.ToString() + "/" + (object) this.mGoalGems;
    // The level time in seconds becomes a TimeSpan, for example 75.4 s gives 75400 ms, so Minutes
    // is 1 and Seconds is 15, shown as "01:15".
    this.playerCompletionTime = TimeSpan.FromMilliseconds((double) ((float) tGame.Instance.Scene.fGetLevelTime() * 1000f));
    // GoalTime is converted to a whole number of seconds before scaling to milliseconds, so the
    // goal shows only minutes and seconds.
    this.goalCompletionTime = TimeSpan.FromMilliseconds((double) (Convert.ToInt32(this.mCurrLevelInfo.GoalTime) * 1000));
    this.goalTimeMinutes = this.goalCompletionTime.Minutes;
    this.goalTimeSeconds = this.goalCompletionTime.Seconds;
    this.playerCompletionTime = TimeSpan.FromMilliseconds((double) ((float) tGame.Instance.Scene.fGetLevelTime() * 1000f));
    this.playerTimeMinutes = this.playerCompletionTime.Minutes;
    this.playerTimeSeconds = this.playerCompletionTime.Seconds;
    // D2 pads each part to two digits. Minutes is the TimeSpan component within the hour, so 3700
    // s shows as "01:40".
    string str1 = string.Format("{0:D2}:{1:D2}", (object) this.playerTimeMinutes, (object) this.playerTimeSeconds);
    string str2 = string.Format("{0:D2}:{1:D2}", (object) this.goalTimeMinutes, (object) this.goalTimeSeconds);
    this.playerTimeLabel.text = str1 + "/" + str2;
    // Sprites change only for collected stars; uncollected stars keep whatever sprite the widget
    // already has.
    if (tGame.Instance.Scene.fGetStar1Collected())
      this.mStar1.spriteName = "guiStar";
    if (tGame.Instance.Scene.fGetStar2Collected())
      this.mStar2.spriteName = "guiStar";
    if (tGame.Instance.Scene.fGetStar3Collected())
      this.mStar3.spriteName = "guiStar";
    // The coin row is shown only after gold has been collected before; otherwise the whole
    // container is hidden.
    if (tGame.Instance.Scene.fGetHasGottenGoldBefore())
    {
      this.mZCoinContainer.SetActive(true);
      // Coin sprites fill in order. With 3 collected, coins 1 to 3 turn to guiZcoin and coins 4
      // and 5 keep their sprites.
      if (tGame.Instance.Scene.fGetZCoinCollected() >= 1)
        this.mZCoin1.spriteName = "guiZcoin";
      if (tGame.Instance.Scene.fGetZCoinCollected() >= 2)
        this.mZCoin2.spriteName = "guiZcoin";
      if (tGame.Instance.Scene.fGetZCoinCollected() >= 3)
        this.mZCoin3.spriteName = "guiZcoin";
      if (tGame.Instance.Scene.fGetZCoinCollected() >= 4)
        this.mZCoin4.spriteName = "guiZcoin";
      // The fifth coin lights only when exactly 5 are collected, and the early return ends the
      // method.
      if (tGame.Instance.Scene.fGetZCoinCollected() != 5)
        return;
      this.mZCoin5.spriteName = "guiZcoin";
    }
    else
      this.mZCoinContainer.SetActive(false);
  }

  protected void TransitionMenuEnabled()
  {
    tGame.Instance.fRestartScene();
  }

  private void fSetChallengeStats()
  {
    // Complete takes precedence over failed; if neither flag is set, the result area stays as it
    // was and only the title, names and stats are filled.
    if (this.mTEMPChallengeComplete)
      this.fShowChallengeComplete();
    else if (this.mTEMPChallengeFailed)
      this.fShowChallengeFailed();
    // The title is localized as a time challenge or a score challenge.
    if (this.mTEMPChallengeTime)
      this.fSetChallengeTitle(Localization.Localize("Pause_ChallengeTime"));
    else
      this.fSetChallengeTitle(Localization.Localize("Pause_ChallengeScore"));
    // Fixed names, 00:00 values and the hourglass icon are written here, not values read from a
    // challenge.
    this.fSetChallengerNames("TEMP PLAYER", "TEMP CHALLENGER");
    this.fSetChallengerStat("00:00");
    this.fSetPlayerStat("00:00");
    this.fSetChallengeIcon("guiHourglass");
  }

  private void fShowChallengeComplete()
  {
    this.mChallengePauseWidgets.mChallengeResultContainer.SetActive(true);
    // Moving the stat container to y = 40 makes room for the result container enabled just above;
    // the failed layout uses the same position.
    this.mChallengePauseWidgets.mChallengeStatContainer.transform.localPosition = new Vector3(0.0f, 40f, 0.0f);
    this.mChallengePauseWidgets.mChallengeCompleteMessage.text = Localization.Localize("Pause_ChallengeComplete");
    this.mChallengePauseWidgets.mChallengeDecisionTitle.text = Localization.Localize("Pause_ChallengeBack");
    // Complete shows the back button, while the failed layout shows the retry button; neither
    // method hides the other button.
    this.mChallengePauseWidgets.mChallengeBackButton.SetActive(true);
    this.mChallengePauseWidgets.mChallengeCompleteMessage.font = tGameData.Instance.GetCurrentLanguageFont();
    this.mChallengePauseWidgets.mChallengeDecisionTitle.font = tGameData.Instance.GetCurrentLanguageFont();
  }

  private void fShowChallengeFailed()
  {
    this.mChallengePauseWidgets.mChallengeResultContainer.SetActive(true);
    this.mChallengePauseWidgets.mChallengeStatContainer.transform.localPosition = new Vector3(0.0f, 40f, 0.0f);
    this.mChallengePauseWidgets.mChallengeCompleteMessage.text = Localization.Localize("Pause_ChallengeFailed");
    this.mChallengePauseWidgets.mChallengeDecisionTitle.text = Localization.Localize("Pause_ChallengeRetry");
    this.mChallengePauseWidgets.mChallengeRetryButton.SetActive(true);
    this.mChallengePauseWidgets.mChallengeCompleteMessage.font = tGameData.Instance.GetCurrentLanguageFont();
    this.mChallengePauseWidgets.mChallengeDecisionTitle.font = tGameData.Instance.GetCurrentLanguageFont();
  }

  private void fSetChallengerNames(string playerName, string challengerName)
  {
    this.mChallengePauseWidgets.mChallengerName.text = challengerName;
    this.mChallengePauseWidgets.mPlayerName.text = playerName;
  }

  private void fSetChallengeTitle(string challengeTitle)
  {
    this.mChallengePauseWidgets.mChallengeTitle.text = challengeTitle;
    this.mChallengePauseWidgets.mChallengeTitleDrop.text = challengeTitle;
    this.mChallengePauseWidgets.mChallengeTitle.font = tGameData.Instance.GetCurrentLanguageFont();
    this.mChallengePauseWidgets.mChallengeTitleDrop.font = tGameData.Instance.GetCurrentLanguageFont();
  }

  private void fSetChallengerStat(string challengerStat)
  {
    this.mChallengePauseWidgets.mChallengerChallengeStat.text = challengerStat;
  }

  private void fSetPlayerStat(string playerStat)
  {
    this.mChallengePauseWidgets.mPlayerChallengeStat.text = playerStat;
  }

  private void fSetChallengeIcon(string spriteName)
  {
    this.mChallengePauseWidgets.mChallengeIcon.spriteName = spriteName;
  }

  private void fHighlightPlayer()
  {
    // Only enables the highlight; nothing here turns it off again.
    this.mChallengePauseWidgets.mPlayerHighlight.SetActive(true);
  }

  private void fHighlightChallenger()
  {
    this.mChallengePauseWidgets.mChallengerHighlight.SetActive(true);
  }

  [Serializable]
  public class tWidgets
  {
    public UILabel mLevelLabel;
    public UILabel mLevelLabelDrop;
  }

  [Serializable]
  public class tChallengePauseWidgets
  {
    public UILabel mChallengeTitle;
    public UILabel mChallengeTitleDrop;
    public UILabel mChallengerName;
    public UILabel mChallengerChallengeStat;
    public GameObject mChallengerHighlight;
    public UISprite mChallengeIcon;
    public UILabel mPlayerName;
    public UILabel mPlayerChallengeStat;
    public GameObject mPlayerHighlight;
    public GameObject mChallengeStatContainer;
    public GameObject mChallengeResultContainer;
    public UILabel mChallengeCompleteMessage;
    public UILabel mChallengeDecisionTitle;
    public GameObject mChallengeBackButton;
    public GameObject mChallengeRetryButton;
  }
}
