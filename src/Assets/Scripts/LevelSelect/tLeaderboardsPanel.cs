/*
 * Closes the leaderboards panel once its closing tweens have had time to play. fExitLeaderboards
 * shows an interstitial, re-enables the menu buttons, and scans the popup's position and scale
 * tweens in group 1, keeping the longest duration. A coroutine then waits that long before
 * changing the menu to none.
 */
using UnityEngine;
using System.Collections;

public class tLeaderboardsPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject mLeaderboardsPopupTween;

    private TweenPosition[] mPositionTweeners;
    private TweenScale[] mScaleTweeners;

    /// <summary>
    /// Only ever raised, never lowered, so it keeps the longest group-1 duration seen across every
    /// exit; durations of 0.3 and 0.5 give a 0.5 second wait.
    /// </summary>
    private float mTargetTweenDuration;

    private void fExitLeaderboards()
    {
        tChartboost.fShowInterstitial("leaderboard");
        tGame.Instance.MenuFramework.fEnableButtons( true );
        fCheckForTweeners();
        StartCoroutine(fWaitForTweenThenExit());
    }

    private void fCheckForTweeners()
    {
        mPositionTweeners = mLeaderboardsPopupTween.GetComponents<TweenPosition>();
        mScaleTweeners = mLeaderboardsPopupTween.GetComponents<TweenScale>();

        foreach (TweenPosition mTween in mPositionTweeners)
        {
            if (mTween.tweenGroup == 1)
            {
                fSetTweenDuration(mTween.duration);
            }
        }

        foreach (TweenScale mTween in mScaleTweeners)
        {
            if (mTween.tweenGroup == 1)
            {
                fSetTweenDuration(mTween.duration);
            }
        }
    }

    private void fBeginMenuChange()
    {
        tGame.Instance.MenuFramework.ChangeTo(eMenuID.None);
    }

    private void fSetTweenDuration(float mSetTime)
    {
        if (mSetTime > mTargetTweenDuration)
        {
            mTargetTweenDuration = mSetTime;
        }
    }

    IEnumerator fWaitForTweenThenExit()
    {
        yield return new WaitForSeconds(mTargetTweenDuration);
        fBeginMenuChange();
    }
}
