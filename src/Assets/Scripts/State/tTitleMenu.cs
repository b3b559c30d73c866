/*
 * Runs the title screen's Play flow. fPlayGame starts a coroutine that initializes the game
 * server, stops if an error or info dialog is showing, and opens the transition menu. On platforms
 * with Facebook support and network access, it runs a Facebook login prompt that has not yet been
 * answered, then calls tGame.Instance.fSignIn. The sign-in event, subscribed in Start, starts a
 * second coroutine that requests Upsight content, waits on mWaitingOnUpsight until Upsight reports
 * a dismissal or failure, and then loads either the first tutorial scene or the level map.
 * OnDestroy removes the subscriptions.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Internal;

public class tTitleMenu : MonoBehaviour 
{
	//===========================================
	// Private Consts
	//===========================================
	private static readonly string cHasAskedToConnect = "fbAsked";
	
    //===========================================
    // Public Functions
    //===========================================    
    public void fPlayGame( ) 
    {
		tAnalytics.fFireEvent( tAnalytics.eEventType.FirstTime, new tAnalytics.tStep( tAnalytics.eFirstTimeStep.MainMenuPlay ) );
		
        // The analytics step fires before the coroutine, even if the coroutine then stops at the
        // dialog check.
        StartCoroutine( fPlayGameCoroutine() );
    }
		
    //===========================================
    // Private Functions
    //===========================================
    void Start( ) 
    {
		tGame.Instance.OnSignIn += fOnSignIn;
		if( tGame.Instance.GameServer != null )
			tGame.Instance.GameServer.fHackReset();

		UpsightManager.contentDismissedEvent += fUpsightRequestDismissed;
		UpsightManager.contentRequestFailedEvent += fUpsightRequestFailed;
	}
	
	void OnDestroy() 
	{
		if( tGame.Instance != null )
			tGame.Instance.OnSignIn -= fOnSignIn;

		UpsightManager.contentDismissedEvent -= fUpsightRequestDismissed;
		UpsightManager.contentRequestFailedEvent -= fUpsightRequestFailed;
	}
	
	void fUpsightRequestDismissed( string placement, string dismissType )
	{
		mWaitingOnUpsight = false; 
	}
	
	void fUpsightRequestFailed( string placement, string error )
	{
		mWaitingOnUpsight = false; 	
	}

    IEnumerator fPlayGameCoroutine( ) 
    {
        tGame.Instance.GameServer.fInitialize(  );

        // Returning here skips fSignIn, so the player has to press Play again once the dialog is
        // dealt with.
        if( tGame.Instance.MenuFramework.fIsShowingErrorDialog() || tGame.Instance.MenuFramework.fIsShowingInfoDialog() )
            yield break;
		
        tGame.Instance.MenuFramework.EnableTransitionMenu( gameObject );
		
		if( tFacebook.fPlatformSupportsFacebook() && Application.internetReachability != NetworkReachability.NotReachable && !PlayerPrefs.HasKey( cHasAskedToConnect ) )
		{
			FacebookLoginProcess process = NetworkProcess.CreateProcess< FacebookLoginProcess >( gameObject );
			
			FacebookLoginProcessParams processParams = new FacebookLoginProcessParams();
			
			if( !PlayerPrefs.HasKey( cHasAskedToConnect ) )
				processParams.AskForLogin = true;
			
			// Swaps the yes/no buttons for the spinner while the connection is in progress.
			processParams.OnBeginConnection = delegate( tYesNoDialog dialog )
			{
				if( dialog != null )
					dialog.fSetButtonState( tYesNoDialog.ButtonState.Spinner );
			};
			
			processParams.Success = delegate( tYesNoDialog dialog, string fbId, string fbToken )
			{
				PlayerPrefs.SetInt( cHasAskedToConnect, 1 );
				PlayerPrefs.Save();
				
				tAnalytics.fFireEvent( tAnalytics.eEventType.FirstTime, new tAnalytics.tStep( tAnalytics.eFirstTimeStep.FacebookConnectPrompt_Yes ) );
				
			};
			
			processParams.Failure = delegate( tYesNoDialog dialog, FacebookLoginProcessParams.FailureType failure )
			{
				if( failure == FacebookLoginProcessParams.FailureType.UserDenied )
				{
					PlayerPrefs.SetInt( cHasAskedToConnect, 1 );
					PlayerPrefs.Save();
					
					tAnalytics.fFireEvent( tAnalytics.eEventType.FirstTime, new tAnalytics.tStep( tAnalytics.eFirstTimeStep.FacebookConnectPrompt_No ) );
				}
			};

			StartCoroutine( process.RunCoroutine( processParams ) );
			
			// Sign-in waits for the login process to finish but runs whatever its outcome.
			while( process.IsProcessing )
				yield return null;
		}
		
		tGame.Instance.fSignIn();
	}

    private void fOnSignIn()
    {        
		StartCoroutine( fOnSignInCoroutine() );
    }

    private IEnumerator fOnSignInCoroutine()
    {
		// With no network, fShowUpsightAd never sets the flag, so the wait below ends at once.
		fShowUpsightAd();

		// Only fUpsightRequestDismissed or fUpsightRequestFailed clears this flag, so the scene
		// load waits until one of them fires.
		while( mWaitingOnUpsight )
			yield return null;
		
		bool showTutorial = false;

        // A player whose last active level is still the first level gets the tutorial scene.
        if( tGame.Instance.LevelMap.fGetLastActiveLevel() == tGame.Instance.LevelMap.fGetFirstLevel() )
        {
            showTutorial = true;
        }
        
        // Tiny delay to stop flumix highlight from going away if the tutorial
        // statebox closes and Time.timeScale = 1 executes before Flumix can be
        // seen in the button.

        yield return new WaitForSeconds( 0.1f );

        if( showTutorial )
        {
			// The first level is recorded as both last active and last played before "1_0" loads.
			var firstLevel = tGame.Instance.LevelTable.fGetFirstLevel();
            tGame.Instance.LevelMap.fTrySetLastActiveLevel( firstLevel );
			tGame.Instance.LevelMap.fSetLastPlayedLevel( firstLevel );
            tGame.Instance.fLoadScene( "1_0" );
        }
        else
        {
            tGame.Instance.fLoadScene( "LevelMap" );
        }
    }

    protected void TransitionMenuEnabled( )
    {
    }

	void fShowUpsightAd()
	{		
		// Check Internet Status
        if( Application.internetReachability != NetworkReachability.NotReachable )
		{

			//If player has beat level 3, first show the special Upsight request if the player has beaten level 3
			if( tGame.Instance != null && tGame.Instance.Player != null && tGame.Instance.Player.PlayerState != null && tGame.Instance.Player.PlayerState.LevelProgress != null )
			{			
				tLevelProgressData progress = tGame.Instance.Player.PlayerState.LevelProgress;
				
				// Both requests may go out, but they share one flag, so the first dismissal or
				// failure from either one ends the wait.
				if( progress.fLevelScore(2) > 0 )
					UpsightHelper.sendContentRequest( "on_load_level3_complete", true, true, null );
			}
			
			//Show the normal
			UpsightHelper.sendContentRequest( "on_load", true, true, null );
			
			// The flag is set after both requests are sent and only on this network path.
			mWaitingOnUpsight = true;
		}
	}

	bool mWaitingOnUpsight = false;
}
