/*
 * Makes sure the content bundles for the opening stretch of Act 1 are present before play. It sets
 * the downloader manifest from player data and asks which bundles are still needed. If any are
 * needed, it requires a network connection and sign-in, shows the download dialog, waits for it to
 * close and checks again. Any bundles still left produce the network error dialog.
 */
using UnityEngine;
using System.Collections;

public class PackageDownloaderProcess : NetworkProcess {
    public PackageDownloaderProcess() {}

    protected override IEnumerator InternalCoroutine() {
        tGame.Instance.PackageDownloader.fSetManifest( tGame.Instance.GameServer.PlayerData.fGetDownloaderManifest() );

        var bundlesToLoad = tGame.Instance.fGetBundlesToDownload(
            tLevelStats.tActId.Act1,
            tLevelStats.tLevelId.Level_1,
            15
        );

        // With nothing to download the process ends immediately.
        if ( bundlesToLoad.Count > 0 ) {
            if ( Application.internetReachability == NetworkReachability.NotReachable ) {
                tGame.Instance.MenuFramework.fShowInfoDialog(
                    "Error_Request_NetworkUnreachable", "Button_Ok" );
                yield break;
            }

            // Waits every frame with no timeout until the game server reports sign-in.
            while ( !tGame.Instance.GameServer.fSignedIn() ) {
                yield return null;
            }

            tAnalytics.fFireEvent(
                tAnalytics.eEventType.FirstTime,
                new tAnalytics.tStep( tAnalytics.eFirstTimeStep.ViewContentDownloader1 )
            );

            var showedDialog = tGame.Instance.MenuFramework.fShowDownloadDialog(
                bundlesToLoad.ToArray(),
                true
            );

            // If the dialog could not be shown, the process stops without any message.
            if ( !showedDialog ) {
                yield break;
            }

            while ( tGame.Instance.MenuFramework.fIsShowingDownloadDialog() ) {
                yield return null;
            }

            // An error dialog raised during the download is left on screen, and no second message
            // is added.
            if ( tGame.Instance.MenuFramework.fIsShowingErrorDialog() ) {
                yield break;
            }

            // Recomputed with the same arguments, so only bundles that are still missing after the
            // dialog closed count here.
            var anyBundlesLeft = tGame.Instance.fGetBundlesToDownload(
                tLevelStats.tActId.Act1,
                tLevelStats.tLevelId.Level_1,
                15
            );

            if ( anyBundlesLeft.Count > 0 ) {
                tGame.Instance.MenuFramework.fShowInfoDialog(
                    "Error_Request_NetworkUnreachable", "Button_Ok" );
                yield break;
            }
        }
    }
}
