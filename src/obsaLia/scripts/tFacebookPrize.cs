/*
 * On start, shows the prize container only while the Facebook prize has not been awarded, and does
 * nothing when no container is assigned.
 */
using UnityEngine;

public class tFacebookPrize : MonoBehaviour
{
    [SerializeField] private GameObject mPrizeContainer;

    private void Start()
    {
        if (mPrizeContainer == null)
        {
            return;
        }

        if (FacebookData.HasFacebookPrizeBeenAwarded())
        {
            mPrizeContainer.SetActive(false);
        }
        else
        {
            mPrizeContainer.SetActive(true);
        }
    }
}
