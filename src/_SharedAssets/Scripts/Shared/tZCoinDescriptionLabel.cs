/*
 * Holds a formatted coin description and copies it to its label in Start, so the text must be set
 * before Start runs. fCreateZCoinDescription switches to the description menu and fills the label
 * found there. fSetDescription formats the same template with an act number instead.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class tZCoinDescriptionLabel : MonoBehaviour
{
    //===========================================
    // Public Functions
    //===========================================
    public static void fCreateZCoinDescription(tLevelStats.tActId actId)
    {
        tGame.Instance.MenuFramework.ChangeTo( eMenuID.ZCoinDescription );
        // This reads the menu object that ChangeTo has just made current.
        GameObject panelObject = tGame.Instance.MenuFramework.fGetCurrentMenuObject();
        tZCoinDescriptionLabel zCoinLabel = panelObject.GetComponentInChildren<tZCoinDescriptionLabel>();
        if( zCoinLabel != null )
        {
            string zCoinTemplate = Localization.Localize( "LevelComplete_zCoinDescription" );
            string descriptionString = tLevelStatsExtension.fGetIdDescription( actId );
            // The string is set immediately after the menu change, before the label's Start copies
            // it onto the UILabel.
            zCoinLabel.mDescription = string.Format( zCoinTemplate, descriptionString );
        }
    }

    public void fSetDescription( int ActNo )
    {
        mDescription = string.Format( Localization.Localize( "LevelComplete_zCoinDescription" ), ActNo );
    }

    private void Start()
    {     
        mLabelDescription.text = mDescription;
        mLabelDescription.font = tGameData.Instance.CurrentLanguageFont;
    }

    [SerializeField]
    private UILabel mLabelDescription  = null;

    private string mDescription = string.Empty;
}
