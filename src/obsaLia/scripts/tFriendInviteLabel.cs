/*
 * fOnClick asks the game's request manager to send a friend invite.
 */
using UnityEngine;

public class tFriendInviteLabel : MonoBehaviour
{
    private void fOnClick()
    {
        tGame.Instance.RequestManager.fSendInvite();
    }
}
