/*
 * Runs the scene's UI panels: one main menu and one popup, each picked from MenuPanels by name,
 * plus a fixed set of dialogs and purchase panels shown and hidden with SetActive. Scene changes
 * are two-phase: fSceneTransition records a pending scene and starts the transition menu's tweens,
 * Update polls real time until the tween duration passes, and the completion message comes back to
 * TransitionMenuEnabled, which loads the scene and runs any queued action. Facebook login runs as
 * a coroutine: the login process, then an optional authentication capped at 15 seconds, then a
 * reload to the title scene. Dialog results are read from the tYesNoDialog component inside each
 * dialog.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

/// <summary>
/// MenuClose calls SetActive on every dialog and purchase panel it names, so each of those
/// serialized fields must be assigned in the Inspector.
/// </summary>
public class tMenuFramework : MonoBehaviour
{
	#region Serialized by Unity

	[SerializeField]
	private GameObject interfaceMenu;
	[SerializeField]
	private GameObject hudPanel;
	
	[SerializeField]
	private GameObject transitionMenu;
	[SerializeField]
	private GameObject mTitleMenu;
	
	[SerializeField]
	private GameObject[] MenuPanels;
	
	[SerializeField]
	private tTutorialController mTutorialController;

    [SerializeField]
    private GameObject mPurchaseGemsPanel;
    [SerializeField]
    private GameObject mPurchaseConfirm;
    [SerializeField]
    private GameObject mPurchaseConfirmGems;
	[SerializeField]
	private GameObject mPurchaseCongratsMenu;
	[SerializeField]
	private GameObject mPurchaseLivesMenu;
	[SerializeField]
	private GameObject mMiniKeyRingPanel;

    [SerializeField]
    private GameObject mMiniFriendSelector;
    [SerializeField]
    private GameObject mMiniFacebookRequest;

    [SerializeField]
    private GameObject mErrorDialog;
    [SerializeField]
    private GameObject mRestorePurchases;
    [SerializeField]
    private GameObject mYesNoDialog;
    [SerializeField]
    private GameObject mInfoDialog;
    [SerializeField]
    private GameObject mDownloadDialog;

    [SerializeField]
    private GameObject mCompanyLogoRoll;
    [SerializeField]
    private GameObject mForceUpdateDialog;
    [SerializeField]
    private GameObject mRateAppDialog;

    [SerializeField]
    private GameObject mFacebookFirstTimeDialog;
    [SerializeField]
    private GameObject mFacebookLikeDialog;

	[SerializeField]
	private GameObject mMagicOptionsDialog;

	#endregion

    #region Private Variables

    private GameObject currentMenu;
    private GameObject currentPopupMenu;
	private GameObject nextMenu;
	private GameObject nextPopupMenu;
    /// <summary>
    /// Set by fShowMiniGemPurchase. PopupClose sends it "fPopupClose" once and then clears it.
    /// </summary>
    private GameObject mPopupCloseReceiver;
    
    /// <summary>
    /// Scratch arrays, filled and read only inside EnableTransitionMenu.
    /// </summary>
    private UIButtonTween[] buttonTweeners;
    private TweenPosition[] targetTweeners;

    private eMenuID mCurrentMenuID;
    private eMenuID mCurrentPopupID;
	private eMenuID nextMenuID;
    private eMenuID nextPopupID;

	/// <summary>
	/// Non-null from EnableTransitionMenu until TransitionComplete. DisableTransitionMenu does
	/// nothing while it is set, so a running transition is not closed before its completion message
	/// is sent.
	/// </summary>
	private GameObject transitionOnCompleteTarget;

	private GameObject targetTween;

	/// <summary>
	/// The deadline is an absolute Time.realtimeSinceStartup value, so Time.timeScale does not
	/// stretch or freeze the wait.
	/// </summary>
	private bool isTransitioning;
	private float tweenTime;

	/// <summary>
	/// An empty string means no scene is pending. While it is non-empty, further fSceneTransition
	/// calls are ignored.
	/// </summary>
	private string mPendingScene = string.Empty;
    /// <summary>
    /// Runs right after the pending scene is loaded, then is cleared.
    /// </summary>
    private System.Action mPendingSceneAction;

    #endregion

    #region Public Methods

	/// <summary>
	/// Must equal the name of the private method TransitionMenuEnabled, because SendMessage finds
	/// the method by name.
	/// </summary>
	private const string cTransitionMenuEnabledMessage = "TransitionMenuEnabled";

	
	public tTutorialController TutorialController
	{
		get { return mTutorialController; }
		set { mTutorialController = value; }
	}

    public void ChangeTo(eMenuID menuID)
    {
		nextMenuID = menuID;
		ChangeMenu();
    }

    /// <summary>
    /// The panel lookup runs before PopupClose, so an unknown id throws and leaves the old popup
    /// open. Passing the id already shown hides the panel and shows it again. With eMenuID.None the
    /// matched panel is shown, but fGetCurrentPopup still returns None and no event fires.
    /// </summary>
    public void ChangePopupMenu(eMenuID popupID)
	{
        nextPopupID = popupID;
        nextPopupMenu = MenuPanel(nextPopupID);
        PopupClose();

		nextPopupMenu.SetActive(true);

        currentPopupMenu = nextPopupMenu;
        mCurrentPopupID = nextPopupID;

        if (popupID != eMenuID.None)
        {
            tAnalytics.fFireEvent(tAnalytics.eEventType.MenuView, tAnalytics.fCreateTags(
                "menu", popupID,
                "popup", true
            ));
        }
	}

    /// <summary>
    /// Does nothing when no popup is open. The receiver is told before the panel is hidden, and
    /// DontRequireReceiver means a receiver without fPopupClose causes no error.
    /// </summary>
    public void PopupClose()
    {
        if (currentPopupMenu != null)
        {
            if (mPopupCloseReceiver != null)
            {
                mPopupCloseReceiver.SendMessage("fPopupClose", SendMessageOptions.DontRequireReceiver);
                mPopupCloseReceiver = null;
            }

            currentPopupMenu.SetActive(false);

            currentPopupMenu = null;
            mCurrentPopupID = eMenuID.None;
        }
    }

    /// <summary>
    /// Hides the main menu and every listed dialog and purchase panel, whether or not each is open.
    /// The popup, title, HUD, company logo roll and force-update dialog are left unchanged.
    /// </summary>
    public void MenuClose()
    {
        if (currentMenu != null)
        {
			currentMenu.SetActive(false);
			currentMenu = null;
			mCurrentMenuID = eMenuID.None;
		}

        mPurchaseGemsPanel.SetActive(false);
        mPurchaseConfirm.SetActive(false);
        mPurchaseConfirmGems.SetActive(false);
		mPurchaseCongratsMenu.SetActive(false);
		mPurchaseLivesMenu.SetActive(false);
		mMiniKeyRingPanel.SetActive(false);

        mErrorDialog.SetActive(false);

        mMiniFriendSelector.SetActive(false);
        mMiniFacebookRequest.SetActive(false);
        mRestorePurchases.SetActive(false);
        mYesNoDialog.SetActive(false);
        mInfoDialog.SetActive(false);
        mDownloadDialog.SetActive(false);
        mRateAppDialog.SetActive(false);
        mFacebookFirstTimeDialog.SetActive(false);
        mFacebookLikeDialog.SetActive(false);
		mMagicOptionsDialog.SetActive(false);
    }

	/// <summary>
	/// The first pending request wins, and a second call before the load is dropped. Passing this
	/// object makes TransitionComplete message this component's TransitionMenuEnabled.
	/// </summary>
	public void fSceneTransition(string sceneName)
	{
        if (!string.IsNullOrEmpty(mPendingScene))
        {
            return;
        }

        mPendingScene = sceneName;
		EnableTransitionMenu(this.gameObject);
	}

    /// <summary>
    /// Offline, the player gets the network info dialog and no login process starts.
    /// </summary>
    public void fLoginToFacebook()
    {
        Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebook: BEGIN");

        if (!tFacebook.fPlatformSupportsFacebook())
        {
            Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebook: Menu doesn't support logging");
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebook: Internet not reachable");
            fShowInfoDialog("Error_Request_NetworkUnreachable", "Button_Ok");
            return;
        }

        Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebook: Beginning FacebookLoginProcess");
        StartCoroutine(fLoginToFacebookCoroutine());
    }

    /// <summary>
    /// The locals below are captured by the callbacks. They are written while the login process
    /// runs and read only after the wait loop ends.
    /// </summary>
    private IEnumerator fLoginToFacebookCoroutine()
    {
        Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebookCoroutine: BEGIN");

        bool shouldAuthenticate = false;
        bool shouldReload = false;
        string facebookId = null;
        string facebookToken = null;

        FacebookLoginProcess fbLoginProcess = NetworkProcess.CreateProcess<FacebookLoginProcess>(this.gameObject);

        FacebookLoginProcessParams fbLoginParams = new FacebookLoginProcessParams();
        
        fbLoginParams.AskForLogin = true;
        fbLoginParams.KeepDialogOpen = true;

        // Switches the dialog's buttons to a spinner while the connection is in progress. A null
        // dialog is skipped.
        fbLoginParams.OnBeginConnection = (tYesNoDialog dialog) =>
        {
            Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebookCoroutine: OnBeginConnection\tdialog: " + dialog);

            if (dialog != null)
            {
                dialog.fSetButtonState(tYesNoDialog.ButtonState.Spinner);
            }
        };

        // shouldReload is set even when there is no GameServer, so any successful login ends in a
        // reload to the title scene.
        fbLoginParams.Success = (tYesNoDialog dialog, string fbId, string fbToken) =>
        {
            shouldReload = true;

            Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebookCoroutine: fbLoginParams.Success BEGIN");

            facebookId = fbId;
            facebookToken = fbToken;

            if (tGame.Instance.GameServer != null)
            {
                Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebookCoroutine: fbLoginParams.Success: GameServer exists");

                tGame.Instance.GameServer.fFacebookSignIn(fbId, fbToken);

                if (tGame.Instance.GameServer.fCanAuthenticate())
                {
                    shouldAuthenticate = true;
                }
            }
        };

        // Hides both the yes/no and Facebook first-time dialogs, then resets the button state on
        // the dialog passed in. shouldReload stays false, so the coroutine ends without reloading.
        fbLoginParams.Failure = (tYesNoDialog dialog, FacebookLoginProcessParams.FailureType failureType) =>
        {
            Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebookCoroutine: fbLoginParams.Failure BEGIN");

            fHideYesNoDialog();
            fHideFacebookFirstTimeDialog();

            if (dialog != null)
            {
                dialog.fSetButtonState(tYesNoDialog.ButtonState.None);
            }
        };

        StartCoroutine(fbLoginProcess.RunCoroutine(fbLoginParams));

        // Wait for Facebook login process to finish
        while (fbLoginProcess.IsProcessing)
        {
            // Polls once per frame until the login process reports it has stopped.
            yield return null;
        }

        Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebookCoroutine: shouldAuthenticate: " + shouldAuthenticate);

        // Runs only if Success ran and the server reported that it can authenticate.
        // fHackRemoveUserData is called before the new authentication starts.
        if (shouldAuthenticate)
        {
            tGame.Instance.GameServer.fHackRemoveUserData();

            AuthenticationProcess authProcess = NetworkProcess.CreateProcess<AuthenticationProcess>(this.gameObject);
            AuthenticationProcessParams authParams = new AuthenticationProcessParams();

            authParams.FacebookId = facebookId;
            authParams.FacebookToken = facebookToken;

            StartCoroutine(authProcess.RunCoroutine(authParams));

            // This is a wall-clock cap of 15 seconds. After it passes, the coroutine moves on and
            // reloads even if authProcess is still running.
            DateTime timeout = DateTime.Now.AddSeconds(15);

            while (DateTime.Now < timeout && authProcess.IsProcessing)
            {
                yield return null;
            }
        }

        Trace.tTrace.Log(Trace.eTrace.Facebook, "fLoginToFacebookCoroutine: shouldReload: " + shouldReload);

        if (shouldReload)
        {
            fReloadFromPopup();
        }
    }

	/// <summary>
	/// Clears the dialog, popup and menu, then requests the TitleMenu scene. If a scene is already
	/// pending, that request is ignored, but the buttons are still re-enabled.
	/// </summary>
	private void fReloadFromPopup()
	{
		fHideYesNoDialog();
		PopupClose();
		MenuClose();
		fSceneTransition("TitleMenu");
		fEnableButtons(true);
	}

    /// <summary>
    /// BroadcastMessage reaches interfaceMenu and all of its children. Those without fEnableButtons
    /// are skipped silently.
    /// </summary>
    public void fEnableButtons(bool enable)
    {
		interfaceMenu.BroadcastMessage("fEnableButtons", enable, SendMessageOptions.DontRequireReceiver);
    }

	/// <summary>
	/// Sending "OnClick" starts the transition menu's button tweens. The deadline comes from each
	/// group-0 button's target TweenPosition in the same group, and if several match, the last one
	/// wins. For example, a 0.5 s duration at realtime 10.0 gives tweenTime 10.5. If nothing
	/// matches, isTransitioning stays false and Update never calls TransitionComplete.
	/// </summary>
	public void EnableTransitionMenu(GameObject messageReceiver)
	{
		transitionOnCompleteTarget = messageReceiver;
		transitionMenu.SendMessage( "OnClick" );
		buttonTweeners = transitionMenu.GetComponents<UIButtonTween>();
		
		foreach(UIButtonTween button in buttonTweeners)
		{
			if(button.tweenGroup == 0)
			{
				targetTween=button.tweenTarget.gameObject;
				targetTweeners = targetTween.GetComponents<TweenPosition>();
				
				foreach(TweenPosition item in targetTweeners)
				{
					if(item.tweenGroup == button.tweenGroup)
					{
						tweenTime = Time.realtimeSinceStartup + item.duration;
						isTransitioning = true;
					}
				}
			}
		}
	}
	/// <summary>
	/// SendMessage uses the default RequireReceiver here, so Unity logs an error if the target has
	/// no TransitionMenuEnabled method. The target is cleared afterwards so DisableTransitionMenu
	/// can act again.
	/// </summary>
	public void TransitionComplete()
	{
		transitionOnCompleteTarget.SendMessage(cTransitionMenuEnabledMessage);
		transitionOnCompleteTarget = null;
	}
	/// <summary>
	/// Only acts when no transition is waiting to complete. It broadcasts "OnDoubleClick" to the
	/// transition menu and its children.
	/// </summary>
	public void DisableTransitionMenu()
	{
		if (transitionOnCompleteTarget == null && transitionMenu != null)
		{
			transitionMenu.BroadcastMessage("OnDoubleClick");
		}
	}

	public bool fGetInterfaceEnabled()
	{
		return interfaceMenu.activeSelf;
	}
	public void fSetInterfaceEnabled(bool enable)
	{
        interfaceMenu.SetActive(enable);
    }

	/// <summary>
	/// GetComponentInChildren skips inactive objects by default, so the timer is only set while a
	/// tInterfaceMenu is active.
	/// </summary>
	public void fSetInterfaceLifeTimer(string timer)
	{
		if(interfaceMenu.transform.GetComponentInChildren<tInterfaceMenu>())
		{
			interfaceMenu.transform.GetComponentInChildren<tInterfaceMenu>().fSetLifeCountTime(timer);
		}
	}

	public bool fGetHudEnabled()
	{
		return hudPanel.activeSelf;
	}
	public void fSetHudEnabled(bool enable)
	{
        hudPanel.SetActive(enable);
    }

	public bool fGetTitleEnabled()
	{
		return mTitleMenu.activeSelf;
	}

	public GameObject fGetCurrentMenuObject()
	{
		return currentMenu;
	}

	public eMenuID fGetCurrentMenu()
	{
		return mCurrentMenuID;
	}

    public eMenuID fGetCurrentPopup()
    {
        return mCurrentPopupID;
    }

    public void fSetTitleEnabled(bool enable)
	{
        mTitleMenu.SetActive(enable);
    }

    public void fSetCompanyLogoRollEnabled(bool enabled)
    {
        mCompanyLogoRoll.SetActive(enabled);
    }

    /// <summary>
    /// Reports finished when no active tCompanyLogoRoll is found, including when the roll object is
    /// inactive, so callers waiting on it do not stall.
    /// </summary>
    public bool fCompanyLogoRollFinished()
    {
        tCompanyLogoRoll logoRoll = mCompanyLogoRoll.GetComponentInChildren<tCompanyLogoRoll>();

        if(logoRoll == null)
        {
            return true;
        }

		return logoRoll.Finished;
    }
    
    /// <summary>
    /// The static store settings must be set before the Shop popup opens. The receiver is assigned
    /// after ChangePopupMenu, because that call's PopupClose would otherwise notify and clear it at
    /// once.
    /// </summary>
    public void fShowMiniGemPurchase(GameObject onCompleteReceiver)
    {
        tStorePanel.fSetCategory("MiniGemPopupMulti");
        tStorePanel.fSetTitleKey("Store_TitleGems");

        tStorePanel.fSetZOffset(-1);
        tStorePanel.fSetCloseOnPurchase(true);
        ChangePopupMenu(eMenuID.Shop);
        mPopupCloseReceiver = onCompleteReceiver;

        tAnalytics.fFireEvent(tAnalytics.eEventType.MenuView, new tAnalytics.tStep("MiniGemPurchase"));
    }

    /// <summary>
    /// The panel is activated before GetComponentInChildren runs, because the default search skips
    /// inactive components.
    /// </summary>
    public void fShowPurchaseConfirm(iOffer offerToPurchase, tMiniBoostPurchaseMenu.tConfirmHandler confirmHandler)
    {
        mPurchaseConfirm.SetActive(true);
        mPurchaseConfirm.GetComponentInChildren<tMiniBoostPurchaseMenu>().fSetOfferToPurchase(offerToPurchase, confirmHandler);
    }

    public void fShowPurchaseConfirmGems(iOffer offerToPurchase, tMiniBoostPurchaseMenu.tConfirmHandler confirmHandler)
    {
        mPurchaseConfirmGems.SetActive(true);
        mPurchaseConfirmGems.GetComponentInChildren<tMiniBoostPurchaseMenu>().fSetOfferToPurchase(offerToPurchase, confirmHandler);
    }

    /// <summary>
    /// Uses the same panel as fShowPurchaseConfirm but fills it with a description instead of a
    /// purchase handler.
    /// </summary>
    public void fShowOfferDescription(iOffer offerToDescribe)
    {
        mPurchaseConfirm.SetActive(true);
        mPurchaseConfirm.GetComponentInChildren<tMiniBoostPurchaseMenu>().fSetOfferToDescription(offerToDescribe);
    }

	public void fShowPurchaseCongratsMenu(iOffer confirmedPurchase, string descriptionKey, System.Action calledOnEnd)
	{
		mPurchaseCongratsMenu.SetActive(true);
		mPurchaseCongratsMenu.GetComponentInChildren<tPurchaseCongratsMenu>().fSetOffer(confirmedPurchase, descriptionKey, calledOnEnd);
	}
	
	public void fShowItemCongratsMenu(tInventoryItemDef item, uint count, string descriptionKey, System.Action calledOnEnd)
	{
		mPurchaseCongratsMenu.SetActive(true);
		mPurchaseCongratsMenu.GetComponentInChildren<tPurchaseCongratsMenu>().fSetItem(item, count, descriptionKey, calledOnEnd);
	}

	/// <summary>
	/// The analytics step defaults to MagicWarning and becomes OutOfMagic when the player is out of
	/// magic. The level comes from the map's selection when a tMapScene exists, otherwise from the
	/// current scene's stats.
	/// </summary>
	public void fShowMiniLivesPurchaseMenu(GameObject onCompleteReceiver, eMiniLivesMode mode, bool becauseOfLowMagic = false)
	{
		if (becauseOfLowMagic)
		{
			tMapScene map = FindObjectOfType(typeof(tMapScene)) as tMapScene;
			
			tAnalytics.tStep step = new tAnalytics.tStep(tAnalytics.eMessageStep.MagicWarning);
			if (tGame.Instance.Player.PlayerState.OutOfMagic)
			{
				step = new tAnalytics.tStep(tAnalytics.eMessageStep.OutOfMagic);
			}
			
			if (map)
			{
				tAnalytics.fFireEvent(tAnalytics.eEventType.Messages, step, new tAnalytics.tLevel(map.fGetSelectedActID(), map.fGetSelectedLevelID()));
			}
			else
			{
				tAnalytics.fFireEvent(tAnalytics.eEventType.Messages, step, new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats));
			}
		}
		
		mPurchaseLivesMenu.SetActive(true);
		mPurchaseLivesMenu.GetComponentInChildren<tMiniLivesPurchaseMenu>().fSetCompleteReceiver(onCompleteReceiver, mode);

        tAnalytics.fFireEvent(tAnalytics.eEventType.MenuView, new tAnalytics.tStep("MiniLivesPurchase"));
	}

	private const string cMagicOptionTitleKey_Standard = "Tutorial_Title_Magic";
	private const string cMagicOptionTitleKey_OutOfMagic = "MagicDepleted_Title";

	/// <summary>
	/// If the dialog has no tMiniLivesPurchaseMenu, it stays open with no receiver or title set.
	/// Options modes other than Standard and OutOfMagic keep whatever title the menu already has.
	/// </summary>
	public void fShowMagicOptionsDialog(GameObject receiver, eMiniLivesMode mode, eMagicOptionsMode optionsMode)
	{
		mMagicOptionsDialog.SetActive(true);
		tMiniLivesPurchaseMenu purchaseMenu = mMagicOptionsDialog.GetComponentInChildren<tMiniLivesPurchaseMenu>();
		if (purchaseMenu == null)
		{
			return;
		}
		purchaseMenu.fSetCompleteReceiver(receiver, mode);

		if (optionsMode == eMagicOptionsMode.Standard)
		{
			purchaseMenu.fSetTitleLocKey(cMagicOptionTitleKey_Standard);
		}
		else if (optionsMode == eMagicOptionsMode.OutOfMagic)
		{
			purchaseMenu.fSetTitleLocKey(cMagicOptionTitleKey_OutOfMagic);
		}

	}
	
	public void fShowMiniKeyRingPurchase(GameObject receiver)
	{
		mMiniKeyRingPanel.SetActive(true);
		mMiniKeyRingPanel.GetComponentInChildren<tMiniKeyRingPurchase>().fSetCompleteReceiver(receiver);
	}
	
    /// <summary>
    /// The analytics event is fired before the dialog is shown and filled in.
    /// </summary>
    public void fShowErrorDialog(string errorCodeKey, bool timeOut, bool forceTitleScreen, params string[] args)
	{
        tAnalytics.fFireEvent(tAnalytics.eEventType.Messages, new tAnalytics.tStep(tAnalytics.eMessageStep.ErrorDialog), tAnalytics.fCreateTags(
            "errorCode", errorCodeKey
        ));

        mErrorDialog.SetActive(true);
        mErrorDialog.GetComponentInChildren<tErrorDialog>().fSetErrorCode(errorCodeKey, timeOut, forceTitleScreen, args);
    }

	public void fHideErrorDialog()
	{
        if(mErrorDialog.activeSelf)
        {
		    mErrorDialog.SetActive(false);
        }
	}

    public void fShowRestorePurchases() 
	{
		mRestorePurchases.SetActive(true);
        tAnalytics.fFireEvent(tAnalytics.eEventType.MenuView, new tAnalytics.tStep("RestorePurchases"));
    }

    public bool fIsShowingErrorDialog()
    {
        return mErrorDialog.activeSelf;
    }

    /// <summary>
    /// Returns null while the selector is hidden, so callers must check for null.
    /// </summary>
    public tFriendSelector fMiniFriendSelector()
    {
		if (!mMiniFriendSelector.activeSelf)
		{
			return null;
		}
		return mMiniFriendSelector.GetComponentInChildren<tFriendSelector>();
    }

    public void fShowMiniFriendSelector(bool show)
    {
        if(mMiniFriendSelector.activeSelf == show)
        {
            return;
        }

        mMiniFriendSelector.SetActive(show);
    }

    public tMiniFacebookRequest fMiniFacebookRequest()
    {
        if(!mMiniFacebookRequest.activeSelf)
        {
            return null;
        }
        return mMiniFacebookRequest.GetComponentInChildren<tMiniFacebookRequest>();
    }

    /// <summary>
    /// A call that matches the current state returns before the analytics event, so the event fires
    /// only on a real show or hide.
    /// </summary>
    public void fShowMiniFacebookRequest(bool show)
    {
        if (mMiniFacebookRequest.activeSelf == show)
        {
            return;
        }

        mMiniFacebookRequest.SetActive(show);

        tAnalytics.fFireEvent(tAnalytics.eEventType.MenuView, new tAnalytics.tStep("MiniFacebookRequest"));
    }

    public void fShowYesNoDialog(string descLocKey, string yesKey, string noKey, params string[] descArgs)
    {
		mYesNoDialog.SetActive(true);
		mYesNoDialog.GetComponentInChildren<tYesNoDialog>().fSetDescription(descLocKey, yesKey, noKey, descArgs);
    }

    public void fShowYesNoDialogWithTitle(string titleLocKey, string descLocKey, string yesKey, string noKey, params string[] descArgs)
    {
        mYesNoDialog.SetActive(true);
        mYesNoDialog.GetComponentInChildren<tYesNoDialog>().fSetTitleAndDescription(titleLocKey, descLocKey, yesKey, noKey, descArgs);
    }

    public void fHideYesNoDialog()
    {
        if(mYesNoDialog.activeSelf)
        {
            mYesNoDialog.SetActive(false);
        }
    }

    /// <summary>
    /// The yes/no dialog takes priority over the Facebook first-time dialog. Null means neither is
    /// showing.
    /// </summary>
    public tYesNoDialog fGetYesNoDialog()
    {
        tYesNoDialog dialog = null;

        if(mYesNoDialog != null && mYesNoDialog.activeSelf)
        {
            dialog = mYesNoDialog.GetComponentInChildren<tYesNoDialog>();
        }
        else if(mFacebookFirstTimeDialog != null && mFacebookFirstTimeDialog.activeSelf)
        {
            dialog = mFacebookFirstTimeDialog.GetComponentInChildren<tYesNoDialog>();
        }

        return dialog;
    }

    public bool fIsShowingYesNoDialog()
    {
        return mYesNoDialog.activeSelf;
    }

    /// <summary>
    /// Null means no dialog is open. Otherwise it returns the dialog's own nullable Result, which
    /// may come from the Facebook first-time dialog.
    /// </summary>
    public bool? fYesNoDialogResult()
    {
        tYesNoDialog dialog = fGetYesNoDialog();

        if(dialog == null)
        {
            return null;
        }

        return dialog.Result;
    }

    public void fShowRateAppDialog()
    {
        mRateAppDialog.SetActive(true);
    }

    public void fHideRateAppDialog()
    {
        if (mRateAppDialog.activeSelf)
        {
            mRateAppDialog.SetActive(false);
        }
    }

    public bool fIsShowingRateAppDialog()
    {
        return mRateAppDialog.activeSelf;
    }

    /// <summary>
    /// Unlike fYesNoDialogResult, there is no null check. The default GetComponentInChildren finds
    /// nothing on an inactive dialog, so call this only while the dialog is showing.
    /// </summary>
    public bool? fRateAppDialogResult()
    {
        return mRateAppDialog.GetComponentInChildren<tYesNoDialog>().Result;
    }

    public void fShowFacebookFirstTimeDialog()
    {
        mFacebookFirstTimeDialog.SetActive(true);
    }

    public void fHideFacebookFirstTimeDialog()
    {
        if (mFacebookFirstTimeDialog.activeSelf)
        {
            mFacebookFirstTimeDialog.SetActive(false);
        }
    }

    public bool fIsShowingFacebookFirstTimeDialog()
    {
        return mFacebookFirstTimeDialog.activeSelf;
    }

    /// <summary>
    /// Same requirement as fRateAppDialogResult: the dialog must be active when this is called.
    /// </summary>
    public bool? fFacebookFirstTimeDialogResult()
    {
        return mFacebookFirstTimeDialog.GetComponentInChildren<tYesNoDialog>().Result;
    }

    public void fShowFacebookLikeDialog()
    {
        mFacebookLikeDialog.SetActive(true);
    }

    public void fHideFacebookLikeDialog()
    {
        if (mFacebookLikeDialog.activeSelf)
        {
            mFacebookLikeDialog.SetActive(false);
        }
    }

    public bool fIsShowingFacebookLikeDialog()
    {
        return mFacebookLikeDialog.activeSelf;
    }

    public bool? fFacebookLikeDialogResult()
    {
        return mFacebookLikeDialog.GetComponentInChildren<tYesNoDialog>().Result;
    }

	/// <summary>
	/// Reuses a tYesNoDialog with only one button key. The no key and the arguments are passed as
	/// null.
	/// </summary>
	public void fShowInfoDialog(string descLocKey, string buttonKey)
	{
        mInfoDialog.SetActive(true);
        mInfoDialog.GetComponentInChildren<tYesNoDialog>().fSetDescription(descLocKey, buttonKey, null, null);
	}

    public bool fIsShowingInfoDialog()
    {
        return mInfoDialog.activeSelf;
    }

    public void fHideInfoDialog()
    {
        if(mInfoDialog.activeSelf)
        {
            mInfoDialog.SetActive(false);
        }
    }

    /// <summary>
    /// Returns false and shows the network info dialog instead when offline. Returns true once the
    /// bundles are handed to the download dialog.
    /// </summary>
    public bool fShowDownloadDialog(string[] bundlesToLoad, bool refreshManifestBeforeLoading) 
	{
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            fShowInfoDialog("Error_Request_NetworkUnreachable", "Button_Ok");
            return false;
        }

		mDownloadDialog.SetActive(true);
		mDownloadDialog.GetComponentInChildren<tDownloadDialog>().fSetBundles(bundlesToLoad, refreshManifestBeforeLoading);

        tAnalytics.fFireEvent(tAnalytics.eEventType.MenuView, new tAnalytics.tStep("DownloadDialog"));
        return true;
	}

	/// <summary>
	/// The hide event fires even when the dialog was already hidden.
	/// </summary>
	public void fHideDownloadDialog() 
	{
		if (mDownloadDialog.activeSelf)
		{
			mDownloadDialog.SetActive(false);
		}

        tAnalytics.fFireEvent(tAnalytics.eEventType.MenuView, new tAnalytics.tStep("DownloadDialog.Hide"));
    }

    public bool fIsShowingDownloadDialog()
    {
        return mDownloadDialog.activeSelf;
    }

    public void fShowForceUpdateDialog() 
	{
		mForceUpdateDialog.SetActive(true);
	}

    #endregion

    /// <summary>
    /// Hands off to tInterfaceMenu when one is active. Otherwise it queues enabling the interface
    /// and title, to run after the TitleMenu load. The action is stored before fSceneTransition, so
    /// if another scene is already pending, that scene's load runs this action.
    /// </summary>
    public void fReturnToTitle()
    {
        tInterfaceMenu interfaceMenuComponent = interfaceMenu.transform.GetComponentInChildren<tInterfaceMenu>();

        if (interfaceMenuComponent != null)
        {
            interfaceMenuComponent.fReturnToTitle();
        }
        else
        {
            mPendingSceneAction = () =>
            {
                fSetInterfaceEnabled(true);
                fSetTitleEnabled(true);
            };

            fSceneTransition("TitleMenu");
        }
    }

    /// <summary>
    /// Does nothing when the loaded level is already TitleMenu.
    /// </summary>
    public void fTryReturnToTitle()
    {
        if (string.Compare(Application.loadedLevelName, "TitleMenu") == 0)
        {
            return;
        }

        fReturnToTitle();
    }

    /// <summary>
    /// Covers the listed dialogs plus any current menu or popup. Purchase panels, the title and the
    /// force-update dialog are not counted.
    /// </summary>
    public bool fIsShowingSomething()
    {
        return fIsShowingErrorDialog()
            || fIsShowingYesNoDialog()
            || fIsShowingRateAppDialog()
            || fIsShowingFacebookFirstTimeDialog()
            || fIsShowingFacebookLikeDialog()
            || fIsShowingInfoDialog()
            || fIsShowingDownloadDialog()
            || fGetCurrentMenu() != eMenuID.None
            || fGetCurrentPopup() != eMenuID.None;
    }

    /// <summary>
    /// Fires TransitionComplete once, on the first frame whose real time reaches the deadline.
    /// </summary>
    protected void Update()
	{
		if(isTransitioning)
		{
			if(Time.realtimeSinceStartup >= tweenTime)
			{
				tweenTime = 0;
				isTransitioning = false;

				TransitionComplete();
			}
		}
	}

	/// <summary>
	/// With duplicate names, the first panel in array order is returned. No match throws
	/// InvalidOperationException.
	/// </summary>
	GameObject MenuPanel(eMenuID id)
	{
        string panelLoaderName = ExtensionMethods.GetPanelLoaderName(id);

		return MenuPanels.First(go => go.name == panelLoaderName);
	}

	/// <summary>
	/// When the next panel is the current one, it is hidden and then shown again. A menu view event
	/// is fired for every id except None.
	/// </summary>
	private void ChangeMenu()
	{
		nextMenu = MenuPanel(nextMenuID);

		if (currentMenu != null)
		{
			currentMenu.SetActive(false);
		}

		nextMenu.SetActive(true);

		currentMenu = nextMenu;
		mCurrentMenuID = nextMenuID;

		if (nextMenuID != eMenuID.None)
		{
			tAnalytics.fFireEvent(tAnalytics.eEventType.MenuView, tAnalytics.fCreateTags(
				"menu", nextMenuID,
				"popup", false
			));
		}
	}

	/// <summary>
	/// Reached only by name through SendMessage. It returns when no scene is pending. The pending
	/// state is cleared after the action runs, so an fSceneTransition call made inside the action
	/// is ignored.
	/// </summary>
	private void TransitionMenuEnabled()
	{
        if (string.IsNullOrEmpty(mPendingScene))
        {
            return;
        }

        tGame.Instance.fLoadScene(mPendingScene);

        if (mPendingSceneAction != null)
        {
            mPendingSceneAction();
        }

        mPendingSceneAction = null;
        mPendingScene = string.Empty;
	}
}
