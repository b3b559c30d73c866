/*
 * Runs the level-complete screen. It reads the finished level's time, gems, stars, Z-coins and
 * score from the game singletons, then plays a staged tally that grants one bonus per met goal and
 * ends with a medal. fBeginLevelCompleteTally starts each stage as a child coroutine and polls
 * that stage's completion flag every frame before moving on. After the last stage it sets
 * mTallyPoints, and Update counts the score up frame by frame while the medal meter fills. When
 * the score is done, Update calls fScoringComplete once, which turns the bonus count into a medal
 * and unlocks the buttons. fSkipTally jumps straight to that final state.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class menuLevelComplete : MonoBehaviour 
{
	private AudioSource mAudioSource = null;
	/// <summary>
	/// Number of bonuses earned, from 0 to 4. Each fAward*Bonus adds one, at most once.
	/// fSetMedalGoal maps 0 to the outline sprite, 1 to bronze, 2 to silver, 3 to gold and 4 to
	/// platinum.
	/// </summary>
	private int mGoalsAchieved = 0;
		
	/// <summary>
	/// Score still to be counted by fCountUpPoints. It starts equal to mTotalPointsEarned and
	/// reaches exactly 0, because each step is never larger than what remains.
	/// </summary>
	private int mPointsToAdd;
	/// <summary>
	/// Final score from the scene. It is written to the label directly when the count reaches zero
	/// or the tally is skipped, so rounding in the steps never shows.
	/// </summary>
	private int mTotalPointsEarned;
	
	/// <summary>
	/// Pause between tally stages, in seconds. The other Timing fields set the wait before each
	/// bonus, after a medal change, and between single star or Z-coin reveals.
	/// </summary>
	[ZedLayout("Timing")][SerializeField] private float mDefaultStageDelay = 0.55f;
	[SerializeField][ZedLayout("Timing")] private float mMedalAwardedDelay = 1.0f;
	[ZedLayout("Timing")][SerializeField] private float mStarAwardedDelay = 0.5f;
	[ZedLayout("Timing")][SerializeField] private float mZCoinAwardedDelay = 0.5f;
	[SerializeField][ZedLayout("Timing")] private float mTimeBonusDelay = 1.0f;
	[ZedLayout("Timing")][SerializeField] private float mGemBonusDelay = 1.0f;
	[ZedLayout("Timing")][SerializeField] private float mStarBonusDelay = 1.0f;
	[SerializeField][ZedLayout("Timing")] private float mZCoinBonusDelay = 1.0f;
	[ZedLayout("Timing")][SerializeField] private float mZCoinDescriptionDelay = 1.0f;

	/// <summary>
	/// fCountUpPoints uses the 1-point step while fewer than this many points remain, the 24-point
	/// step below the medium threshold, and the 103-point step otherwise. Example: 1000 points take
	/// two 103 steps (down to 794), then thirty-three 24 steps (down to 2), then two 1-point steps,
	/// which is 37 frames in all.
	/// </summary>
	[ZedLayout("Thresholds")][SerializeField] private int mSmallPointTallyThreshold = 25;
	[SerializeField][ZedLayout("Thresholds")] private int mMediumPointTallyThreshold = 800;

	private int mSmallPointAdd = 1;
	private int mMediumPointAdd = 24;
	private int mLargePointAdd = 103;

	//----= Level Completion Stuff =----//
	[ZedLayout("Labels")][SerializeField] private UILabel levelCompleteLabel;
	[ZedLayout("Labels")][SerializeField] private UILabel levelCompleteLabelDrop;
	
	//----= Boostables Stuff =----//
	[SerializeField][ZedLayout("Labels")] private UILabel mBoostUnlockedLabel;
	[ZedLayout("Labels")][SerializeField] private UILabel mBoostUnlockedLabelDrop;
	
	/// <summary>
	/// playerGems is the final gem count from the scene. currentGems is the value on the counter
	/// while fCountUpGems animates toward it.
	/// </summary>
	private int playerGems = 0;
	private int currentGems = 0;
	
	/// <summary>
	/// Gem goal for the level. Reaching or passing it earns the gem bonus.
	/// </summary>
	private int mGoalGems;
	//----= Medal Stuff =----//
	
	private bool mTimeTallyComplete = false;
	/// <summary>
	/// Like mTimeTallyComplete, these are set once by the stage coroutines when they finish.
	/// fBeginLevelCompleteTally waits on them, so a stage that never sets its flag holds back every
	/// later stage.
	/// </summary>
	private bool mGemTallyComplete = false;
	private bool mStarTallyComplete = false;
	/// <summary>
	/// Set by Update when the points reach zero. Update needs it before it calls fScoringComplete.
	/// </summary>
	private bool mScoreTallyComplete = false;
	
	[ZedLayout("Labels")][SerializeField] private UILabel levelNameLabel;
	[SerializeField][ZedLayout("Labels")] private UILabel levelNameLabelDrop;
	[ZedLayout("Labels")][SerializeField] private UILabel scoreLabel;
	[ZedLayout("Labels")][SerializeField] private UILabel playerTimeLabel;
	[SerializeField][ZedLayout("Labels")] private UILabel gemCounter;
	
	[ZedLayout("Effects")][SerializeField] private ParticleSystem gemBonusEffect;
	[ZedLayout("Effects")][SerializeField] private ParticleSystem timeBonusEffect;
	[ZedLayout("Effects")][SerializeField] private ParticleSystem starBonusEffect;
	[SerializeField][ZedLayout("Effects")] private ParticleSystem starPickupEffect;
	[SerializeField][ZedLayout("Effects")] private ParticleSystem zCoinBonusEffect;
	[ZedLayout("Effects")][SerializeField] private ParticleSystem mzCoinPickupEffect;
	[ZedLayout("Effects")][SerializeField] private GameObject medalEffectAnchor;
	[ZedLayout("Effects")][SerializeField] private ParticleSystem mBronzeMedalAppearEffect;
	[ZedLayout("Effects")][SerializeField] private ParticleSystem mSilverMedalAppearEffect;
	[SerializeField][ZedLayout("Effects")] private ParticleSystem mGoldMedalAppearEffect;
	[ZedLayout("Effects")][SerializeField] private ParticleSystem mPlatinumMedalAppearEffect;
	[ZedLayout("Effects")][SerializeField] private ParticleSystem mMedalGoalEffect;
	
	[ZedLayout("Containers")][SerializeField] private GameObject bonusTimeContainer;
	[ZedLayout("Containers")][SerializeField] private GameObject bonusGemContainer;
	[ZedLayout("Containers")][SerializeField] private GameObject bonusStarContainer;
	[ZedLayout("Containers")][SerializeField] private GameObject bonusZCoinContainer;
	[SerializeField][ZedLayout("Containers")] private GameObject medalAwardedContainer;
	
	[ZedLayout("Labels")][SerializeField] private UILabel medalAwardedLabel;
	[SerializeField][ZedLayout("Labels")] private UILabel medalAwardedDropLabel;

	[ZedLayout("Sprites")][SerializeField] private UISprite starIndicator1;
	[SerializeField][ZedLayout("Sprites")] private UISprite starIndicator2;
	[SerializeField][ZedLayout("Sprites")] private UISprite starIndicator3;
	
	[ZedLayout("Sprites")][SerializeField] private UISprite medalSprite;
	
	[ZedLayout("Buttons")][SerializeField] private UIButton mButtonReplay;
	[SerializeField][ZedLayout("Buttons")] private UIButton mButtonNext;
	[ZedLayout("Buttons")][SerializeField] private UIButton mFacebookButton;
	[SerializeField][ZedLayout("Buttons")] private UIButton mSkipAllButton;
	
	/// <summary>
	/// Both times are compared by fAchievedTime to decide the time bonus. The player time is read
	/// from the scene again in fCountUpTimePoints and fSkipTally.
	/// </summary>
	private TimeSpan playerCompletionTime;
	private TimeSpan goalCompletionTime;
	
	private int goalTimeMinutes;
	private int goalTimeSeconds;
	private int playerTimeMinutes;
	private int playerTimeSeconds;
	
	private int currentScore;
	
	/// <summary>
	/// The sprite names also serve as medal state. fSetMedalGoal writes one of these, and
	/// fAwardMedal switches on medalSprite.spriteName to choose the label and sound, so the two
	/// must stay matched.
	/// </summary>
	private const string mNoMedalSprite = "medal_bronze_outline";
	private const string mBronzeMedalSprite = "medal_bronze";
	private const string mSilverMedalSprite = "medal_silver";
	private const string mGoldMedalSprite = "medal_gold";
	private const string mPlatinumMedalSprite = "medal_platinum";
	
	private int starsCollected = 0;
	private bool mStarTallyEnabled = false;
	
	/// <summary>
	/// Makes Update call fScoringComplete only once.
	/// </summary>
	private bool mMedalAwarded = false;
	
	private int zCoinsCollected = 0;
	/// <summary>
	/// Whether the Z-coin row is shown and tallied. It is set by fSetLevelStats and also gates the
	/// Z-coin bonus on both the staged path and the skip path.
	/// </summary>
	private bool mZCoinCollection = false;
	[SerializeField][ZedLayout("Containers")] private GameObject mZCoinContainerObject;
	[SerializeField][ZedLayout("Sprites")] private UISprite zCoinIndicator1;
	[SerializeField][ZedLayout("Sprites")] private UISprite zCoinIndicator2;
	[SerializeField][ZedLayout("Sprites")] private UISprite zCoinIndicator3;
	[SerializeField][ZedLayout("Sprites")] private UISprite zCoinIndicator4;
	[SerializeField][ZedLayout("Sprites")] private UISprite zCoinIndicator5;
	private bool mZCoinTallyComplete = false;
	
	[SerializeField][ZedLayout("Sliders")] private UISlider mBronzeSlider;
	[SerializeField][ZedLayout("Sliders")] private UISlider mSilverSlider;
	[SerializeField][ZedLayout("Sliders")] private UISlider mGoldSlider;
	[SerializeField][ZedLayout("Sliders")] private UISlider mPlatinumSlider;
	
	[ZedLayout("Sprites")][SerializeField] private UISprite mBronzeMeterMedal;
	[SerializeField][ZedLayout("Sprites")] private UISprite mSilverMeterMedal;
	[SerializeField][ZedLayout("Sprites")] private UISprite mGoldMeterMedal;
	[ZedLayout("Sprites")][SerializeField] private UISprite mPlatinumMeterMedal;
	
	[ZedLayout("Audio")][SerializeField] private AudioSource mLevelCompleteAudioSource;
	[SerializeField][ZedLayout("Audio")] private AudioClip mLevelCompleteAudioClip;
	
	[ZedLayout("Audio")][SerializeField] private AudioSource mAwardCelebrationAudioSource;
	[ZedLayout("Audio")][SerializeField] private AudioClip mMedalAwardedAudioClip;
	[SerializeField][ZedLayout("Audio")] private AudioClip mMedalSilverAwardedAudioClip;
	[ZedLayout("Audio")][SerializeField] private AudioClip mMedalGoldAwardedAudioClip;
	[SerializeField][ZedLayout("Audio")] private AudioClip mMedalPlatinumAwardedAudioClip;
	
	[ZedLayout("Audio")][SerializeField] private AudioSource mGemTallyAudioSource;
	[ZedLayout("Audio")][SerializeField] private AudioClip mGemTallyAudioClip;
	[SerializeField][ZedLayout("Audio")] private AudioClip mPointAddAudioClip;
	
	[ZedLayout("Audio")][SerializeField] private AudioSource mTimeTallyAudioSource;
	[ZedLayout("Audio")][SerializeField] private AudioClip mTimeTallyAudioClip;
	
	[SerializeField][ZedLayout("Audio")] private AudioSource mStarCelebrationAudioSource;
	[ZedLayout("Audio")][SerializeField] private AudioClip mStarTallyAudioClip;
	[ZedLayout("Audio")][SerializeField] private AudioClip mFinalStarTallyAudioClip;
	[SerializeField][ZedLayout("Audio")] private AudioClip mStarBonusCelebrationAudioClip;
	
	[ZedLayout("Audio")][SerializeField] private AudioSource mZCoinCelebrationAudioSource;
	[SerializeField][ZedLayout("Audio")] private AudioClip mZCoinTallyAudioClip;
	[ZedLayout("Audio")][SerializeField] private AudioClip mFinalZCoinTallyAudioClip;
	
	[SerializeField][ZedLayout("Audio")] private AudioClip mTimeBonusCelebrationAudioClip;
	[SerializeField][ZedLayout("Audio")] private AudioClip mGemBonusCelebrationAudioClip;
	[SerializeField][ZedLayout("Audio")] private AudioClip mZCoinBonusCelebrationAudioClip;
	
	[ZedLayout("Other GameObjects")][SerializeField] private GameObject mZCoinDescriptionMenu;
	[SerializeField][ZedLayout("Other GameObjects")] private GameObject mContainerChallengeSelect;
	[ZedLayout("Other GameObjects")][SerializeField] private GameObject mContainerLevelCompleteStats;
	[SerializeField][ZedLayout("Other GameObjects")] private GameObject mContainerFriendsList;
	
	/// <summary>
	/// True from a medal change in fSetMedalGoal until fMedalAwardDelay clears it after
	/// mMedalAwardedDelay. While it is set, Update holds off fScoringComplete and the star and gem
	/// coroutines hold their next step.
	/// </summary>
	private bool mMedalAwardedPause = false;
	
	/// <summary>
	/// The exit chosen by the player. TransitionMenuEnabled acts on it once the transition menu is
	/// enabled.
	/// </summary>
	private bool mLeaveLevel = false;
	private bool mRestartScene = false;
	/// <summary>
	/// Set by the last step of fBeginLevelCompleteTally. Update counts points only while this is
	/// true.
	/// </summary>
	private bool mTallyPoints = false;
	
	private bool mChallengeSelectVisible = false;
	
	/// <summary>
	/// Set by fSkipTally. It keeps Update from counting points or calling fScoringComplete again,
	/// because fSkipTally does both itself.
	/// </summary>
	private bool mSkipToEnd = false;
	
	/// <summary>
	/// Guards that keep each bonus from raising mGoalsAchieved twice. Skipping partway through a
	/// stage can otherwise award a bonus that was already given.
	/// </summary>
	private bool mTimeBonusReceived = false;
	private bool mGemBonusReceived = false;
	private bool mStarBonusReceived = false;
	private bool mZCoinBonusReceived = false;
	
	private UISlider magicMeter;
	private tLevelStats mCurrLevelInfo;
	
	/// <summary>
	/// The two halves of the "mm:ss/mm:ss" time label. The goal half is fixed once the stats are
	/// set; the player half changes as the time counts up.
	/// </summary>
	private string mPlayerTimeText = "00:00";
	private string mGoalTimeText = "00:00";

	public menuLevelComplete()
	{
	}
	
	#region Actor Setup
	
	/// <summary>
	/// Loads the level's goals and results into fields and resets the time label to 00:00 against
	/// the goal. Times arrive as seconds and become TimeSpans through milliseconds; the goal is
	/// first converted to whole seconds. Example: a goal of 90 shows 00:00/01:30. Minutes and
	/// Seconds are TimeSpan parts, so whole hours are not shown.
	/// </summary>
	public void fSetLevelStats( tLevelStats.tActId actId, tLevelStats.tLevelId levelId )
	{
		mCurrLevelInfo	= tGame.Instance.LevelTable.fGetLevelStats( actId, levelId );
		
		levelNameLabel.text = mCurrLevelInfo.fGetLocalizedTitle();
		levelNameLabelDrop.text = mCurrLevelInfo.fGetLocalizedTitle();
		levelNameLabel.font = tGameData.Instance.GetCurrentLanguageFont();
		levelNameLabelDrop.font = tGameData.Instance.GetCurrentLanguageFont();
		
		playerGems = tGame.Instance.Scene.fGetLevelGemCount();
		mGoalGems = mCurrLevelInfo.GoalGems;
		
		// Seconds are scaled to milliseconds because TimeSpan.FromMilliseconds is used. A level
		// time of 83.4 becomes 1 minute 23 seconds.
		playerCompletionTime = TimeSpan.FromMilliseconds(tGame.Instance.Scene.fGetLevelTime() * 1000);
		goalCompletionTime = TimeSpan.FromMilliseconds(Convert.ToInt32(mCurrLevelInfo.GoalTime) * 1000);
		
		goalTimeMinutes = goalCompletionTime.Minutes;
		goalTimeSeconds = goalCompletionTime.Seconds;
		
		mPlayerTimeText = String.Format("{0:D2}:{1:D2}", 0, 0);
		mGoalTimeText = String.Format("{0:D2}:{1:D2}", goalTimeMinutes, goalTimeSeconds);
		playerTimeLabel.text = mPlayerTimeText + "/" + mGoalTimeText;
		levelCompleteLabel.gameObject.SetActive( true );
		levelCompleteLabelDrop.gameObject.SetActive( true );
		
		// The whole score is queued for counting. Update later drains mPointsToAdd into
		// currentScore.
		mTotalPointsEarned = tGame.Instance.Scene.fGetScoreTotal();
		mPointsToAdd = mTotalPointsEarned;
		
		// Z-coins take part only if the scene reports gold gotten before and the player holds any
		// medal other than cNone on Level_15 of the current act. Otherwise the Z-coin row is
		// hidden and its stage and bonus are skipped.
		tLevelStats.tMedal zCoinsUnlocked = tGame.Instance.Player.fLevelMedal( tGame.Instance.CurrentSceneStats.ActId,  tLevelStats.tLevelId.Level_15 );
		
		if ( tGame.Instance.Scene.fGetHasGottenGoldBefore() && zCoinsUnlocked != tLevelStats.tMedal.cNone)
		{
			mZCoinCollection = true;
			mZCoinContainerObject.SetActive(true);
		}
		else
		{
			mZCoinCollection = false;
			mZCoinContainerObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Loads the stats, locks the buttons until scoring completes, zeroes the score and gem
	/// display, then starts the staged tally. The skip button stays hidden here;
	/// fBeginLevelCompleteTally shows it on its first step.
	/// </summary>
	public void fStartLevelComplete()
	{
		fSetLevelStats( tGame.Instance.CurrentSceneStats.ActId, tGame.Instance.CurrentSceneStats.LevelId );
		fEnableButton( false );
		
		mSkipAllButton.gameObject.SetActive(false);
		scoreLabel.text = "0";
		fSetGemCounter();
				
		StartCoroutine( fBeginLevelCompleteTally() );
	}
	
	/// <summary>
	/// After a lives purchase, marks a restart and asks for the transition menu.
	/// TransitionMenuEnabled then restarts the scene.
	/// </summary>
	public void fPurchaseLivesComplete()
	{
		mRestartScene = true;
		tGame.Instance.MenuFramework.SendMessage( "EnableTransitionMenu", gameObject );
	}
	
	/// <summary>
	/// Unlocks the Replay, Next and Facebook buttons again once the Z-coin description closes.
	/// </summary>
	public void fZCoinDescriptionClosed()
	{
		fEnableButton(true);
	}
	
	public void fConnectToFacebook()
	{
		tGame.Instance.MenuFramework.fLoginToFacebook();	
	}
	
	/// <summary>
	/// Sets the leave flag before anything else, so a later TransitionMenuEnabled loads the level
	/// map. If the scene has an end cutscene, the menu changes to none and the cutscene plays
	/// instead, with no transition message sent from here.
	/// </summary>
	public void fEndLevel()
	{
		mLeaveLevel = true;
		tChartboost.fShowInterstitial("levelFinish");
		if ( tGame.Instance.Scene.fGetEndLevelCutscene() )
		{
			tGame.Instance.MenuFramework.ChangeTo( eMenuID.None );
			tGame.Instance.Scene.fShowCutscene();
		}
		else
		{
			tGame.Instance.MenuFramework.SendMessage( "EnableTransitionMenu", gameObject );
		}
	}
	
	/// <summary>
	/// Switches between the challenge-select panel and the stats panel using
	/// mChallengeSelectVisible.
	/// </summary>
	public void fToggleChallengeSelect()
	{
		if( mChallengeSelectVisible )
		{
			fHideChallengeSelect();
		}
		else
		{
			fShowChallengeSelect();
		}
	}
	
	/// <summary>
	/// The challenge panel and the stats panel are shown one at a time. The friends list is hidden
	/// in both states.
	/// </summary>
	public void fShowChallengeSelect()
	{
		mChallengeSelectVisible = true;
		mContainerChallengeSelect.SetActive(true);
		mContainerFriendsList.SetActive(false);
		mContainerLevelCompleteStats.SetActive(false);
	}
	
	public void fHideChallengeSelect()
	{
		mChallengeSelectVisible = false;
		mContainerChallengeSelect.SetActive(false);
		mContainerFriendsList.SetActive(false);
		mContainerLevelCompleteStats.SetActive(true);
	}
	
	public void fShowFriendsList()
	{
		
	}
	
	public void fHideFriendsList()
	{
		
	}
	
	/// <summary>
	/// Resets every bonus container, meter medal, slider and indicator to its empty look before
	/// Start fills them in. mAudioSource is the AudioSource on this same object; the point tally
	/// and the gem bonus sound share it.
	/// </summary>
	protected void Awake()
	{
		mAudioSource = gameObject.GetComponent( typeof( AudioSource ) ) as AudioSource;

		bonusGemContainer.SetActive( false );
		bonusStarContainer.SetActive( false );
		bonusTimeContainer.SetActive( false );
		bonusZCoinContainer.SetActive( false );
		medalAwardedContainer.SetActive( false );

		mBronzeMeterMedal.gameObject.SetActive ( false );
		mSilverMeterMedal.gameObject.SetActive ( false );
		mGoldMeterMedal.gameObject.SetActive ( false );
		mPlatinumMeterMedal.gameObject.SetActive ( false );

		mBronzeSlider.sliderValue = 0f;
		mSilverSlider.sliderValue = 0f;
		mGoldSlider.sliderValue = 0f;
		mPlatinumSlider.sliderValue = 0f;

		starIndicator1.spriteName = "guiStar_outline";
		starIndicator2.spriteName = "guiStar_outline";
		starIndicator3.spriteName = "guiStar_outline";
		zCoinIndicator1.spriteName = "guiZcoinOutline";
		zCoinIndicator2.spriteName = "guiZcoinOutline";
		zCoinIndicator3.spriteName = "guiZcoinOutline";
		zCoinIndicator4.spriteName = "guiZcoinOutline";
		zCoinIndicator5.spriteName = "guiZcoinOutline";
	}
	
	/// <summary>
	/// Reads the Z-coin count before the tally coroutine starts, because the Z-coin stage and
	/// fSkipTally rely on it. The boost-unlocked labels stay visible only when some boost is
	/// unlocked for this act and level.
	/// </summary>
	protected void Start()
	{
		zCoinsCollected = tGame.Instance.Scene.fGetZCoinCollected();
		
		if( mLevelCompleteAudioSource && mLevelCompleteAudioClip )
		{
			mLevelCompleteAudioSource.clip = mLevelCompleteAudioClip;
			mLevelCompleteAudioSource.Play();
		}

		if ( !tGame.Instance.MiscTable.fAnyBoostUnlocked(tGame.Instance.CurrentSceneStats.ActId, tGame.Instance.CurrentSceneStats.LevelId ) )
		{
			mBoostUnlockedLabel.gameObject.SetActive( false );
			mBoostUnlockedLabelDrop.gameObject.SetActive( false );
		}
		fStartLevelComplete();
	}
	#endregion
	
	/// <summary>
	/// Counts the score one step per frame while mTallyPoints is set. When nothing remains, it
	/// writes the exact total and marks the score done. On a later frame, once no medal pause is
	/// active, it calls fScoringComplete a single time.
	/// </summary>
	protected void Update()
	{
		if( !mSkipToEnd )
		{
			if( mTallyPoints )
			{
				// A total of 0 or less skips counting entirely and shows the total at once.
				if( mPointsToAdd > 0 )
				{
					fCountUpPoints();
				}
				else
				{
					scoreLabel.text = mTotalPointsEarned.ToString();
					mScoreTallyComplete = true;
					mTallyPoints = false;
				}
			}
			else if( !mMedalAwardedPause && mScoreTallyComplete && !mMedalAwarded )
			{
				mMedalAwarded = true;
				fScoringComplete();
			}
		}
	}
	
	#region TransitionMenu
	/// <summary>
	/// Acts on whichever exit flag was set before EnableTransitionMenu was sent. If both are set,
	/// leaving takes priority over restarting.
	/// </summary>
	protected void TransitionMenuEnabled()
	{
		if ( mLeaveLevel )
		{
			tGame.Instance.fLoadScene( "LevelMap" );
		}
		else if( mRestartScene )
		{
			tGame.Instance.fRestartScene();
		}
	}
	#endregion
	
	#region Meter Stuff
	
	/// <summary>
	/// Maps currentScore onto four stacked sliders using the medal thresholds of the current scene.
	/// It is called after every score step in AddScore.
	/// </summary>
	private void fSetMeterValue()
	{
		int bronzeThreshold = tGame.Instance.CurrentSceneStats.fGetBronzeThreshold();
		int silverThreshold = tGame.Instance.CurrentSceneStats.fCalculateSilverThreshold();
		int goldThreshold = tGame.Instance.CurrentSceneStats.fCalculateGoldThreshold();
		int platinumThreshold = tGame.Instance.CurrentSceneStats.fCalculatePlatinumThreshold();

		// Each range fills one slider as a fraction of its own band, and entering a band shows the
		// meter medal of the band below it. Example: with bronze 1000, silver 2000 and a score of
		// 1500, bronze is full, silver is (1500-1000)/(2000-1000) = 0.5, and the bronze meter
		// medal appears.
		if( currentScore <= bronzeThreshold )
		{
			mBronzeSlider.sliderValue = (float)currentScore / (float)bronzeThreshold;
		}
		else if( currentScore <= silverThreshold )
		{
			mBronzeMeterMedal.gameObject.SetActive ( true );
			mBronzeSlider.sliderValue = 1f;
			mSilverSlider.sliderValue = (float)( currentScore - bronzeThreshold ) / (float)( silverThreshold - bronzeThreshold );
		}
		else if( currentScore <= goldThreshold )
		{
			mSilverMeterMedal.gameObject.SetActive ( true );
			mBronzeSlider.sliderValue = 1f;
			mSilverSlider.sliderValue = 1f;
			mGoldSlider.sliderValue = (float)( currentScore - silverThreshold ) / (float)( goldThreshold - silverThreshold );
		}
		else if( currentScore <= platinumThreshold )
		{
			mGoldMeterMedal.gameObject.SetActive ( true );
			mBronzeSlider.sliderValue = 1f;
			mSilverSlider.sliderValue = 1f;
			mGoldSlider.sliderValue = 1f;
			mPlatinumSlider.sliderValue = (float)( currentScore - goldThreshold ) / (float)( platinumThreshold - goldThreshold );
		}
		else
		{
			// Above the platinum threshold, every slider is full and the platinum meter medal
			// shows.
			mBronzeSlider.sliderValue = 1f;
			mSilverSlider.sliderValue = 1f;
			mGoldSlider.sliderValue = 1f;
			mPlatinumSlider.sliderValue = 1f;
			mPlatinumMeterMedal.gameObject.SetActive ( true );
		}
	}
	
	#endregion
	
	#region Medal Scoring Stuff
	
	/// <summary>
	/// Sets the medal sprite for mGoalsAchieved. Only when the sprite actually changes does it
	/// start the medal pause and spawn the appear effect one unit nearer the camera than the anchor
	/// (z minus 1), so a repeat call for the same count does nothing. Counts above 4 leave the
	/// sprite as it is.
	/// </summary>
	private void fSetMedalGoal()
	{	
		if( mGoalsAchieved == 0 )
		{
			medalSprite.spriteName = mNoMedalSprite;
		}
		else if( mGoalsAchieved == 1 )
		{
			if( medalSprite.spriteName != mBronzeMedalSprite )
			{
				medalSprite.spriteName = mBronzeMedalSprite;
				mMedalAwardedPause = true;
				StartCoroutine( fMedalAwardDelay() );
				if( mBronzeMedalAppearEffect )
				{
					Instantiate( mBronzeMedalAppearEffect, new Vector3( medalEffectAnchor.transform.position.x, medalEffectAnchor.transform.position.y, medalEffectAnchor.transform.position.z - 1f ), Quaternion.identity );
				}
			}
		}
		else if( mGoalsAchieved == 2 )
		{
			if( medalSprite.spriteName != mSilverMedalSprite )
			{
				medalSprite.spriteName = mSilverMedalSprite;
				mMedalAwardedPause = true;
				StartCoroutine( fMedalAwardDelay() );
				if( mSilverMedalAppearEffect )
				{
					Instantiate( mSilverMedalAppearEffect, new Vector3( medalEffectAnchor.transform.position.x, medalEffectAnchor.transform.position.y, medalEffectAnchor.transform.position.z - 1f ), Quaternion.identity );
				}
			}
		}
		else if( mGoalsAchieved == 3 )
		{
			if( medalSprite.spriteName != mGoldMedalSprite )
			{
				medalSprite.spriteName = mGoldMedalSprite;
				mMedalAwardedPause = true;
				StartCoroutine( fMedalAwardDelay() );
				if( mGoldMedalAppearEffect )
				{
					Instantiate( mGoldMedalAppearEffect, new Vector3( medalEffectAnchor.transform.position.x, medalEffectAnchor.transform.position.y, medalEffectAnchor.transform.position.z - 1f ), Quaternion.identity );
				}
			}
		}
		else if( mGoalsAchieved == 4 )
		{
			if( medalSprite.spriteName != mPlatinumMedalSprite )
			{
				medalSprite.spriteName = mPlatinumMedalSprite;
				mMedalAwardedPause = true;
				StartCoroutine( fMedalAwardDelay() );
				if( mPlatinumMedalAppearEffect )
				{
					Instantiate( mPlatinumMedalAppearEffect, new Vector3( medalEffectAnchor.transform.position.x, medalEffectAnchor.transform.position.y, medalEffectAnchor.transform.position.z - 1f ), Quaternion.identity );
				}
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Removes one step from mPointsToAdd and adds the same amount to the shown score, with the
	/// step size chosen by what remains (see the thresholds). Both tally sounds start only when
	/// their source is silent, so the calls made every frame do not restart them.
	/// </summary>
	private void fCountUpPoints()
	{
		if( mPointsToAdd < mSmallPointTallyThreshold )
		{
			mPointsToAdd -= mSmallPointAdd;
			AddScore( mSmallPointAdd );
		}
		else if( mPointsToAdd < mMediumPointTallyThreshold )
		{
			mPointsToAdd -= mMediumPointAdd;
			AddScore( mMediumPointAdd );
		}
		else
		{
			mPointsToAdd -= mLargePointAdd;
			AddScore( mLargePointAdd );
		}
		
		if( mAudioSource && mPointAddAudioClip )
		{
			if( !mAudioSource.isPlaying )
			{
				mAudioSource.clip = mPointAddAudioClip;
				mAudioSource.Play();
			}
		}
		
		if( mGemTallyAudioSource && mGemTallyAudioClip )
		{
			if( !mGemTallyAudioSource.isPlaying )
			{
				mGemTallyAudioSource.clip = mGemTallyAudioClip;
				mGemTallyAudioSource.Play();
			}
		}
	}
	
	/// <summary>
	/// Final step of scoring. It hides the skip button, shows the medal and its label through
	/// fAwardMedal, and leaves the buttons enabled in either branch.
	/// </summary>
	private void fScoringComplete()
	{
		mSkipAllButton.gameObject.SetActive(false);
		fAwardMedal();
		
		if ( !tGame.Instance.Scene.fGetHasGottenGoldBefore() && mGoalsAchieved >= 3)
		{
			fEnableButton( true );
		}
		else
		{
			fEnableButton( true );
		}
	}
	
	/// <summary>
	/// Assigning the clip and calling Play restarts the shared award source. A celebration sound
	/// still playing on it is cut off by the next one.
	/// </summary>
	private void fPlayAwardCelebrationSFX( AudioClip celebrationAudioClip )
	{
		if( mAwardCelebrationAudioSource && celebrationAudioClip )
		{
			mAwardCelebrationAudioSource.clip = celebrationAudioClip;
			mAwardCelebrationAudioSource.Play();
		}
	}
	
	private void fPlayStarCelebrationSFX( AudioClip celebrationAudioClip )
	{
		if( mStarCelebrationAudioSource && celebrationAudioClip )
		{
			mStarCelebrationAudioSource.clip = celebrationAudioClip;
			mStarCelebrationAudioSource.Play();
		}
	}
	
	private void fPlayZCoinCelebrationSFX( AudioClip celebrationAudioClip )
	{
		if( mZCoinCelebrationAudioSource && celebrationAudioClip )
		{
			mZCoinCelebrationAudioSource.clip = celebrationAudioClip;
			mZCoinCelebrationAudioSource.Play();
		}
	}
	
	/// <summary>
	/// Shows the animated gem value against the goal, for example "12/40".
	/// </summary>
	private void fSetGemCounter()
	{
		gemCounter.text = currentGems + "/" + mGoalGems;
	}
	
	/// <summary>
	/// When the player is out of magic, opens the lives purchase menu for this object. Otherwise it
	/// marks a restart and asks for the transition menu right away.
	/// </summary>
	private void fCheckRestartLevel()
	{
		if( tGame.Instance.Player.PlayerState.OutOfMagic )
		{
			tGame.Instance.MenuFramework.fShowMiniLivesPurchaseMenu( gameObject, eMiniLivesMode.Play, true );
		}
		else
		{
			mRestartScene = true;
			tGame.Instance.MenuFramework.SendMessage( "EnableTransitionMenu", gameObject );
		}
	}
	
	private void fCheckPlayerTime()
	{
		if( fAchievedTime() )
		{
			fAwardTimeBonus();
		}
	}

	/// <summary>
	/// Every score change passes through here, so the label and the medal meter always match
	/// currentScore.
	/// </summary>
	private void AddScore( int scoreToAdd )
	{
		currentScore += scoreToAdd;
		scoreLabel.text = currentScore.ToString();
		fSetMeterValue();
	}
	
	/// <summary>
	/// Picks the medal first, so the switch below reads the sprite that fSetMedalGoal just chose.
	/// Any sprite other than the four medal names, including the outline, gives the no-medal text
	/// and no sound.
	/// </summary>
	private void fAwardMedal()
	{		
		fSetMedalGoal();
		
		medalAwardedContainer.SetActive( true );
		medalAwardedLabel.font = tGameData.Instance.GetCurrentLanguageFont();
		medalAwardedDropLabel.font = tGameData.Instance.GetCurrentLanguageFont();
		
		switch( medalSprite.spriteName )
		{
		case mBronzeMedalSprite:
			medalAwardedLabel.text = Localization.Localize("LevelComplete_BronzeAwarded");
			medalAwardedDropLabel.text = Localization.Localize("LevelComplete_BronzeAwarded");
			fPlayAwardCelebrationSFX( mMedalAwardedAudioClip );
			break;
		case mSilverMedalSprite:
			medalAwardedLabel.text = Localization.Localize("LevelComplete_SilverAwarded");
			medalAwardedDropLabel.text = Localization.Localize("LevelComplete_SilverAwarded");
			fPlayAwardCelebrationSFX( mMedalSilverAwardedAudioClip );
			break;
		case mGoldMedalSprite:
			medalAwardedLabel.text = Localization.Localize("LevelComplete_GoldAwarded");
			medalAwardedDropLabel.text = Localization.Localize("LevelComplete_GoldAwarded");
			fPlayAwardCelebrationSFX( mMedalGoldAwardedAudioClip );
			break;
		case mPlatinumMedalSprite:
			medalAwardedLabel.text = Localization.Localize("LevelComplete_PlatinumAwarded");
			medalAwardedDropLabel.text = Localization.Localize("LevelComplete_PlatinumAwarded");
			fPlayAwardCelebrationSFX( mMedalPlatinumAwardedAudioClip );
			break;
		default:
			medalAwardedLabel.text = Localization.Localize("LevelComplete_NoMedalAwarded");
			medalAwardedDropLabel.text = Localization.Localize("LevelComplete_NoMedalAwarded");
			break;
		}
		
		if( mMedalGoalEffect )
		{
			Instantiate( mMedalGoalEffect, new Vector3( medalAwardedLabel.transform.position.x, medalAwardedLabel.transform.position.y, medalAwardedLabel.transform.position.z - 1f ), Quaternion.identity );
		}
	}
	
	#region Button Stuff
	
	/// <summary>
	/// Only the Replay, Next and Facebook buttons are switched here. The skip button is shown and
	/// hidden separately.
	/// </summary>
	private void fEnableButton( bool enable )
	{
		mButtonReplay.isEnabled = enable;
		mButtonNext.isEnabled = enable;
		mFacebookButton.isEnabled = enable;
	}
	
	#endregion
	
	#region Skip Tally Stuff
	
	/// <summary>
	/// Jumps to the end state. It stops every coroutine on this object, including any running
	/// fMedalAwardDelay, then writes the final score, time, gems, stars and Z-coins at once and
	/// grants any bonus not yet given. The Received flags stop bonuses already awarded by a stage
	/// from counting twice before the medal is chosen.
	/// </summary>
	private void fSkipTally()
	{
		mSkipToEnd = true;
		mSkipAllButton.gameObject.SetActive(false);
		StopAllCoroutines();
			
		scoreLabel.text = mTotalPointsEarned.ToString();
		// The player time is read again here, because the skip may come before fCountUpTimePoints
		// has set it.
		playerCompletionTime = TimeSpan.FromMilliseconds( tGame.Instance.Scene.fGetLevelTime() * 1000 );
		playerTimeMinutes = playerCompletionTime.Minutes;
		playerTimeSeconds = playerCompletionTime.Seconds;
		mPlayerTimeText = String.Format("{0:D2}:{1:D2}", playerTimeMinutes, playerTimeSeconds);
		playerTimeLabel.text = mPlayerTimeText + "/" + mGoalTimeText;
		
		if( fAchievedTime() )
		{
			fCheckPlayerTime();
		}
		
		gemCounter.text = playerGems + "/" + mGoalGems;
		
		if( playerGems >= mGoalGems)
		{
			fAwardGemBonus();
		}
		
		if( tGame.Instance.Scene.fGetStar1Collected() )
		{
			starsCollected++;
			starIndicator1.spriteName = "guiStar";
			if( starPickupEffect )
			{
				Instantiate( starPickupEffect, new Vector3( starIndicator1.transform.position.x, starIndicator1.transform.position.y, starIndicator1.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		if( tGame.Instance.Scene.fGetStar2Collected() )
		{
			starsCollected++;
			starIndicator2.spriteName = "guiStar";
			if( starPickupEffect )
			{
				Instantiate( starPickupEffect, new Vector3( starIndicator2.transform.position.x, starIndicator2.transform.position.y, starIndicator2.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		if( tGame.Instance.Scene.fGetStar3Collected() )
		{
			starsCollected++;
			starIndicator3.spriteName = "guiStar";
			if( starPickupEffect )
			{
				Instantiate( starPickupEffect, new Vector3( starIndicator3.transform.position.x, starIndicator3.transform.position.y, starIndicator3.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		if( tGame.Instance.Scene.fGetStar1Collected() && tGame.Instance.Scene.fGetStar2Collected() && tGame.Instance.Scene.fGetStar3Collected() )
		{
			fAwardStarBonus();
		}
		
		// The five indicators fill in order, one for each coin collected, up to five.
		if( zCoinsCollected >= 1 )
		{
			zCoinIndicator1.spriteName = "guiZcoin";
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator1.transform.position.x, zCoinIndicator1.transform.position.y, zCoinIndicator1.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		if( zCoinsCollected >= 2 )
		{
			zCoinIndicator2.spriteName = "guiZcoin";
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator2.transform.position.x, zCoinIndicator2.transform.position.y, zCoinIndicator2.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		if( zCoinsCollected >= 3 )
		{
			zCoinIndicator3.spriteName = "guiZcoin";
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator3.transform.position.x, zCoinIndicator3.transform.position.y, zCoinIndicator3.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		if( zCoinsCollected >= 4 )
		{
			zCoinIndicator4.spriteName = "guiZcoin";
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator4.transform.position.x, zCoinIndicator4.transform.position.y, zCoinIndicator4.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		if( zCoinsCollected == 5 )
		{
			zCoinIndicator5.spriteName = "guiZcoin";
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator5.transform.position.x, zCoinIndicator5.transform.position.y, zCoinIndicator5.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		// Same rule as the staged path: the bonus needs Z-coins enabled and exactly
		// tScoreCalculator.cStandardNumberOfZCoins coins.
		if( mZCoinCollection && zCoinsCollected == tScoreCalculator.cStandardNumberOfZCoins )
		{
			fAwardZCoinBonus();
		}
		
		fAwardMedal();
		fScoringComplete();
	}
	
	#endregion
	
	/// <summary>
	/// The goal is met when the goal seconds are at least the player's whole seconds, with the
	/// fraction dropped. Example: goal 90 and time 90.7 gives floor 90, so the goal is met; a time
	/// of 91.0 fails.
	/// </summary>
	private bool fAchievedTime()
	{
		return goalCompletionTime.TotalSeconds >= Math.Floor( playerCompletionTime.TotalSeconds );
	}
	
	/// <summary>
	/// Runs the stages in a fixed order: time, gems, stars, Z-coins, then points. Each stage starts
	/// its own coroutine and waits frame by frame on its completion flag, then waits the bonus
	/// delay and grants the bonus if its goal is met. Stages with nothing to show are skipped along
	/// with their trailing delay.
	/// </summary>
	private IEnumerator fBeginLevelCompleteTally()
	{	
		mSkipAllButton.gameObject.SetActive(true);
		yield return new WaitForSeconds( mDefaultStageDelay );
		
		StartCoroutine( fCountUpTimePoints() );
		
		while( !mTimeTallyComplete )
		{
			yield return null;
		}
		
		if( fAchievedTime() )
		{
			yield return new WaitForSeconds( mTimeBonusDelay );
			fCheckPlayerTime();
		}
		
		yield return new WaitForSeconds( mDefaultStageDelay );
		
		// With no gems the gem stage and its bonus are skipped. In this path a gem goal of 0 is
		// never granted.
		if( playerGems > 0 )
		{
			StartCoroutine( fCountUpGems() );
			while( !mGemTallyComplete )
			{
				yield return null;
			}
			
			if( playerGems >= mGoalGems)
			{
				yield return new WaitForSeconds( mGemBonusDelay );
				fAwardGemBonus();
			}
			
			yield return new WaitForSeconds( mDefaultStageDelay );
		}
		
		// The star stage runs if any star was collected. Its bonus needs all three.
		if( tGame.Instance.Scene.fGetStar1Collected() || tGame.Instance.Scene.fGetStar2Collected() || tGame.Instance.Scene.fGetStar3Collected() )
		{
			StartCoroutine( fShowStarsCollected() );
			while( !mStarTallyComplete )
			{
				yield return null;
			}
			
			if( tGame.Instance.Scene.fGetStar1Collected() && tGame.Instance.Scene.fGetStar2Collected() && tGame.Instance.Scene.fGetStar3Collected() )
			{
				yield return new WaitForSeconds( mStarBonusDelay );
				fAwardStarBonus();
			}
			
			yield return new WaitForSeconds( mDefaultStageDelay );
		}
		
		if( mZCoinCollection && zCoinsCollected > 0 )
		{
			StartCoroutine( fShowCoinsCollected() );
			while( !mZCoinTallyComplete )
			{
				yield return null;
			}
			
			if( zCoinsCollected == tScoreCalculator.cStandardNumberOfZCoins )
			{
				yield return new WaitForSeconds( mZCoinBonusDelay );
				fAwardZCoinBonus();
			}
			
			yield return new WaitForSeconds( mDefaultStageDelay );
		}
		
		// Hands control to Update, which counts the points.
		mTallyPoints = true;
	}
	
	/// <summary>
	/// Ends the medal pause after mMedalAwardedDelay seconds. Stopping this coroutine early would
	/// leave the pause set.
	/// </summary>
	private IEnumerator fMedalAwardDelay()
	{
		yield return new WaitForSeconds( mMedalAwardedDelay );
		mMedalAwardedPause = false;
	}
	
	/// <summary>
	/// Steps the gem counter toward playerGems, one step per frame. It adds 23 while more than 100
	/// remain, 13 while more than 24 remain, and 1 after that, so it never passes the target.
	/// Example: 150 gems go 23, 46, 69, then 82, 95, 108, 121, 134, then sixteen single steps,
	/// which is 24 frames.
	/// </summary>
	private IEnumerator fCountUpGems()
	{
		while( currentGems < playerGems )
		{
			// During a medal pause it yields one extra frame, then still takes this step.
			if( mMedalAwardedPause )
			{
				yield return null;
			}
			
			if( playerGems - currentGems > 100 )
			{
				currentGems += 23;
			}
			else if ( playerGems - currentGems > 24 )
			{
				currentGems += 13;
			}
			else
			{
				currentGems++;
			}
			fSetGemCounter();
			
			if( mGemTallyAudioSource && mGemTallyAudioClip )
			{
				if( !mGemTallyAudioSource.isPlaying )
				{
					mGemTallyAudioSource.clip = mGemTallyAudioClip;
					mGemTallyAudioSource.Play();
				}
			}
			
			yield return null;
		}
		
		// Writes the exact final value and releases the waiting stage coroutine.
		gemCounter.text = playerGems + "/" + mGoalGems;
		mGemTallyComplete = true;
	}
	
	/// <summary>
	/// Counts the displayed player time up from 00:00 when the time goal was met. Whole minutes are
	/// counted first, then the leftover seconds one per frame. If the goal was missed, it shows the
	/// final time at once. Either way it ends by writing the exact time and setting
	/// mTimeTallyComplete.
	/// </summary>
	private IEnumerator fCountUpTimePoints()
	{	
		playerCompletionTime = TimeSpan.FromMilliseconds( tGame.Instance.Scene.fGetLevelTime() * 1000 );
		playerTimeMinutes = playerCompletionTime.Minutes;
		playerTimeSeconds = playerCompletionTime.Seconds;
		int seconds, minutes;
		seconds = minutes = 0;
		
		if( fAchievedTime() )
		{
			while( minutes < playerTimeMinutes )
			{
				while( seconds < 60 )
				{
					int minutesRemaining;
					
					minutesRemaining = playerTimeMinutes - minutes;
					
					// Seconds advance faster while more minutes remain. Example: for 2:15, minute
					// 0 steps by 3 (20 frames), minute 1 steps by 2 (30 frames), then the 15
					// leftover seconds step by 1.
					if( minutesRemaining > 1 )
					{
						seconds += 3;
					}
					else if( minutesRemaining > 0 )
					{
						seconds += 2;
					}
					else
					{
						seconds++;
					}
					
					mPlayerTimeText = String.Format("{0:D2}:{1:D2}", minutes, seconds);
					playerTimeLabel.text = mPlayerTimeText + "/" + mGoalTimeText;
					
					// The tick sound starts only when the source is silent, so it loops for the
					// length of the count without restarting every frame.
					if( mTimeTallyAudioSource )
					{
						if( !mTimeTallyComplete )
						{
							if( !mTimeTallyAudioSource.isPlaying )
							{
								mTimeTallyAudioSource.clip = mTimeTallyAudioClip;
								mTimeTallyAudioSource.Play();
							}
						}
					}
					
					yield return null;
				}
				
				seconds = 0;
				minutes++;
				
				if( mTimeTallyAudioSource )
				{
					if( !mTimeTallyComplete )
					{
						if( !mTimeTallyAudioSource.isPlaying )
						{
							mTimeTallyAudioSource.clip = mTimeTallyAudioClip;
							mTimeTallyAudioSource.Play();
						}
					}
				}
				
				yield return null;
			}
			
			while( seconds < playerTimeSeconds )
			{
				seconds++;
				
				mPlayerTimeText = String.Format("{0:D2}:{1:D2}", minutes, seconds);
				playerTimeLabel.text = mPlayerTimeText + "/" + mGoalTimeText;
				
				if( mTimeTallyAudioSource )
				{
					if( !mTimeTallyComplete )
					{
						if( !mTimeTallyAudioSource.isPlaying )
						{
							mTimeTallyAudioSource.clip = mTimeTallyAudioClip;
							mTimeTallyAudioSource.Play();
						}
					}
				}

				yield return null;
			}
		}
		
		// The exact minutes and seconds from the scene replace whatever the counting loop left on
		// the label.
		mPlayerTimeText = String.Format("{0:D2}:{1:D2}", playerTimeMinutes, playerTimeSeconds);
		playerTimeLabel.text = mPlayerTimeText + "/" + mGoalTimeText;
		mTimeTallyComplete = true;
	}
	
	/// <summary>
	/// Reveals the three stars in order, mStarAwardedDelay apart, and holds while a medal pause is
	/// active between reveals. starsCollected is counted again from zero here. The third star plays
	/// the final-star clip instead of the normal one.
	/// </summary>
	private IEnumerator fShowStarsCollected()
	{
		starsCollected = 0;
		if( tGame.Instance.Scene.fGetStar1Collected() )
		{
			starsCollected++;
			starIndicator1.spriteName = "guiStar";
			
			fPlayStarCelebrationSFX( mStarTallyAudioClip );
			
			if( starPickupEffect )
			{
				Instantiate( starPickupEffect, new Vector3( starIndicator1.transform.position.x, starIndicator1.transform.position.y, starIndicator1.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		yield return new WaitForSeconds( mStarAwardedDelay );
		
		while( mMedalAwardedPause )
		{
			yield return null;
		}
		
		if( tGame.Instance.Scene.fGetStar2Collected() )
		{
			starsCollected++;
			starIndicator2.spriteName = "guiStar";
			
			fPlayStarCelebrationSFX( mStarTallyAudioClip );
			
			if( starPickupEffect )
			{
				Instantiate( starPickupEffect, new Vector3( starIndicator2.transform.position.x, starIndicator2.transform.position.y, starIndicator2.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		yield return new WaitForSeconds( mStarAwardedDelay );
		
		while( mMedalAwardedPause )
		{
			yield return null;
		}
		
		if( tGame.Instance.Scene.fGetStar3Collected() )
		{
			starsCollected++;
			starIndicator3.spriteName = "guiStar";
			
			fPlayStarCelebrationSFX( mFinalStarTallyAudioClip );
			
			if( starPickupEffect )
			{
				Instantiate( starPickupEffect, new Vector3( starIndicator3.transform.position.x, starIndicator3.transform.position.y, starIndicator3.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		mStarTallyComplete = true;
	}
	
	/// <summary>
	/// Reveals up to five Z-coins. It always waits mZCoinAwardedDelay four times, even for coins
	/// that were not collected, so this stage has a fixed length. The fifth coin plays the final
	/// clip.
	/// </summary>
	private IEnumerator fShowCoinsCollected()
	{
		if( zCoinsCollected >= 1 )
		{
			zCoinIndicator1.spriteName = "guiZcoin";
			
			fPlayZCoinCelebrationSFX( mZCoinTallyAudioClip );
			
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator1.transform.position.x, zCoinIndicator1.transform.position.y, zCoinIndicator1.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		yield return new WaitForSeconds( mZCoinAwardedDelay );
		
		if( zCoinsCollected >= 2 )
		{
			zCoinIndicator2.spriteName = "guiZcoin";
			
			fPlayZCoinCelebrationSFX( mZCoinTallyAudioClip );
			
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator2.transform.position.x, zCoinIndicator2.transform.position.y, zCoinIndicator2.transform.position.z - 1f ), Quaternion.identity );
			}
		}

		yield return new WaitForSeconds( mZCoinAwardedDelay );
		
		if( zCoinsCollected >= 3 )
		{
			zCoinIndicator3.spriteName = "guiZcoin";
			
			fPlayZCoinCelebrationSFX( mZCoinTallyAudioClip );
			
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator3.transform.position.x, zCoinIndicator3.transform.position.y, zCoinIndicator3.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		yield return new WaitForSeconds( mZCoinAwardedDelay );
		
		if( zCoinsCollected >= 4 )
		{
			zCoinIndicator4.spriteName = "guiZcoin";
			
			fPlayZCoinCelebrationSFX( mZCoinTallyAudioClip );
			
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator4.transform.position.x, zCoinIndicator4.transform.position.y, zCoinIndicator4.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		yield return new WaitForSeconds( mZCoinAwardedDelay );
		
		if( zCoinsCollected == 5 )
		{
			zCoinIndicator5.spriteName = "guiZcoin";
			
			fPlayZCoinCelebrationSFX( mFinalZCoinTallyAudioClip );
			
			if( mzCoinPickupEffect )
			{
				Instantiate( mzCoinPickupEffect, new Vector3( zCoinIndicator5.transform.position.x, zCoinIndicator5.transform.position.y, zCoinIndicator5.transform.position.z - 1f ), Quaternion.identity );
			}
		}
		
		mZCoinTallyComplete = true;
	}
	
	/// <summary>
	/// Shows the Z-coin description menu after mZCoinDescriptionDelay. Closing it is expected to
	/// call fZCoinDescriptionClosed, which unlocks the buttons.
	/// </summary>
	private IEnumerator fShowZCoinDescription()
	{	
		yield return new WaitForSeconds( mZCoinDescriptionDelay );
		mZCoinDescriptionMenu.SetActive(true);
	}
	
	/// <summary>
	/// The bonus is granted once: it raises mGoalsAchieved, shows its container, spawns the effect
	/// just in front of the container, and plays the award sound. The other three fAward*Bonus
	/// methods follow the same pattern.
	/// </summary>
	private void fAwardTimeBonus()
	{
		if( !mTimeBonusReceived )
		{
			mTimeBonusReceived = true;
			mGoalsAchieved++;
			
			bonusTimeContainer.SetActive( true );
	
			if( timeBonusEffect )
			{
				Instantiate( timeBonusEffect, new Vector3( bonusTimeContainer.transform.position.x, bonusTimeContainer.transform.position.y, bonusTimeContainer.transform.position.z - 1f ), Quaternion.identity );
			}
		
			fPlayAwardCelebrationSFX( mTimeBonusCelebrationAudioClip );
		}
	}
	
	private void fAwardGemBonus()
	{
		if( !mGemBonusReceived )
		{
			mGemBonusReceived = true;
			mGoalsAchieved++;
			
			bonusGemContainer.SetActive( true );
			
			if( gemBonusEffect )
			{
				Instantiate( gemBonusEffect, new Vector3( bonusGemContainer.transform.position.x, bonusGemContainer.transform.position.y, bonusGemContainer.transform.position.z - 1f ), Quaternion.identity );
			}
			
			// Unlike the other bonuses, this sound uses mAudioSource, the source shared with the
			// point-add clip, rather than the award source.
			if( mAudioSource && mGemBonusCelebrationAudioClip )
			{
				mAudioSource.clip = mGemBonusCelebrationAudioClip;
				mAudioSource.Play();
			}
		}
	}
	
	private void fAwardStarBonus()
	{
		if( !mStarBonusReceived )
		{
			mStarBonusReceived = true;
			mGoalsAchieved++;
			
			bonusStarContainer.SetActive( true );
			
			if( starBonusEffect )
			{
				Instantiate( starBonusEffect, new Vector3( bonusStarContainer.transform.position.x, bonusStarContainer.transform.position.y, bonusStarContainer.transform.position.z - 1f ), Quaternion.identity );
			}
			
			fPlayAwardCelebrationSFX( mStarBonusCelebrationAudioClip );
		}
	}
	
	private void fAwardZCoinBonus()
	{
		if( !mZCoinBonusReceived )
		{
			mZCoinBonusReceived = true;
			mGoalsAchieved++;
			
			bonusZCoinContainer.SetActive( true );
			
			if( zCoinBonusEffect )
			{
				Instantiate( zCoinBonusEffect, new Vector3( bonusZCoinContainer.transform.position.x, bonusZCoinContainer.transform.position.y, bonusZCoinContainer.transform.position.z - 1f ), Quaternion.identity );
			}
			
			fPlayAwardCelebrationSFX( mZCoinBonusCelebrationAudioClip );
		}
	}
}
