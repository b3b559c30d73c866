/*
 * Shows one of two objects depending on whether a Facebook session is valid, and fills a label
 * with the gem count of the first-connect reward. OnEnable refreshes the state at once, then
 * follows login and logout events until OnDisable unsubscribes.
 */
using UnityEngine;

public class tFacebookConditional : MonoBehaviour
{
    [SerializeField] private GameObject mConnected;
    [SerializeField] private GameObject mNotConnected;

    [SerializeField] private UILabel mConnectionRewardLabel;

    private void Start()
    {
        if (mConnectionRewardLabel != null)
        {
            // When no first-connect reward is configured, the label keeps its authored text.
            RewardData rewardData = tGameData.Instance.FacebookData.FirstTimeConnectReward;
            if (rewardData != null)
            {
                mConnectionRewardLabel.text = rewardData.Gems.ToString();
            }
        }
    }

    private void OnEnable()
    {
        fFacebookStatusChanged();
        tFacebook.OnLoginSuccessHandlers += fOnFacebookLoginSuccessHandler;
        tFacebook.OnLogoutHandlers += fOnFacebookLogoutSuccessHandler;
    }

    private void OnDisable()
    {
        tFacebook.OnLoginSuccessHandlers -= fOnFacebookLoginSuccessHandler;
        tFacebook.OnLogoutHandlers -= fOnFacebookLogoutSuccessHandler;
    }

    private void fFacebookStatusChanged()
    {
        bool bConnected = tFacebook.fIsSessionValid();

        if (mConnected != null)
        {
            mConnected.SetActive(bConnected);
        }

        if (mNotConnected != null)
        {
            // Both objects are optional; when both are assigned, exactly one of them is active.
            mNotConnected.SetActive(bConnected == false);
        }
    }

    private void fOnFacebookLoginSuccessHandler()
    {
        fFacebookStatusChanged();
    }

    private void fOnFacebookLogoutSuccessHandler()
    {
        fFacebookStatusChanged();
    }

}
