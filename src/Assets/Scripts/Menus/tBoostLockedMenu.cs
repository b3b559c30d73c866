/*
 * Closes the current popup through the game's menu framework when fCloseBoostLocked is called.
 */
using UnityEngine;

public class tBoostLockedMenu : MonoBehaviour
{
    #region Unity Inspector Variables - EndGame

    #endregion

    public void fCloseBoostLocked()
    {
        tGame.Instance.MenuFramework.PopupClose();
    }
}
