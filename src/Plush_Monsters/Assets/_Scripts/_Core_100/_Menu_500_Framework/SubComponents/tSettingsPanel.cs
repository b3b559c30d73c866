/*
 * Settings menu panel. On Start it fills a user ID label with the localized ID format, the account
 * ID, the server environment name and the client version. Each frame it keeps the Facebook
 * button's label matched to the session state. Its handlers switch the Facebook login, pick the
 * localization language by file name, reset progress and achievements, restore purchases, and
 * award cheat medals.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class tSettingsPanel : MonoBehaviour
{
	private const string cUserIdKey = "Settings_UserID";
	
	[SerializeField] private UILabel mUserIdField;
	[SerializeField] private UIButton mFacebookButton;
	[SerializeField] private UILabel mFacebookLabel;
	[SerializeField] private string mFacebookConnect_LocKey;
	[SerializeField] private string mFacebookDisconnect_LocKey;
	
	void Start()
	{
		// Without a signed-in server there is no account ID, so the label is left unfilled after
		// reporting the error.
		if (!tGame.Instance.GameServer.fSignedIn())
		{
			tGame.fError("tSettingsPanel.Start - server not signed in by this point is a bad thing.");
			return;
		}
		
		string serverString = "NO SERVER DEFINED";
		switch (tGameData.Server)
		{
		case tGameData.eServer.Production:
			serverString = "Release";
			break;
		case tGameData.eServer.QA:
			serverString = "Qa";
			break;
		case tGameData.eServer.Development:
			serverString = "Dev";
			break;
		case tGameData.eServer.Staging:
			serverString = "Stage";
			break;
		case tGameData.eServer.Custom:
			serverString = "Custom";
			break;
		default:
			serverString = "Unknown";
			break;
		}
		
		string clientVersion = string.Format(", {0}, {1}", serverString, tGame.Instance.fGetClientVersion());
		// The localized format string receives the account ID as {0}, and ", server,
		// clientVersion" is appended after it. For example, on QA the label ends with ", Qa, "
		// followed by the client version.
		string userID = string.Format(Localization.Localize(cUserIdKey), tGame.Instance.GameServer.fGetTitleAccountIdUnsigned()) + clientVersion;
		
		mUserIdField.text = userID;
		mUserIdField.font = tGameData.Instance.GetCurrentLanguageFont();
		if( mFacebookButton != null )
			mFacebookButton.enabled = true;
	}
	
	/// <summary>
	/// The label is relocalized every frame, so it follows both Facebook session changes and
	/// language switches. Text and font are assigned only when the text actually changes.
	/// </summary>
	void Update()
	{
		if( mFacebookLabel != null )
		{
			string labelKey = string.Empty;
			if (tFacebook.fIsSessionValid())
			{
				labelKey = Localization.Localize(mFacebookDisconnect_LocKey);
			}
			else
			{
				labelKey = Localization.Localize(mFacebookConnect_LocKey);
			}
			
			if (mFacebookLabel.text != labelKey)
			{
				mFacebookLabel.text = labelKey;
				mFacebookLabel.font = tGameData.Instance.CurrentLanguageFont;
			}
		}
	}

	private void fOnFacebookToggle()
	{
		if (tFacebook.fIsSessionValid())
		{
            tFacebook.fLogout();
		}
		else
		{
			tGame.Instance.MenuFramework.fLoginToFacebook();
		}	
	}

    private void fOnBrazilianPortugueseClick(GameObject sender)
    {
        fSetLanguage("BrazilianPortuguese");
    }

    private void fOnChineseClick(GameObject sender)
    {
        fSetLanguage("Chinese");
    }

    private void fOnEnglishClick(GameObject sender)
    {
        fSetLanguage("English");
    }

    private void fOnFrenchClick(GameObject sender)
    {
        fSetLanguage("French");
    }

    private void fOnGermanClick(GameObject sender)
    {
        fSetLanguage("German");
    }

    private void fOnItalianClick(GameObject sender)
    {
        fSetLanguage("Italian");
    }
	
	private void fOnJapaneseClick(GameObject sender)
    {
        fSetLanguage("Japanese");
    }

    private void fOnKoreanClick(GameObject sender)
    {
        fSetLanguage("Korean");
    }

    private void fOnRussianClick(GameObject sender)
    {
        fSetLanguage("Russian");
    }

    private void fOnSpanishClick(GameObject sender)
    {
        fSetLanguage("Spanish");
    }

    /// <summary>
    /// The requested name must exactly match a loaded language TextAsset's name. The first match
    /// becomes the current language. Otherwise only a warning is logged and the language stays
    /// unchanged.
    /// </summary>
    private void fSetLanguage(string lang)
    {
        TextAsset[] languages = Localization.instance.languages;

        foreach (TextAsset file in languages)
        {
            if (file.name == lang)
            {
                Localization.instance.currentLanguage = file.name;
                return;
            }
        }

        tGame.fWarning("tSettingsPanel.fSetLanguage - No language found [" + lang + "].");
    }

    private void fOnResetProgressClick(GameObject sender)
	{
        // Caching.CleanCache clears Unity's cached asset bundles before local progress and
        // achievements are reset.
        Caching.CleanCache();

		tGame.Instance.Player.fResetProgress();
		tGameCenter.fResetAchievements();
	}
	
	private void fOnRestorePurchasesClick(GameObject sender)
	{
		tGame.Instance.MenuFramework.fShowRestorePurchases();
	}
	
	private void fOnCheatMedalsClick( )
	{
		tGame.Instance.Player.ScoreTracker.fCheatMedals();	
	}
}
