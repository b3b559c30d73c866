/*
 * Runs sign-in as a coroutine: an optional social sign-in with the given id and token, then server
 * authentication, a soft sync of the game save, a hard sync when the server reports one is needed,
 * a profile refresh for a valid social session, and finally a game server restart. Each waiting
 * step polls every frame until a completion event clears its flag or a 10-second timeout ends it.
 * A timeout moves on to the next step rather than stopping the process. The events are subscribed
 * in Initialize and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;

public class AuthenticationProcessParams
{
    public string FacebookId { get; set; }
    public string FacebookToken { get; set; }
}

public class AuthenticationProcess : NetworkProcess<AuthenticationProcessParams> {

    bool _softSyncing = false;
    bool _hardSyncing = false;
    bool _profilesRefreshing = false;

	/// <summary>
	/// Seconds allowed for each waiting step; every step restarts its own clock.
	/// </summary>
	private static int cAuthenticateTimeoutInSeconds = 10;

    //Initialize
    //-----------------------------------------------
    protected override void Initialize()
    {
        // Without these subscriptions the flags are never cleared, and every wait runs until its
        // timeout.
        tGame.Instance.GameServer.OnSoftSyncComplete += OnSoftSyncComplete;
        tGame.Instance.GameServer.OnHardSyncComplete += OnHardSyncComplete;
        tGame.Instance.ProfileManager.OnProfilesReinitialized += OnProfilesReinitializedComplete;
    }

    //InternalCoroutine
    //-----------------------------------------------
    protected override IEnumerator InternalCoroutine()
    {
        if (Parameters == null)
        {
            Debug.LogWarning("Attempting to run without initializing");
            yield break;
        }

        if (!String.IsNullOrEmpty(Parameters.FacebookId))
        {
            tGame.Instance.GameServer.fFacebookSignIn(Parameters.FacebookId, Parameters.FacebookToken);
        }

        // Leaving here skips the syncs and the final restart.
        if (tGame.Instance.GameServer.fCanAuthenticate() == false)
        {
            yield break;
        }

        tGame.Instance.GameServer.fStartAuthentication();
        DateTime timeout = System.DateTime.Now.AddSeconds(cAuthenticateTimeoutInSeconds);
        // Ends on success or on timeout; after a timeout the syncs still run without
        // authentication.
        while ((!tGame.Instance.GameServer.fAuthenticated()) && System.DateTime.Now < timeout)
        {
            // Losing connectivity ends the whole process, including the final restart.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                yield break;
            }

            yield return null;
        }

        timeout = System.DateTime.Now.AddSeconds(cAuthenticateTimeoutInSeconds);
        // The flag is set before the call, so a completion event raised during the call is not
        // overwritten.
        _softSyncing = true;
        tGame.Instance.GameServer.fSoftSyncGameSave();
        while (_softSyncing && System.DateTime.Now < timeout)
        {
            yield return null;
        }

        if (tGame.Instance.GameServer.fHardSyncNeeded())
        {
            timeout = System.DateTime.Now.AddSeconds(cAuthenticateTimeoutInSeconds);
            _hardSyncing = true;
            tGame.Instance.GameServer.fHardSyncGo();
            while (_hardSyncing && System.DateTime.Now < timeout)
            {
                yield return null;
            }
        }

        if(!String.IsNullOrEmpty(Parameters.FacebookId) && tFacebook.fIsSessionValid())
        {
            tGame.Instance.ProfileManager.fHackProfileRestart();

            tFacebook.fHackForceLoginSuccess();

            _profilesRefreshing = true;
            tGame.Instance.ProfileManager.fProfileRefresh();
            timeout = System.DateTime.Now.AddSeconds(cAuthenticateTimeoutInSeconds);
            while (_profilesRefreshing && System.DateTime.Now < timeout)
            {
                yield return null;
            }
        }

        // Reached after every step unless an earlier yield break ended the coroutine.
        tGame.Instance.GameServer.fHackRestart();
    }

    void OnDestroy()
    {
        if(tGame.Instance == null)
        {
            return;
        }

        var gameServer = tGame.Instance.GameServer;
        if (gameServer != null)
        {
            gameServer.OnSoftSyncComplete -= OnSoftSyncComplete;
            gameServer.OnHardSyncComplete -= OnHardSyncComplete;
        }

        if (tGame.Instance.ProfileManager != null)
        {
            tGame.Instance.ProfileManager.OnProfilesReinitialized -= OnProfilesReinitializedComplete;
        }
    }

    void OnSoftSyncComplete()
    {
        _softSyncing = false;
    }

    void OnHardSyncComplete()
    {
        _hardSyncing = false;
    }

    void OnProfilesReinitializedComplete()
    {
        _profilesRefreshing = false;
    }
}
