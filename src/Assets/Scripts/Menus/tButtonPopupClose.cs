/*
 * On click, closes the current popup through the tMenuFramework found by tag in Awake, first
 * re-enabling menu buttons when the current menu is the level.
 */
using UnityEngine;

public class tButtonPopupClose : MonoBehaviour
{
    #region Define - attributes

    private tMenuFramework mMenuFramework;

    #endregion

    #region Methods - standard
    private void Awake()
    {
        if (mMenuFramework == null)
        {
            //Find a reference to the MenuFramework
            mMenuFramework = GameObject.FindGameObjectWithTag("MenuFramework").GetComponent<tMenuFramework>();
        }
    }

    private void OnClick()
    {
        if (mMenuFramework.fGetCurrentMenu() == eMenuID.Level)
        {
            mMenuFramework.fEnableButtons(true);
        }

        mMenuFramework.PopupClose();
    }
    #endregion
}
