/*
 * Shows the Facebook like dialog with its reward, records that it was shown for the given act and
 * level, waits frame by frame for a yes or no answer, hides the dialog and, on yes, lets
 * FacebookData handle the like.
 */
using System.Collections;
using UnityEngine;

public class tFacebookLikeProcessParams
{
    public tLevelStats.tActId	actId;
    public tLevelStats.tLevelId	levelId;
}

public class tFacebookLikeProcess : NetworkProcess< tFacebookLikeProcessParams >
{
    public tFacebookLikeProcess()
    {
    }

    protected override IEnumerator InternalCoroutine()
    {
        tGame.Instance.MenuFramework.fShowFacebookLikeDialog();

        // The reward dialog may be absent from the scene, in which case no reward is set.
        var rewardDialog = (FacebookRewardDialog)FindObjectOfType( typeof(FacebookRewardDialog) );

        if(rewardDialog != null)
        {
            rewardDialog.SetReward(tGameData.Instance.FacebookData.FacebookLikeReward);
        }

        // Recorded before waiting, so the showing counts even if the player answers no.
        tGameData.Instance.FacebookData.RegisterFacebookLikeShown(Parameters.actId, Parameters.levelId);

        while(!tGame.Instance.MenuFramework.fFacebookLikeDialogResult().HasValue)
        {
            yield return null;
        }

        var yesNoResult = tGame.Instance.MenuFramework.fFacebookLikeDialogResult();

        tGame.Instance.MenuFramework.fHideFacebookLikeDialog();

        if(yesNoResult.HasValue && yesNoResult.Value)
        {
            tGameData.Instance.FacebookData.HandleFacebookLike();
        }
    }
}
