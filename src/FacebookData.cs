using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Represents the Facebook-specific game data.
/// </summary>
public class FacebookData : MonoBehaviour
{
    #region PlayerPref Keys
    private static readonly string cFacebookFirstTimeRewardGrantedKey   = "FacebookFirstTimeRewardGranted";

    private static readonly string cFacebookLikeShownKey                = "FacebookLikeShown_LevelIndex_{0}";
    private static readonly string cFacebookLikeYesPressedKey           = "FacebookLikeYesPressed";
    #endregion

    #region Class Declarations
    [System.Serializable]
    public class LevelData
    {
        public tLevelStats.tActId    actId;
        public tLevelStats.tLevelId  levelId;
    }
    #endregion

    #region Member Variables
    [SerializeField]
    public RewardData _firstTimeConnectReward;

    [SerializeField]
    public bool _facebookLikeAskOnceOnly;

    [SerializeField]
    public List<LevelData> _facebookLikeReminderAtLevels;

    [SerializeField]
    public RewardData _facebookLikeReward;

    private static bool _facebookLikeShown;

    private bool _doneHandling;
    #endregion

    #region Properties
    /// <summary>
    /// Returns <c>true</c> if this is the first time the player has
    /// connected Facebook.  If so, we should award the player some
    /// gems to promote connecting.
    /// </summary>
    public bool FirstTimeConnect
    {
        get { return !PlayerPrefs.HasKey(cFacebookFirstTimeRewardGrantedKey); }
    }
    
    /// <summary>
    /// Returns <c>true</c> if the Facebook Like dialog has been shown to 
    /// the user.  
    /// </summary>
    public bool FacebookeLikeShown
    {
        get { return PlayerPrefs.HasKey(cFacebookLikeShownKey); }
    }

    /// <summary>
    /// Gets the first time connect reward.
    /// </summary>
    /// <value>The first time connect reward.</value>
    public RewardData FirstTimeConnectReward
    {
        get { return _firstTimeConnectReward; }
    }

    /// <summary>
    /// Gets the Facebook Like reward.
    /// </summary>
    /// <value>The Facebook Like reward.</value>
    public RewardData FacebookLikeReward
    {
        get { return _facebookLikeReward; }
    }
    #endregion

    #region Methods
    public void HandleFacebookLike()
    {
        if (PlayerPrefs.HasKey(cFacebookLikeShownKey))
        {
            return;
        }

        RewardData.RewardPlayer(tGame.Instance.Player, _facebookLikeReward);
        RegisterFacebookLikeYes();

        PlayerPrefs.SetInt(cFacebookLikeShownKey, 1);
        PlayerPrefs.Save();

        // Make sure the player knows!
        Application.OpenURL("https://www.facebook.com/example-page");
    }

    // ONLY CALL THIS FOR DEBUG!!!
    public void ResetConnection()
    {
        PlayerPrefs.DeleteKey(cFacebookFirstTimeRewardGrantedKey);
        PlayerPrefs.Save();
    }

    public void HandleConnection()
    {
        if (_doneHandling)
        {
            // Nothing to do.
            return;
        }
        
        if( PlayerPrefs.HasKey( cFacebookFirstTimeRewardGrantedKey ) )
        {
        	// First time connect reward already granted. No need to grant it again.
        	_doneHandling = true;
        	return;
        }
        
        if (tGameData.Instance.FacebookData != null)
        {
       		RewardData _rewardData = tGameData.Instance.FacebookData.FirstTimeConnectReward;       	

            // If the player is not available yet, fail safely and
            // try again the next time a connection is handled.
            if (tGame.Instance.Player != null)
            {
                RewardData.RewardPlayer(tGame.Instance.Player, _rewardData);
                
                PlayerPrefs.SetInt(cFacebookFirstTimeRewardGrantedKey, 1);
                PlayerPrefs.Save();

                _doneHandling = true;
            }
       	}
    }

    /// <summary>
    /// Determines whether we want to ask the player to hit the Facebook Like button.
    /// </summary>
    /// <returns><c>true</c> if the player recently completed the level <c>completedLevelId</c>, using the world <c>completedActId</c>; otherwise, <c>false</c>.</returns>
    /// <param name="completedActId">Completed act identifier as identified from the most recent mission attempt.</param>
    /// <param name="completedLevelId">Completed level identifier as identified from the most recent mission attempt.</param>
    public bool ShouldShowFacebookLikeDialog(tLevelStats.tActId completedActId, tLevelStats.tLevelId completedLevelId )
    {
        //
        // If we've already shown it (for any of the specified levels), the device has no
        // connection, or the user already pressed Yes, don't show it anymore.
        //
        if (_facebookLikeShown || Application.internetReachability == NetworkReachability.NotReachable || PlayerPrefs.HasKey(cFacebookLikeYesPressedKey) ||
            PlayerPrefs.HasKey(CreateLevelKey(completedActId, completedLevelId)))
        {
            return false;
        }

        foreach (LevelData data in _facebookLikeReminderAtLevels)
        {
            if (data.actId == completedActId && data.levelId == completedLevelId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Accepts the Like request, and records the "Yes" press, if AskOnceOnly has been selected.
    /// </summary>
    public void RegisterFacebookLikeShown(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        _facebookLikeShown = true;

        PlayerPrefs.SetInt(CreateLevelKey(actId, levelId), 1);
        PlayerPrefs.Save();
    
        if (_facebookLikeAskOnceOnly)
        {
            RegisterFacebookLikeYes();
        }
    }

    public void RegisterFacebookLikeYes()
    {
        PlayerPrefs.SetInt(cFacebookLikeYesPressedKey, 1);
        PlayerPrefs.Save();
    }

    public static bool HasFacebookPrizeBeenAwarded()
    {
    	Trace.tTrace.Log(Trace.eTrace.Facebook, "HasFacebookPrizeBeenAwarded: BEGIN" );
    	
        if( PlayerPrefs.GetInt( cFacebookFirstTimeRewardGrantedKey, 0 ) == 1 )
        {
        	Trace.tTrace.Log(Trace.eTrace.Facebook, "HasFacebookPrizeBeenAwarded: First Time Reward Granted!" );
            return true;
        }
        
        if( tGame.Instance != null && tGame.Instance.Player != null && tGame.Instance.Player.fGetFlag( "FacebookPrizeAwarded" ) )
        {
        	Trace.tTrace.Log(Trace.eTrace.Facebook, "HasFacebookPrizeBeenAwarded: cFacebookPrizeAwarded has been granted!" );
            return true;
        }
        
        Trace.tTrace.Log (Trace.eTrace.Facebook, "HasFacebookPrizeBeenAwarded: NOPE");

        return false;
    }
    
    private static void SetFacebookPrizeHasBeenAwarded()
    {
        PlayerPrefs.SetInt(cFacebookFirstTimeRewardGrantedKey, 1);
        PlayerPrefs.Save();

        tGame.Instance.Player.fSetFlag("FacebookPrizeAwarded", true);
        tGame.Instance.Player.fSave(true);
    }

    /// <summary>
    /// Creates the level key for the given level name components.
    /// </summary>
    private static string CreateLevelKey(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        return string.Format(cFacebookLikeShownKey, actId.fGetLevelIndex(levelId));
    }
    #endregion
}
