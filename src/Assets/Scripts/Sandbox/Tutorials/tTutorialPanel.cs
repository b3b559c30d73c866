/*
 * Shows a tutorial panel's localized dialog lines one at a time and hands the close back to the
 * scene's tTutorialController once they run out. fDialogLineComplete is the single step that
 * advances mDialogIndex and then either shows the next line or closes, and Finished is true once
 * the index reaches the line count. While the timer is engaged and infiniteLife is off, Update
 * counts down mCurrentTutorialShowTime and advances a line each time it expires. If mPauseGame is
 * set, the scene is paused in Awake and unpaused in OnDestroy. fTweenComplete displays the line at
 * the current index without advancing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class tTutorialPanel : tTutorialElement
{
    //===========================================
    // Public Functions
    //===========================================
    public override bool Finished
    {
        // With an empty list this is true from the start. The index is only ever incremented, so
        // once this is true it stays true.
        get { return mDialogIndex >= mDialogLines.Count; }
    }

    public override void fFadeOut( float opacity )
    {
        // The controller passes the fraction of its fade time that remains, so alpha falls from 1
        // toward 0 before the object is destroyed.
        GetComponent<UIPanel>().alpha = opacity;
    }

    public override void fSkip()
    {
        tAnalytics.fFireEvent( tAnalytics.eEventType.FirstTime, new tAnalytics.tStep( tAnalytics.eFirstTimeStep.IntroSkip ) );

        // This advances a single line. While lines remain, the next one is shown; only on the last
        // line does skipped=true reach the controller's close.
        fDialogLineComplete( true );
    }

    public override void fSetTutorialData( string tutorialName )
    {
    }

    public void fCloseTutorial()
    {
        // Like fSkip, this advances one line and closes only when none are left. It unpauses the
        // scene whether or not mPauseGame is set.
        fDialogLineComplete( false );

        fSetTutorialGamePauseState( false );
    }

    public void OverrideCurrentShowtime( float newTime )
    {
        // Only the running countdown changes. When it expires, Update resets it to
        // mTutorialShowtime.
        mCurrentTutorialShowTime = newTime;
    }

    //===========================================
    // Public Members
    //===========================================
    public List<string> DialogLines
    {
        get { return mDialogLines; }
        set { mDialogLines = value; }
    }

    public UISprite PortraitSprite
    {
        get { return mPortraitSprite; }
        set { mPortraitSprite = value; }
    }

    public UIPanel OkButtonContainer
    {
        get { return mOkButtonContainer; }
    }
    
	/// <summary>
	/// The controller sets this right after spawning. When true, Update never counts down, so lines
	/// advance only through fSkip or fCloseTutorial.
	/// </summary>
	public bool infiniteLife = false;

    //===========================================
    // Private Functions
    //===========================================
    protected void Awake()
    {
        if( mPauseGame )
        {
            fSetTutorialGamePauseState( true );
        }
        // Seeds the first countdown. With the default showtime of 0, an engaged timer advances on
        // its very next frame.
        mCurrentTutorialShowTime = mTutorialShowtime;
    }

    protected void OnDestroy()
    {
        if( mPauseGame )
        {
            fSetTutorialGamePauseState( false );
        }

        StopAllCoroutines();
    }

    protected void Start()
    {
        // fCloseTutorialMessage calls this controller, so one must be found here before the last
        // line completes.
        mTutorialController = GameObject.FindObjectOfType( typeof( tTutorialController ) ) as tTutorialController;

		if( GameObject.FindObjectOfType( typeof(tLevelMapController) ) != null )
		{
	        Vector3 newPos = transform.localPosition;
	        // Lowers the panel's local z by 200, and only in scenes that contain a
	        // tLevelMapController.
	        newPos.z -= 200;
	        transform.localPosition = newPos;
		}
    }

    protected void Update()
    {
        // Example: with mTutorialShowtime 4, an engaged timer advances one line after about four
        // seconds of frames. The timer stays engaged afterwards, so the next line gets its own
        // four seconds.
        if( mTutorialTimerEngaged && !infiniteLife)
        {
            if( mCurrentTutorialShowTime > 0.0f )
            {
                mCurrentTutorialShowTime -= Time.deltaTime;
            }
            else
            {
                // The countdown is reset before advancing, so the newly shown line starts with a
                // full showtime.
                mCurrentTutorialShowTime = mTutorialShowtime;
                fDialogLineComplete( false );
            }
        }
    }

    private void fSetTutorialGamePauseState( bool mState )
    {
        if( tGame.Instance != null )
        {
            tGame.Instance.fSetScenePaused( mState );
        }
    }

    private void fCloseTutorialMessage(bool skipped)
    {
        // Close the tutorial using the controller.
        mTutorialController.fCloseTutorial(skipped);
    }

    private void fDestroyOverride()
    {
        Object.Destroy(gameObject);
    }

    private void fSetDialogText()   
    {

        if( mUseTypeOnText )
        {
            // The label is cleared before the typewriter is attached or reset, so no old line
            // flashes up.
            mDialogText.text = string.Empty;

            if( !mDialogText.GetComponent<TypewriterEffect>() )
            {
                // The completion callback is registered by method name, so fTypewriterComplete
                // must keep that name.
                mDialogText.gameObject.AddComponent<TypewriterEffect>().fSetOnComplete( gameObject, "fTypewriterComplete" );
                mDialogText.GetComponent<TypewriterEffect>().destroyWhenFinished = false;
                mDialogText.GetComponent<TypewriterEffect>().charsPerSecond = mTypeWriterSpeed;
            }
            else
            {
                mDialogText.GetComponent<TypewriterEffect>().fSetOnComplete( gameObject, "fTypewriterComplete" );
                mDialogText.GetComponent<TypewriterEffect>().charsPerSecond = mTypeWriterSpeed;
                mDialogText.GetComponent<TypewriterEffect>().fResetTypewriter();
            }
        }

        // The timer is engaged here even when the typewriter is used, so the countdown runs during
        // typing.
        mTutorialTimerEngaged = true;
        // The stored line is a localization key. Callers must keep mDialogIndex below the line
        // count; fDialogLineComplete does this by checking Finished first.
        mDialogText.text = Localization.Localize( mDialogLines[ mDialogIndex ] );
        mDialogText.font = tGameData.Instance.GetCurrentLanguageFont();
    }

    private void fDialogLineComplete( bool skipped )
    {
        // The increment comes before the check, so completing the last line makes Finished true
        // and routes to the close.
        mDialogIndex++;
        if( !Finished )
        {
            fSetDialogText();
        }
        else
        {
            fCloseTutorialMessage( skipped );
        }
    }

    private void fTweenComplete()
    {
        fSetDialogText();

        if( mPlayPlushkinTalk )
        {
            gameObject.GetComponent<AudioSource>().Play();
        }

    }
    
    private void fTypewriterComplete()
    {
        mTutorialTimerEngaged = true;
    }

    //===========================================
    // Variables
    //===========================================
    [SerializeField]
    private UISprite mPortraitSprite = null;
    [SerializeField]
    private bool mPauseGame = false;
    [SerializeField]
    private List<string> mDialogLines = new List<string>();
    [SerializeField]
    private float mTutorialShowtime = 0.0f;
    [SerializeField]
    private bool mPlayPlushkinTalk = false;
    [SerializeField]
    private int mTypeWriterSpeed = 75;
    [SerializeField]
    private bool mUseTypeOnText = false;
    [SerializeField]
    private UILabel mDialogText = null;
    [SerializeField]
    private UIPanel mOkButtonContainer = null;
	
    /// <summary>
    /// Index of the line on screen. It starts at 0 and is changed only by fDialogLineComplete.
    /// </summary>
    private int mDialogIndex = 0;
    private float mCurrentTutorialShowTime = 0.0f;
    private bool mTutorialTimerEngaged = false;

    private tTutorialController mTutorialController = null;
}
