/*
 * Toggles a score-list button between scrolling to first place and scrolling to the player. It
 * shows one of two child objects and chooses which scroll call a click makes. Update picks a mode
 * each frame from whether first place is visible, and fTrySetScrollMethod vetoes a mode that does
 * not apply to the player.
 */
using System.Linq;
using UnityEngine;

public class tScrollScoresButton : MonoBehaviour
{
    private enum eScrollMethod
    {
        None,
        First,
        Me
    }

    [SerializeField]
    private GameObject mScrollFirstPlace;
    [SerializeField]
    private GameObject mScrollMe;
    [SerializeField]
    private tProfileLevelScoresBehaviour mScores;

    /// <summary>
    /// Starts as None, so the fSetScrollMethod call in Start always applies and sets both objects'
    /// active state.
    /// </summary>
    private eScrollMethod mScrollMethod;

    void Start()
    {
        fSetScrollMethod(eScrollMethod.First);
    }

    void Update()
    {
        var scrollMethod =
            mScores.FirstPlaceVisible ? eScrollMethod.Me : eScrollMethod.First;

        fTrySetScrollMethod(scrollMethod);
    }

    void fOnClick()
    {
        // Any mode other than First, including None, scrolls to the player.
        if (mScrollMethod == eScrollMethod.First)
        {
            mScores.fScrollToFirstPlace();
        }
        else
        {
            mScores.fScrollToPlayerPlace();
        }
    }

    void fSetScrollMethod(eScrollMethod scrollMethod)
    {
        if (scrollMethod == mScrollMethod)
        {
            return;
        }

        var firstPlace = (scrollMethod == eScrollMethod.First);
        mScrollFirstPlace.SetActive(firstPlace);
        mScrollMe.SetActive(!firstPlace);

        mScrollMethod = scrollMethod;
    }

    void fTrySetScrollMethod(eScrollMethod scrollMethod)
    {
        if (scrollMethod == eScrollMethod.Me)
        {
            // Keeps the current mode when the player has no score to scroll to.
            if (!mScores.IsPlayerInScores)
            {
                return;
            }
        }
        else if (scrollMethod == eScrollMethod.First)
        {
            // A player already in first place keeps the current mode instead of switching to
            // First.
            if (mScores.IsPlayerFirstPlace)
            {
                return;
            }
        }

        fSetScrollMethod(scrollMethod);
    }
}
