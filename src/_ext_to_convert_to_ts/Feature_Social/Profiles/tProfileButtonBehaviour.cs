/*
 * Relays hover and click on a profile picture to the tProfileGroupBehaviour on its direct parent.
 * A click can also switch to the profile menu and show this picture's profile there.
 */
using UnityEngine;

[RequireComponent(typeof(tProfileBehaviour))]
public class tProfileButtonBehaviour : MonoBehaviour
{
    #region UnityEvents

    private void OnHover(bool isOver)
    {
        // Each guard returns quietly, so a picture that is not parented under a group ignores
        // hover.
        Transform parent = transform.parent;
        if (parent == null)
        {
            return;
        }

        GameObject goParent = parent.gameObject;
        if (goParent == null)
        {
            return;
        }

        tProfileGroupBehaviour profileGroup = goParent.GetComponent<tProfileGroupBehaviour>();
        if (profileGroup == null)
        {
            return;
        }

        profileGroup.Hover(isOver);
    }

    private void OnClick()
    {
        Transform parent = transform.parent;
        if (parent == null)
        {
            return;
        }

        GameObject goParent = parent.gameObject;
        if (goParent == null)
        {
            return;
        }

        tProfileGroupBehaviour profileGroup = goParent.GetComponent<tProfileGroupBehaviour>();
        if (profileGroup == null)
        {
            return;
        }

        // The menu opens only when the group is expanded or holds exactly one profile. Otherwise
        // the click just expands the group.
        if (profileGroup.CanShowMenu)
        {
            tGame.Instance.MenuFramework.ChangeTo(eMenuID.Profile);

            // Takes whatever label instance is found first. It is used without a null check, so a
            // label must exist once the profile menu is shown.
            tProfileLabelBehaviour profileLabel = GameObject.FindObjectOfType(typeof(tProfileLabelBehaviour)) as tProfileLabelBehaviour;
            tProfileBehaviour profileBehaviour = GetComponent<tProfileBehaviour>();
            profileLabel.fSetProfile(profileBehaviour.Profile);
        }

        // Runs even after the menu switch. Click only expands a collapsed group, so an expanded
        // group stays as it is.
        profileGroup.Click();
    }

    #endregion
}
