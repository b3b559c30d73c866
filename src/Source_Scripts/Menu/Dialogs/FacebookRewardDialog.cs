/*
 * Shows the reward's gem count in the label, and does nothing if the reward or the label is
 * missing.
 */
using UnityEngine;

public class FacebookRewardDialog : MonoBehaviour
{
    [SerializeField]
    private UILabel _gemText;

    public void SetReward(RewardData rewardData)
    {
        if (rewardData == null) return;
        if (_gemText == null) return;

        _gemText.text = rewardData.Gems.ToString();
    }
}
