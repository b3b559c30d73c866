// The game's Facebook session: starts the Facebook SDK, logs in and out through it, and tells listeners when the session changes.
using System;
using UnityEngine;

public static class tFacebook
{
	private const string cPermissions = "public_profile,user_friends";
	private const string cLoginCancelled = "login cancelled";

	public static event Action OnLoginSuccessHandlers;
	public static event Action OnLogoutHandlers;
	public static event Action<string> OnLoginFailureHandlers;

	public static string UserId
	{
		get { return FB.UserId; }
	}

	public static string AccessToken
	{
		get { return FB.AccessToken; }
	}

	public static void fInitialize()
	{
		FB.Init(fOnInitComplete);
	}

	public static void fShutdown()
	{
		OnLoginSuccessHandlers = null;
		OnLogoutHandlers = null;
		OnLoginFailureHandlers = null;
	}

	public static bool fIsSessionValid()
	{
		// A session counts as valid only when the SDK has finished initializing, reports a
		// logged-in user and holds a non-empty access token. Both the login callback and init
		// completion rely on this check.
		return FB.IsInitialized && FB.IsLoggedIn && !string.IsNullOrEmpty(FB.AccessToken);
	}

	public static bool fPlatformSupportsFacebook()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	}

	public static void fLogin(Action<string> onDone)
	{
		FB.Login(cPermissions, delegate(FBResult result)
		{
			string error = result.Error;
			// A result with no error but no valid session becomes the cancelled message, so
			// failure listeners and onDone get that text instead of an empty error.
			if (string.IsNullOrEmpty(error) && !fIsSessionValid())
			{
				error = cLoginCancelled;
			}

			if (string.IsNullOrEmpty(error))
			{
				// Turns an empty error string into null, so onDone receives null exactly on
				// success.
				error = null;
				fLoginSucceeded();
			}
			else if (OnLoginFailureHandlers != null)
			{
				OnLoginFailureHandlers(error);
			}

			if (onDone != null)
			{
				onDone(error);
			}
		});
	}

	public static void fLogout()
	{
		FB.Logout();
		if (OnLogoutHandlers != null)
		{
			OnLogoutHandlers();
		}
	}

	public static void fHackForceLoginSuccess()
	{
		fLoginSucceeded();
	}

	private static void fOnInitComplete()
	{
		// If the SDK already holds a session at startup, success is announced without an explicit
		// login.
		if (fIsSessionValid())
		{
			fLoginSucceeded();
		}
	}

	private static void fLoginSucceeded()
	{
		if (OnLoginSuccessHandlers != null)
		{
			OnLoginSuccessHandlers();
		}
	}
}
