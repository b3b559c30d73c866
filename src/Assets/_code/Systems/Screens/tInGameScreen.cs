/*
 * Drives the in-level HUD: a timer measured against the level's goal time, a progress slider fed
 * by the scene's progress event, a Z-coin counter and indicator, the infinite magic emblem and the
 * grow and refill effects. Start decides what to show from the current scene stats and the
 * player's medals. OnEnable and OnDisable add and remove the same listeners and progress handler
 * for each enable cycle. Update rewrites the timer text every frame, and the screen stack
 * callbacks play the widgets tween and switch the active root on or off.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// In game screen that contains the widgets and timer
/// </summary>
public class tInGameScreen : tScreen
{
    #region Button Id's

    public const string cOnPause = "on_pause";
    public const string cSwordButton = "sword_button";
    public const string cPauseButton = "pause_button";
    public const string cPlushkinButton = "plushkin_button";
    public const string cQueenButton = "queen_button";
    public const string cKingButton = "king_button";
    public const string cSlot1Button = "slot1_button";
    public const string cSlot2Button = "slot2_button";
    public const string cMagicMeter = "magic_meter";

    public const string cSlotItemUsed = "slotItemUsed";
    public const string cOwnsAbility = "ownsAbility";
    public const string cAbilityActive = "abilityActive";


    private const float cMeterFillPerSecond = 2.0f;//Completely fills the meter in .5 seconds

    private const float cMeterMinPerSecond = 0.001f;

    /// <summary>
    /// Min/Max emission rates
    /// </summary>
    private const float cEmissionMinPerSec = 300;
    private const float cEmissionMaxPerSec = 900;

    /// <summary>
    /// Particle min/max
    /// </summary>
    private const float cSpeedMin = 0.1f;
    private const float cSpeedMax = 1.0f;
    private const float cSizeMin = .15f;
    private const float cSizeMax = .35f;

    #endregion

    /// <summary>
    /// Used to store the widgets and timer in sub structures
    /// </summary>
    [Serializable]
    public class tWidgets
    {
        public tSingleSlider mMagicMeterSlider;
        public UISprite mMagicMeterForeground;
        public UISlider mProgressMeterSlider;
        public UILabel mTimer;

    }

    #region Fields

    //References

    [SerializeField]
    public tWidgets mWidgets;
    
    [SerializeField]
    private GameObject mActiveRoot;

    [SerializeField]
    private UIButtonTween mWidgetsButtonTween;

    [SerializeField]
    private ParticleSystem mGrowFX;

    [SerializeField]
    private ParticleSystem mBurnFX;

    [SerializeField]
    private ParticleSystem mRefillFX;

    //Audio

    [SerializeField]
    private AudioSource mGrowSFX;

    [SerializeField]
    private AudioSource mRefillSFX;

    [SerializeField]
    private AudioSource mIncrementSFX;

    //Z-Coin Stuff

    [SerializeField]
    private UISprite mZCoinIcon;

    [SerializeField]
    private UILabel mZCoinCounterLabel;

    [SerializeField]
    private tZCoinIndicator mZCoinIndicator;

    [SerializeField]
    private GameObject mInfiniEmblem;
    
    [SerializeField]
    private float mMagicDepletionWarningValue = 0.25f;

    //Magic Refill Stuff

    [SerializeField]
    private UIPanel mMagicRefillIndicator;

    [SerializeField]
    private UILabel mMagicRefillIndicatorLabel;

    [SerializeField]
    private float mMagicRefillIndicatorCountUpTimeDelay = .15f;

    [SerializeField]
    private UISprite mNormalRefillIcon;

    [SerializeField]
    private UISprite mInfiniMagicRefillIcon;

    [SerializeField]
    private UISprite mRingOverchargeRefillIcon;

    private float mCurrentMeterPosition;
    private float mDesiredMeterPosition;

    //Internal Use
    private float mMagicMeterMaxRColorWarningValue = 0.47f;
    private float mMagicMeterMaxBColorWarningValue = 0.56f;
    private float mMagicMeterCurrentRColorValue;
    private float mMagicMeterCurrentBColorValue;

    private float mMagicFlashValueChange = 0.025f;
    private bool mFlashMagicMeter;

    private bool mHUDFaded;

    //Timer Stuff

    private float mTimerCurrentFlashTime;
    private bool mFlashTimer;

    /// <summary>
    /// Once the remaining goal time drops to mTimerWarningTime or less, the timer alternates
    /// between red and plain phases of about mTimerFlashInterval each. mTimerCurrentFlashTime
    /// climbs to the interval while the text is plain and falls back to zero while it is red.
    /// </summary>
    private float mTimerWarningTime = 10.0f;
    private float mTimerFlashInterval = 0.25f;

    private TimeSpan goalCompletionTime;

    private int goalTimeMinutes;
    private int goalTimeSeconds;

    private string mGoalTimeText = "00:00";

    #endregion

    public UIPanel MagicFlask { get { return mMagicRefillIndicator; } }

	public bool mMagicTutorialEnabled = true;

    #region Methods

    protected void Start()
    {
        if (tGame.Instance.CurrentSceneStats != null)
        {
			tLevelStats.tMedal medal = tGame.Instance.Player.fLevelMedal(tGame.Instance.CurrentSceneStats.ActId, tGame.Instance.CurrentSceneStats.LevelId);

            tLevelStats.tMedal sixFourMedal = tGame.Instance.Player.fLevelMedal(tGame.Instance.CurrentSceneStats.ActId, tLevelStats.tLevelId.Level_15);

            // The Z-coin icon and counter stay visible only when this level's medal is none of
            // cNone, cBronze or cSilver and Level_15 of the act has a medal, the same rule the
            // level popup uses for its emblem.
            if (medal == tLevelStats.tMedal.cNone
                    || medal == tLevelStats.tMedal.cBronze
                    || medal == tLevelStats.tMedal.cSilver
                    || sixFourMedal == tLevelStats.tMedal.cNone)
            {
                mZCoinIcon.gameObject.SetActive(false);
                mZCoinCounterLabel.gameObject.SetActive(false);
            }

            // GoalTime is made whole seconds and then milliseconds, so a goal of 95 gives 1 minute
            // and 35 seconds.
            goalCompletionTime = TimeSpan.FromMilliseconds((double)((Convert.ToInt32(tGame.Instance.CurrentSceneStats.GoalTime)) * 1000));

            goalTimeMinutes = goalCompletionTime.Minutes;
            goalTimeSeconds = goalCompletionTime.Seconds;
        }
        else
        {
            mZCoinIcon.gameObject.SetActive(false);
            mZCoinCounterLabel.gameObject.SetActive(false);

        }

        // When CurrentSceneStats is null, the minutes and seconds keep their default of 0 and the
        // text becomes "00:00".
        mGoalTimeText = string.Format("{0:D2}:{1:D2}", goalTimeMinutes, goalTimeSeconds);

        mInfiniEmblem.SetActive(tGame.Instance.Player.PlayerState.Inventory.fSTORE_InfiniteMagicPresent());
    }

    protected void OnEnable()
    {
		nMessenger.tMessageSystem<tLevelData.tEvents, tMagicMeter>.fAddListener(tLevelData.tEvents.cMagicMeterUpdateEvent, fOnMagicMeterUpdate);

        nMessenger.tMessenger.fAddListener("zcoin_collected", fZCoinCollected);

        nMessenger.tMessenger.fAddListener("magic_refilled", fShowMagicRefillDecrement);

        tGame.Instance.Scene.OnSceneProgressChangeHandlers += fOnSceneProgressChangeHandler;
    }

    protected void OnDisable()
    {
        nMessenger.tMessageSystem<tLevelData.tEvents, tMagicMeter>.fRemoveListener(tLevelData.tEvents.cMagicMeterUpdateEvent, fOnMagicMeterUpdate);

        nMessenger.tMessenger.fRemoveListener("zcoin_collected", fZCoinCollected);

        nMessenger.tMessenger.fRemoveListener("magic_refilled", fShowMagicRefillDecrement);

        // Only the progress handler removal depends on tGame.Instance; the messenger removals run
        // either way.
        if (tGame.Instance != null)
        {
            tGame.Instance.Scene.OnSceneProgressChangeHandlers -= fOnSceneProgressChangeHandler;
        }
    }

    protected void Update()
    {
        // In scene "1_0" nothing in the HUD updates, including the Z-coin counter below.
        if (tGame.Instance.SceneName == "1_0")
            return;

        if (tGame.Instance.CurrentSceneStats == null)
            return;
        
        // By default the timer shows the elapsed time, a slash and the goal, such as 00:42/01:35.
        mWidgets.mTimer.text = tGame.Instance.Scene.fGetFormattedLevelTime() + "/" + mGoalTimeText;

        // Past the goal, the elapsed part is wrapped in NGUI colour markup, and the text is then
        // replaced by the label's processedText.
        if (tGame.Instance.CurrentSceneStats != null && tGame.Instance.Scene.fGetLevelTime() > tGame.Instance.CurrentSceneStats.GoalTime)
        {
            mWidgets.mTimer.text = "[FF0028]" + tGame.Instance.Scene.fGetFormattedLevelTime() + "[-]/" + mGoalTimeText;

            mWidgets.mTimer.text = mWidgets.mTimer.processedText;
        }
        else if (tGame.Instance.CurrentSceneStats.GoalTime - tGame.Instance.Scene.fGetLevelTime() <= mTimerWarningTime)
        {
            if (mFlashTimer)
            {
                mWidgets.mTimer.text = "[FF0028]" + tGame.Instance.Scene.fGetFormattedLevelTime() + "[-]/" + mGoalTimeText;

                if (mTimerCurrentFlashTime > 0.0f)
                {
                    mTimerCurrentFlashTime -= Time.deltaTime;
                }
                else
                {
                    mFlashTimer = false;
                }
            }
            else
            {
                mWidgets.mTimer.text = tGame.Instance.Scene.fGetFormattedLevelTime() + "/" + mGoalTimeText;

                if (mTimerCurrentFlashTime < mTimerFlashInterval)
                {
                    mTimerCurrentFlashTime += Time.deltaTime;
                }
                else
                {
                    mFlashTimer = true;
                }
            }

            mWidgets.mTimer.text = mWidgets.mTimer.processedText;
        }

        // The counter is only refreshed once gold has been earned on the level before, showing
        // coins collected out of 5.
        if (tGame.Instance.Scene.fGetHasGottenGoldBefore())
        {
            mZCoinCounterLabel.text = tGame.Instance.Scene.fGetZCoinCollected() + "/5";
        }
    }

    private IEnumerator fShowMagicRefillDecrementCoroutine()
    {
        // The label first shows the stored count plus one and then the stored count. No yield
        // comes before the final yield break, so both writes and the effects happen in the same
        // frame.
        mMagicRefillIndicatorLabel.text = ((int)(tGame.Instance.Player.PlayerState.Inventory.fGetItemCount("refillMagicFull") + 1)).ToString();

        if (mGrowSFX != null)
        {
            mGrowSFX.Play();
        }

        mMagicRefillIndicator.animation.Play();

        if (mRefillFX != null)
        {
            mRefillFX.Play();
        }

        if (mRefillSFX != null)
        {
            mRefillSFX.Play();
        }

        mMagicRefillIndicatorLabel.text = tGame.Instance.Player.PlayerState.Inventory.fGetItemCount("refillMagicFull").ToString();
        yield break;
    }

    /// <summary>
    /// Counts the label up from 0 to amountToIncrement, one step per
    /// mMagicRefillIndicatorCountUpTimeDelay seconds, playing the flask animation and the increment
    /// sound if assigned. With 3 and the default 0.15 this takes three steps and about 0.45 s; with
    /// 0 or less the label stays "0".
    /// </summary>
    private IEnumerator fShowMagicRefillIncrementCoroutine(int amountToIncrement)
    {
        int amount = 0;

        mMagicRefillIndicatorLabel.text = amount.ToString();

        while(amount < amountToIncrement)
        {
            amount++;

            mMagicRefillIndicatorLabel.text = amount.ToString();
            mMagicRefillIndicator.animation.Play();

            if (mIncrementSFX != null)
            {
                mIncrementSFX.Play();
            }

            yield return new WaitForSeconds(mMagicRefillIndicatorCountUpTimeDelay);
        }

    }

    public void fShowMagicRefillDecrement()
    {
    }

    public void fSetVisibleMagicRefillCount(int amount)
    {
    }

    public void fShowTutorialMagicRefillCountup(int amountToIncrement)
    {
    }

    private Vector3 fGetThumbPosition(UISlider slider)
    {
        return slider.thumb.position;
    }

    private void fPlayMeterParticleFX(ParticleSystem ps, float speedRatio, float dt)
    {
    }

    private void fMagicMeterDepletionWarningCheck()
    {

    }

    public override void fOnPushed(bool animate)
    {
        // The base call runs before the tween and root changes in each of these stack callbacks.
        base.fOnPushed(animate);

        if (animate)
        {
            mWidgetsButtonTween.Play(true);
        }

        // The root is activated whether or not the entry is animated.
        mActiveRoot.SetActive(true);
    }

    public override void fOnPopped(bool animate)
    {
        base.fOnPopped(animate);

        if (animate)
        {
            mWidgetsButtonTween.Play(false);
        }

        // The root is deactivated at once, even when the widgets tween is played in reverse.
        mActiveRoot.SetActive(false);
    }

    public override void fOnCovered(bool animate)
    {
        base.fOnCovered(animate);

        if (animate)
        {
            mWidgetsButtonTween.Play(false);
        }

        mActiveRoot.SetActive(false);
    }

    public void fZCoinCollected()
    {
        // Collected coins below 5 add time on the indicator; at the fifth coin or more it switches
        // to the all-collected state instead, matching the "/5" counter.
        if (tGame.Instance.Scene.fGetZCoinCollected() < 5)
        {
            mZCoinIndicator.fAddTime();
        }
        else
        {
            mZCoinIndicator.fAllCoinsCollected();
        }
    }

    public override void fOnUncovered(bool animate)
    {
        base.fOnUncovered(animate);

        if (animate)
        {
            mWidgetsButtonTween.Play(true);
        }

        mActiveRoot.SetActive(true);
    }

    void WidgetTransitionsComplete()
    {
        // Clears the mTransitioning flag inherited from tScreen.
        mTransitioning = false;
    }

    private void fOnMagicMeterUpdate(tMagicMeter magicMeter)
    {
        
    }

    public float fGetProgressMeterValue()
    {
        return mWidgets.mProgressMeterSlider.sliderValue;
    }

    public ParticleSystem fGetGrowFX()
    {
        return mGrowFX;
    }

    public ParticleSystem fGetBurnFX()
    {
        return mBurnFX;
    }

    public void fSetFadeStatus(bool IsFaded)
    {
        mHUDFaded = IsFaded;
    }

    private void fOnSceneProgressChangeHandler(float progress)
    {
        // The scene's progress value goes to the slider unchanged.
        mWidgets.mProgressMeterSlider.sliderValue = progress;
    }

    public void fMagicGrow()
    {
        mGrowFX.Play();
        // The grow effect starts and is then moved to the thumb of the magic meter's UISlider.
        mGrowFX.transform.position = fGetThumbPosition(mWidgets.mMagicMeterSlider.fGetUISlider());
    }

    public void fMagicGrowStop()
    {
        mGrowFX.Stop();
    }

    #endregion

}
