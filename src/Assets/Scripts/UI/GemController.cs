/*
 * Shows the player's gem counts and animates each collected gem flying from its world position to
 * the gem icon. While enabled it listens for "gem_collected" messages, and each one starts a
 * coroutine that moves a spawned sprite toward the icon. Update rewrites the counter labels every
 * frame from the scene and the player's inventory.
 */
using UnityEngine;
using System.Collections;

public class GemController : tComponent
{
	#region Member Data
    [SerializeField] private UISprite mGemSprite = null;
   	[SerializeField] private UILabel  mGemCounter = null;
	[SerializeField] private UILabel  mCollectedGemCounter = null;
    [SerializeField] private GameObject gemSpritePrefab = null;

    private tCameraController   mCameraController = null;
	private tSceneScript	mSceneScript = null;

    /// <summary>
    /// Set true in Awake; fEnable changes it and shows or hides the icon and counter with it.
    /// </summary>
    private bool					mActive = false;
	/// <summary>
	/// Seconds the flying gem takes to reach the icon.
	/// </summary>
	[SerializeField] private float	mGemTranslationDuration = 0.25f;

	#endregion

	#region Member Data
	public bool Active{ get{ return mActive; } }
	
	
    public Vector3 GemSpritePosition
    {
        get
        {
            return mGemSprite.transform.localPosition;
        }
    }
    #endregion

	#region Unity Interface
	protected override void Awake()
	{
		base.Awake();
        
        mActive = true;
        
        mSceneScript = FindObjectOfType( typeof( tSceneScript ) ) as tSceneScript;
		if( mSceneScript == null )
		{
			Quamebex.tLogger.fLogError( gameObject, "tInGameScreen::Awake( ) - tSceneScript could not be found in scene!" );
		}
		
		// fCollectGemRoutine takes its camera from this controller.
		mCameraController = FindObjectOfType( typeof( tCameraController ) ) as tCameraController;
		if( mCameraController == null )
		{
			fLogWarning( "InGameMenu::Awake( ) - Camera controller could not be found in scene! Are you sure you need to use the In Game Menu in this scene?" );
		}
	}
	
	//listen for the gem collection event; the messenger
    //calls back to this class when a gem is collected
    void OnEnable()
    {
		nMessenger.tMessenger<Vector3, int>.fAddListener( "gem_collected", fGemCollected );
	}
	
	
	//remove the call back once the event is no longer needed
    void OnDisable()
    {
		nMessenger.tMessenger<Vector3, int>.fRemoveListener( "gem_collected", fGemCollected );
	}
	
	void fEnable( bool enable){
		mActive = enable;
		mGemSprite.gameObject.SetActive(enable);
		mGemCounter.gameObject.SetActive(enable);
			
	}
	
	void fSetGemCount()
    {
		
		if ((mCollectedGemCounter != null) && (tGame.Instance.CurrentSceneStats != null))
		{
			
			//if the player has gotten enough gems, highlight the count
			if (tGame.Instance.Scene.fGetLevelGemCount() >= tGame.Instance.CurrentSceneStats.GoalGems)
			{
				// Tints the collected count with NGUI colour markup once it meets the goal, e.g.
				// goal 10 with 12 gems shows a tinted 12 in 12/10.
				mCollectedGemCounter.text = "[3be1ff]" + tGame.Instance.Scene.fGetFormattedGemCount() + "[-]" +"/" + tGame.Instance.CurrentSceneStats.GoalGems;
				mCollectedGemCounter.text = mCollectedGemCounter.processedText;
			}
			else
			{
				mCollectedGemCounter.text = tGame.Instance.Scene.fGetFormattedGemCount() + "/" + tGame.Instance.CurrentSceneStats.GoalGems;
			}
		}
		
		mGemCounter.text = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount().ToString();

	}
	
	protected override void Start()
	{
		// Removes only this component in scene 1_0, so the counters stop updating there while the
		// GameObject stays.
		if(tGame.Instance.SceneName == "1_0")
		{
			Destroy(this);
		}
	}
	
	private void Update()
	{
	   	fSetGemCount();
	}

	private void fGemCollected( Vector3 position, int gemCount )
	{
        if( !Active )
        {
           fEnable(true);
        }

		StartCoroutine( fCollectGemRoutine( position, gemCount ) );
	}

    IEnumerator fCollectGemRoutine( Vector3 startPosition, int gemCount )
	{
		mGemSprite.gameObject.animation.Play();		
		Camera cam = mCameraController.fGetCurrentCamera().fGetBaseCamera();
		
		// Screen pixels measured from the lower-left corner are shifted so the screen centre is
		// the origin, e.g. (600,400) on a 1024x768 screen becomes (88,16), then used as the
		// sprite's local position.
		Vector3 screenPosition = cam.WorldToScreenPoint( startPosition );
		screenPosition.x -= Screen.width*0.5f;
		screenPosition.y -= Screen.height*0.5f;

		GameObject gemSprite = NGUITools.AddChild( gameObject, gemSpritePrefab.gameObject );
		gemSprite.transform.localPosition = screenPosition;
		
		float elapsedTime = 0;
		
		// The target is re-read each frame, so the gem follows the icon if it moves; t comes from
		// fInterpolationValuef over elapsed time and duration.
		while( elapsedTime <= mGemTranslationDuration )
		{
			elapsedTime += Time.deltaTime;

			float t = fInterpolationValuef( elapsedTime, mGemTranslationDuration );

            //interpolate the transform            
            gemSprite.transform.localPosition = Vector3.Lerp( screenPosition, mGemSprite.transform.localPosition, t );

			yield return 0;
		}

        //destroy the flying gem
        Destroy( gemSprite.gameObject );
		
		// Stops the icon animation started at the top once this gem arrives; overlapping routines
		// each stop it when they finish.
		mGemSprite.gameObject.animation.Stop();
	}
	#endregion
}
