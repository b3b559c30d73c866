using UnityEngine;

public class tLeaderboardsButton : MonoBehaviour
{
    [SerializeField]
    private UISlicedSprite mButtonIcon;

    void Awake()
    {
        mButtonIcon.spriteName =
#if UNITY_ANDROID
        "google_play_game_icon_100";
#else
        "game_center_icon_100";
#endif
    }

    void OnClick()
    {
        if (!tGameCenter.fIsUserAuthenticated())
        {
            tGameCenter.fAuthenticateLocalUser((bool success) =>
            {
                if (success)
                {
                    ReactUtility.ShowAndroidGameAlert();
                }
                else
                {
                    string lMessage =
    #if UNITY_IOS
                "LeaderboardsButton_ConnectToUse";
    #else
                        "LeaderboardsGoogleButton_ConnectToUse";
    #endif
                    tGame.Instance.MenuFramework.fShowInfoDialog(lMessage, "Button_Ok");
                }
            });
        }
        else
        {
            ReactUtility.ShowAndroidGameAlert();
        }
    }
}
