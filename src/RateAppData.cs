using UnityEngine;
using System.Collections.Generic;

public class RateAppData : MonoBehaviour
{
    #region PlayerPref Keys
    private static readonly string  cRateAppPromptYesPressedKey = "rateAppPromptYesPressed";
    private static readonly string  cRateAppPromptSeenKey       = "rateAppPromptSeen_LevelIndex_{0}";
    #endregion

    #region Class Declarations
    [System.Serializable]
    public class LevelData
    {
        public tLevelStats.tActId   actId;
        public tLevelStats.tLevelId levelId;
    }
    #endregion

    #region Member Variables
    [SerializeField]
    private List<LevelData> _levelData;
    #endregion
    #region Methods
    public bool ShouldShowDialog
        (tLevelStats.tActId completedActId, tLevelStats.tLevelId completedLevelId)
    {
        // If we've already asked for a rating, don't nag.
        if (PlayerPrefs.HasKey(cRateAppPromptYesPressedKey) ||
            PlayerPrefs.HasKey(CreateLevelKey(completedActId, completedLevelId)))
        {
            return false;
        }
        
        foreach (LevelData data in _levelData)
        {
            if (data.actId == completedActId && data.levelId == completedLevelId)
            {
                return true;
            }
        }
        
        return false;
    }
    
    // Call this when you show the dialog so that we don't ask again.
    public void RegisterDialogShown(tLevelStats.tActId completedActId, tLevelStats.tLevelId completedLevelId)
    {
        PlayerPrefs.SetInt(CreateLevelKey(completedActId, completedLevelId), 1);
        PlayerPrefs.Save();
    }
    
    // Call this when the player accepts the Rate Us prompt!
    public void RegisterDialogYes()
    {
        PlayerPrefs.SetInt(cRateAppPromptYesPressedKey, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Creates the level key for the given level name components.
    /// </summary>
    private static string CreateLevelKey(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        return string.Format(cRateAppPromptSeenKey, actId.fGetLevelIndex(levelId));
    }
    #endregion
    }
