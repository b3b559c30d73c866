/*
 * Shows one tutorial element at a time under a spawn point. fShowTutorial can check and then set a
 * per-player flag named after the tutorial so that it plays once, and it fires a tutorial
 * analytics event. It then spawns the prefab at once or, if another element is up, starts fading
 * that one out and marks a pending spawn. Update runs the fade, destroys the old element and
 * spawns the pending one. Prefabs come from tTutorialData first and fall back to Resources at
 * "Prefabs/Tutorials/Panel (name)".
 */
using UnityEngine;

public class tTutorialController : MonoBehaviour
{
    /// <summary>
    /// Example: the tutorial "Intro" resolves to "Prefabs/Tutorials/Panel (Intro)".
    /// </summary>
    const string mTutorialLocationPrefix = "Prefabs/Tutorials/Panel (";
    const string mTutorialLocationSuffix = ")";

	[SerializeField]
	private GameObject mTutorialSpawnPoint = null;

    private tTutorialElement mCurrentTutorial;
    private string mCurrentTutorialName;
    private string mCurrentTutorialLocation;
    private float mCurrentFadeTime;
    private bool mFadeOut;
    private bool mSpawnTutorial;
	/// <summary>
	/// Null keeps the prefab's own anchor y offset.
	/// </summary>
	private float? mYOffset = null;
	private bool mInfiniteLife = false;

    /// <summary>
    /// Update subtracts Time.fixedDeltaTime from this each frame, not deltaTime. If fixedDeltaTime
    /// is 0.02, the fade takes 50 frames whatever the frame rate.
    /// </summary>
    private float mFadeTime = 1.0f;

    public void fShowTutorial(string tutorialToShow, bool checkTutorialFlag, float? _yOffset = null, bool _infiniteLife = false)
    {
		// These are stored before the flag check, so they carry over to the next spawn even when
		// this call shows nothing.
		mYOffset = _yOffset;
		mInfiniteLife = _infiniteLife;
        if( checkTutorialFlag ) {
            if( tGame.Instance.Player.fGetFlag( tutorialToShow ) == false ) {
                mCurrentTutorialName = tutorialToShow;
                mCurrentTutorialLocation = mTutorialLocationPrefix + tutorialToShow + mTutorialLocationSuffix;
                fCheckToSpawnTutorial();
                // The flag is set right after the spawn request, so later calls with
                // checkTutorialFlag true skip this tutorial.
                tGame.Instance.Player.fSetFlag( tutorialToShow, true );
				tAnalytics.fFireEvent(tAnalytics.eEventType.Tutorial, new tAnalytics.tStep(tutorialToShow), new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats));
            }
        } else {
            mCurrentTutorialName = tutorialToShow;
            mCurrentTutorialLocation = mTutorialLocationPrefix + tutorialToShow + mTutorialLocationSuffix;
            fCheckToSpawnTutorial();
			tAnalytics.fFireEvent(tAnalytics.eEventType.Tutorial, new tAnalytics.tStep(tutorialToShow), new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats));
        }
    }

    public bool fCurrentTutorialFinished()
    {
        // Having no element on screen counts as finished.
        if( mCurrentTutorial == null )
        {
            return true;
        }
        else
        {
            return mCurrentTutorial.Finished;
        }
    }

    public void fCloseTutorial(bool skipped)
    {
        if( mCurrentTutorialName == "OpeningCutScene" )
        {
            if( skipped )
            {
                tAnalytics.fFireEvent( tAnalytics.eEventType.FirstTime, new tAnalytics.tStep( tAnalytics.eFirstTimeStep.IntroSkip ) );
            }
            else
            {
                tAnalytics.fFireEvent( tAnalytics.eEventType.FirstTime, new tAnalytics.tStep( tAnalytics.eFirstTimeStep.IntroComplete ) );
            }
        }

        // With no element on screen, a close request is ignored.
        if( mCurrentTutorial != null )
        {
            mFadeOut = true;
        }
    }


    // Use this for initialization
	void Start () 
    {
        mCurrentFadeTime = mFadeTime;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if( mFadeOut )
        {
            if( mCurrentFadeTime > 0.0f )
            {
                mCurrentFadeTime -= Time.fixedDeltaTime;
                // Example: 0.4 s into a 1 s fade, opacity is 0.6.
                mCurrentTutorial.fFadeOut( mCurrentFadeTime / mFadeTime );
            }
            else
            {
                // The old element is destroyed and cleared before any pending spawn, so only one
                // element exists at a time.
                Destroy( mCurrentTutorial.gameObject );
                mCurrentTutorial = null;
                mFadeOut = false;
                mCurrentFadeTime = mFadeTime;
                if( mSpawnTutorial )
                {
                    mSpawnTutorial = false;
                    fSpawnTutorialPrefab();
                }
            }
        }
	}

    private void fCheckToSpawnTutorial()
    {
        // A busy controller defers the spawn until the current fade ends; otherwise it spawns at
        // once.
        if( mCurrentTutorial != null )
        {
            mFadeOut = true;
            mSpawnTutorial = true;
        }
        else
        {
            fSpawnTutorialPrefab();
        }
    }

    private void fSpawnTutorialPrefab()
    {			
		GameObject newTutorialObject = tTutorialData.Instance.CreateTutorialInstance( mCurrentTutorialName, mTutorialSpawnPoint.transform.position );
		if( newTutorialObject == null )
		{
        	// Resources is used only when tTutorialData returns null for this name.
        	newTutorialObject = GameObject.Instantiate( Resources.Load( mCurrentTutorialLocation), mTutorialSpawnPoint.transform.position, Quaternion.identity ) as GameObject;
		}
		
		if(newTutorialObject != null)
		{
			// Set the Y-position Offset
			UIAnchor anchor = newTutorialObject.GetComponent<UIAnchor>();
			if(anchor != null)
			{
				float yOffset;
				if(mYOffset.HasValue)
				{
					yOffset = mYOffset.Value;
				}
				else
				{
					// Without an override, the prefab's existing y offset is written back
					// unchanged.
					yOffset = anchor.relativeOffset.y;
				}
				
				anchor.relativeOffset = new Vector2(anchor.relativeOffset.x, yOffset);
			}
			
			// Set the infinite-life flag.
			tTutorialPanel panel = newTutorialObject.GetComponent<tTutorialPanel>();
			if(panel != null)
			{
				panel.infiniteLife = mInfiniteLife;
			}
		}
		
        // If the object is missing or has no tTutorialElement, the error is logged and the
        // controller is left with no current tutorial.
        mCurrentTutorial = newTutorialObject != null ? newTutorialObject.GetComponent<tTutorialElement>() : null;
        if( mCurrentTutorial == null )
        {
            Debug.LogError( "tTutorialController.fSpawnTutorialPrefab - tutorial prefab [" + mCurrentTutorialLocation + "] does not have a tTutorialElement component." );
            return;
        }

        mCurrentTutorial.fSetTutorialData( mCurrentTutorialName );       
		// Reparenting and then resetting scale and local position puts the element exactly at the
		// spawn point.
		mCurrentTutorial.transform.parent = mTutorialSpawnPoint.transform;
		mCurrentTutorial.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        mCurrentTutorial.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
        mCurrentTutorialLocation = string.Empty;
    }
}
