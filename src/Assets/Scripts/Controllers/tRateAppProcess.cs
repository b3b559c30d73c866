/*
 * Shows the rate-app dialog, records the showing for the given act and level, polls each frame
 * until an answer exists, hides the dialog, and on yes records the yes and opens the app's store
 * page.
 */
using System.Collections;
using UnityEngine;

public class tRateAppProcessParams
{
    public tLevelStats.tActId	actId;
    public tLevelStats.tLevelId	levelId;
}

public class tRateAppProcess : NetworkProcess<tRateAppProcessParams>
{
    public tRateAppProcess()
    {
    }

    protected override IEnumerator InternalCoroutine()
    {
        tGame.Instance.MenuFramework.fShowRateAppDialog();
        tGameData.Instance.RateAppData.RegisterDialogShown(Parameters.actId, Parameters.levelId);

        while(!tGame.Instance.MenuFramework.fRateAppDialogResult().HasValue)
        {
            yield return null;
        }

        var yesNoResult = tGame.Instance.MenuFramework.fRateAppDialogResult();

        tGame.Instance.MenuFramework.fHideRateAppDialog();

        // A no answer ends the process with nothing further recorded.
        if(yesNoResult.HasValue && yesNoResult.Value)
        {
            tGameData.Instance.RateAppData.RegisterDialogYes();

            Application.OpenURL("market://details?id=com.DalviLor.SleepyP");
        }
    }
}
