/*
 * On click, signs the user in to tGameCenter if not yet authenticated; otherwise it opens the
 * achievements screen.
 */
using UnityEngine;

public class tButtonGameCenterConnect : MonoBehaviour
{
    #region attributes

    #endregion

    #region methods

    protected virtual void OnClick()
    {
        if (!tGameCenter.fIsUserAuthenticated())
        {
            tGameCenter.fAuthenticateLocalUser();
        }
        else
        {
            tGameCenter.fShowAchievementUI();
        }
    }

    #endregion
}
