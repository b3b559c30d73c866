/*
 * Drives the map screen's top interface. It shows buttons and counters, animates the gem count
 * toward the inventory total, toggles the spin button and its countdown, and picks which Facebook
 * label shows. When the level map finishes initializing, it compares the last level's stored and
 * current medals and grants the summed medal rewards through a rewards overlay. It then runs the
 * rate-app or Facebook-like process, or drains the queue of menu actions. Queued actions, added by
 * the public fQueue methods, also drain one per frame from Update once the player is signed in and
 * no rewards overlay exists. Start must run before Update, since Update uses the gem ticker that
 * Start creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Trace;
using static JalraRix.Easing;
using UnityEngine;

public class tInterfaceMenu : MonoBehaviour
{
	[SerializeField] private GameObject mBackButton;
	[SerializeField] private GameObject mInviteButton;
	[SerializeField] private GameObject mSlotMachineButton;
	[SerializeField] private GameObject mTickerContainer;
	[SerializeField] private tRefillCounterIcon mRefillCounterIcon;
	[SerializeField] private UILabel mGemCount;
	/// <summary>
	/// Seconds the gem ticker takes to move toward a new gem total; passed to the Ticker in Start.
	/// </summary>
	[SerializeField] private float mGemCountDuration = 0.5f;
	[SerializeField] private UISprite mSpinSprite;
	[SerializeField] private UIButton mSpinButton;
	[SerializeField] private ParticleSystem mSpinParticle;
	[SerializeField] private UILabel mSpinTimerLabel;
    
	[SerializeField] private GameObject mFacebookLabel_Invite;
	[SerializeField] private GameObject mFacebookLabel_Connect;
	[SerializeField] private GameObject mFacebookLabel_Share;

	[SerializeField] private GameObject mMedalRewardsAttach;
	[SerializeField] private GameObject mMedalRewardsPrefab;

    /// <summary>
    /// Created in Start. Update sets its goal to the current gem count each frame, and its OnChange
    /// writes the value to mGemCount.
    /// </summary>
    Ticker mGemTicker;
    Ticker mRefillTicker;
    tProgressGate mQueuedProgressGate;
	
	// Use enqueued actions since they are activated outside of UI Update call
	private List<Action> mMenuActions = new List<Action>();

	/// <summary>
	/// Compared in fUpdateSpinTimerLabel with the seconds left; an equal value hides the timer
	/// label.
	/// </summary>
	int mPreviousSpinSeconds = -1;

	/// <summary>
	/// Closes any popup and menu, moves to the title scene, and turns the buttons back on.
	/// </summary>
	public void fReturnToTitle()
	{
		tGame.Instance.MenuFramework.PopupClose();
		tGame.Instance.MenuFramework.MenuClose();
		tGame.Instance.MenuFramework.fSceneTransition("TitleMenu");
		tGame.Instance.MenuFramework.fEnableButtons( true );
	}
	public void fSetBackButtonEnabled(bool enable)
	{
		if(null != mBackButton){
			mBackButton.SetActive(enable);
		}
	}
	
	/// <summary>
	/// Toggles the gem label's parent object, so everything under that parent shows or hides with
	/// it.
	/// </summary>
	public void fSetGemCountEnabled(bool enable)
	{
		mGemCount.transform.parent.gameObject.SetActive(enable);
	}
	/// <summary>
	/// Toggles the spin button's parent object; a missing button is ignored.
	/// </summary>
	public void fSetSpinTokenCountEnabled(bool enable)
	{
		if( mSpinButton != null ){
			mSpinButton.transform.parent.gameObject.SetActive(enable);
		}
	}
	/// <summary>
	/// Called each frame from Update while signed in, with true when the inventory holds at least
	/// one spin item. Enabled uses white colors, plays the sprite animation and particles, and
	/// hides the timer. Disabled uses the button's disabled color, stops both, and shows a
	/// refreshed timer.
	/// </summary>
	public void fSetSpinTokenButtonActive( bool enable )
	{
		if( mSpinButton == null ){
			return;
		}
		
		if( enable != false ){
			mSpinButton.hover = Color.white;
			mSpinButton.defaultColor = Color.white;
			mSpinSprite.animation.Play();
			mSpinParticle.gameObject.SetActive(true);
			mSpinTimerLabel.gameObject.SetActive(false);
		} else {
			mSpinButton.hover = mSpinButton.disabledColor;
			mSpinButton.defaultColor = mSpinButton.disabledColor;
			mSpinSprite.animation.Stop();
			mSpinParticle.gameObject.SetActive(false);
			mSpinTimerLabel.gameObject.SetActive(true);
			fUpdateSpinTimerLabel();
		}
		
		// Applies the chosen colors to the button immediately rather than through a transition.
		mSpinButton.UpdateColor(enable, true);
	}
	public void fSetRefillCountEnabled(bool enable)
	{
        mRefillCounterIcon.gameObject.SetActive(enable);
	}
	public void fSetLifeCountTime(string timeToNextRefill)
	{
        mRefillCounterIcon.fSetRefillTime(timeToNextRefill);
	}

	public void fSetSlotMachineButtonEnabled(bool enable)
	{
		if(null != mSlotMachineButton){
			mSlotMachineButton.SetActive(enable);
		}
	}

	/// <summary>
	/// True while queued menu actions are still waiting to run.
	/// </summary>
	public bool fHasPendingMenuActions() {
		return (mMenuActions.Count > 0);
	}
	
	/// <summary>
	/// Removing before adding keeps a single subscription when the component is enabled more than
	/// once; if no map controller exists yet, nothing is subscribed.
	/// </summary>
	void OnEnable()
	{
		// Listen for shiny things to occur
		tLevelMapController levelMap = (tLevelMapController)FindObjectOfType( typeof(tLevelMapController) );
		if(levelMap != null){
			levelMap.OnInitalized -= fOnLevelMapInitialized;
			levelMap.OnInitalized += fOnLevelMapInitialized;
		}
	}

	/// <summary>
	/// On the map scene, turns on the back button, gem count, invite, slot machine and spin count,
	/// and sends OnClick to the ticker container without requiring a receiver. The gem label and
	/// the ticker both start at the current gem count, so the first Update has nothing to animate.
	/// </summary>
	void Start()
	{
        if (FindObjectOfType(typeof(tTitleScene))){
			tGame.fError("Interface-active-in-title-screen is the old way.");
		}
		else if (FindObjectOfType(typeof(tMapScene)))
		{
            fSetBackButtonEnabled(true);
            fSetGemCountEnabled(true);
            mInviteButton.SetActive(true);
            if (null != mTickerContainer){
				mTickerContainer.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			fSetSlotMachineButtonEnabled(true);
			fSetSpinTokenCountEnabled(true);
		}

		uint gemCount = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount();
		if (mGemCount != null) { mGemCount.text = gemCount.ToString(); }
		mGemTicker = new Ticker(Style.Linear, mGemCountDuration, gemCount);
		mGemTicker.OnChange += fUpdateGemCount;
	}

	// React to level map changes
	void fOnLevelMapInitialized( tLevelMapController mapController ){
		tLevelProgressData CurrentProgress = tGame.Instance.Player.fGetLevelProgressData();
		// get current medal for previous level
		tLevelStats prevLevel = tGame.Instance.LevelMap.fGetLastPlayedLevel();
		//  if LastPlayLevel is null, get the level at LastScoreLevelIndex from LevelTable
		if( prevLevel == null  ){
			prevLevel = tGame.Instance.LevelTable.fGetLevelStats( CurrentProgress.fGetLastScoredLevelIndex() );
		}
		if( prevLevel == null ){
			tTrace.Log( eTrace.LevelMap, "prevLevel is NULL" );
			return;
		}
		tLevelNode prevNode = mapController.fGetLevelNode( prevLevel.ActId , prevLevel.LevelId );
		
		int prevIndex = tLevelStatsExtension.fGetLevelIndex( prevNode.fGetActId() , prevNode.fGetLevelId() );
		tTrace.Log( eTrace.LevelMap, "PrevLevel:\t{0}\n\tlastActiveNode:\t{1}\n\tlevelIndex:\t{2}\n\tprogress:\t{3}\n\tprevLevelMedal:\t{4}\n\tcurrentLevelMedal:\t{5}",
			prevLevel, prevNode, prevIndex,
			CurrentProgress, CurrentProgress.fPrevLevelMedal( prevIndex ), CurrentProgress.fLevelMedal( prevIndex ) );
		
		// for level x: is the new medal level greater than the old medal level
		tLevelStats.tMedal prevMedal = CurrentProgress.fPrevLevelMedal( prevIndex );
		tLevelStats.tMedal newMedal = CurrentProgress.fLevelMedal( prevIndex );
		if( newMedal != prevMedal )
		{
			// Give player medal and level complete rewards
			fGiveMedalRewards( prevMedal, newMedal, () => {  
				StartCoroutine( fInitializePopupCoroutine(prevLevel.ActId, prevLevel.LevelId) );
			} );
			// change stored medal
			CurrentProgress.fUpdatePrevLevelMedal( prevIndex );
		} else {
			StartCoroutine( fInitializePopupCoroutine(prevLevel.ActId, prevLevel.LevelId) );
		}

	}
	
	/// <summary>
	/// Runs at most one of three branches: the rate-app process, else the Facebook-like process,
	/// else draining mMenuActions. Each network process is started as its own coroutine and polled
	/// once per frame until IsProcessing turns false. In the draining branch nothing runs while a
	/// menu is open or a rewards overlay exists, but the loop keeps yielding each frame, so it
	/// waits until both clear.
	/// </summary>
	IEnumerator fInitializePopupCoroutine( tLevelStats.tActId actId , tLevelStats.tLevelId levelId )
	{
		if(tGameData.Instance.RateAppData.ShouldShowDialog(actId, levelId))
		{
			// Rate App logic
			tRateAppProcessParams processParams = new tRateAppProcessParams();
			processParams.actId = actId;
			processParams.levelId = levelId;
			
			tRateAppProcess process = NetworkProcess.CreateProcess<tRateAppProcess>(gameObject);
			StartCoroutine( process.RunCoroutine(processParams) );
			
			while( process.IsProcessing )
			{
				yield return null;
			}
		}
		else if(tGameData.Instance.FacebookData.ShouldShowFacebookLikeDialog(actId, levelId))
		{
			// Facebook logic
			tFacebookLikeProcess process = NetworkProcess.CreateProcess<tFacebookLikeProcess>(gameObject);
			tFacebookLikeProcessParams processParams = new tFacebookLikeProcessParams();
			processParams.actId = actId;
			processParams.levelId = levelId;
			
			StartCoroutine( process.RunCoroutine(processParams) );
			
			while( process.IsProcessing )
			{
				yield return null;
			}
			
			// Recorded only after the process has stopped processing.
			tGameData.Instance.FacebookData.RegisterFacebookLikeShown(actId, levelId);
		}
		else
		{
			// Invoke other queued events
			while((mMenuActions.Count > 0) )
			{
				// Prevent errors by blocking when certain conditions are not met
				if( tGame.Instance.MenuFramework.fGetCurrentMenu() == eMenuID.None && !tRewardsOverlay.Exists ) {
					// The head is run before it is removed, keeping first-in, first-out order
					// together with Update, which drains the same list.
					Action menuAction = mMenuActions[0];
					menuAction();
					mMenuActions.RemoveAt( 0 );
				}
				
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Each frame this advances the gem ticker toward the live gem count and refreshes the spin
	/// timer. Everything after the sign-in check waits for sign-in, including the spin button
	/// state, the Facebook label and queued actions.
	/// </summary>
	void Update()
	{
        mGemTicker.Goal = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount();
        mGemTicker.Update();
		
		fUpdateSpinTimerLabel();
		
        // Check player login state
		if (!tGame.Instance.fSignedIn()) {
			return;
		}
		
		fSetSpinTokenButtonActive(tGame.Instance.Player.PlayerState.Inventory.fGetItemCount("spin") > 0);
		// update facebook label
		fUpdateFacebookLabel();
		
		// Runs at most one queued action per frame, and none while a rewards overlay exists;
		// unlike the coroutine, this path does not check the current menu.
		if (mMenuActions.Count > 0 && !tRewardsOverlay.Exists) {
			Action menuAction = mMenuActions[0];
			menuAction();
			mMenuActions.RemoveAt( 0 );
		}
	}
    
	/// <summary>
	/// Unsubscribes fOnLevelMapInitialized from the map controller found in the scene, if there is
	/// one.
	/// </summary>
	void Destroy()
	{
		// Cleanup
		tLevelMapController levelMap = (tLevelMapController)FindObjectOfType( typeof(tLevelMapController) );
		if(levelMap != null){
			levelMap.OnInitalized -= fOnLevelMapInitialized;
		}
	}
	
	/// <summary>
	/// OnChange target of the gem ticker; the fractional value is truncated, so 41.8 shows as 41.
	/// </summary>
	void fUpdateGemCount(float val){
        if (mGemCount != null) {
            mGemCount.text = ((int)val).ToString(); 
        }
	}
	
	void fUpdateRefillCount(float val){
	}
	
	
	/// <summary>
	/// With zero spin items this opens the SpinToken menu instead of moving to the slot machine
	/// scene.
	/// </summary>
	void fTransitionToSlotMachine()
    {
		uint numSpinTokens = tGame.Instance.Player.PlayerState.Inventory.fGetItemCount("spin");
		if (numSpinTokens == 0) {
			tGame.Instance.MenuFramework.ChangeTo(eMenuID.SpinToken);
			return;
		}
		
		tGame.Instance.MenuFramework.fSceneTransition("SlotMachine");
	}
	
	/// <summary>
	/// Connect shows when there is no valid Facebook session. With a session, Share shows while a
	/// wall post is pending, and Invite shows otherwise. The loop then activates only the chosen
	/// label and deactivates the other two.
	/// </summary>
	void fUpdateFacebookLabel() {
		GameObject target = null;
		if (tFacebook.fIsSessionValid()) {
			tRequestManager requestManager = tGame.Instance.RequestManager;
			if (requestManager.WallPostPending) {
				target = mFacebookLabel_Share;
			} else {
				target = mFacebookLabel_Invite;
			}
		} else {
			target = mFacebookLabel_Connect;
		}
		
		GameObject[] arr = {mFacebookLabel_Share, mFacebookLabel_Invite, mFacebookLabel_Connect};
		foreach (GameObject go in arr) {
			if (go == target) {
				go.SetActive(true);
			} else {
				go.SetActive(false);
			}
		}
	}
	
	public void fQueueShowProgressGate(tProgressGate progressGate)
	{
		// The null check runs when the action executes, so a null gate still takes a queue slot
		// and then does nothing.
		fEnqueueMenuAction(() => { if(progressGate != null) { progressGate.fTryToUnlock(); } } );
	}
	
	public void fQueueShowZCoinDescription(tLevelStats.tActId actId)
	{
		// Deferred through the queue, so the description is created only when the queue is
		// drained.
		fEnqueueMenuAction(() => { tZCoinDescriptionLabel.fCreateZCoinDescription(actId); } );
	}
	
	/// <summary>
	/// Null actions are dropped; every other action is appended to the end of the queue.
	/// </summary>
	void fEnqueueMenuAction(Action menuAction) {
		if (menuAction != null) {
			mMenuActions.Add(menuAction);
		}
	}

	/// <summary>
	/// Without a gate entry for the act and group it returns before spawning anything, so
	/// onComplete is never called. The title text is set only when a gate definition exists. The
	/// reward is granted right after the overlay is spawned, not when the overlay closes.
	/// </summary>
	public void fGiveGateReward( tLevelStats.tActId actId, tLevelStats.tGroupId groupId, Action onComplete=null )
	{
		GateData gateData = tGameData.Instance.GateData;
		GateData.GateEntry gateEntry = gateData.GetGateEntry( actId, groupId );
		if( gateEntry == null ){
			return;
		}
		tGateDef gateDef = tGame.Instance.GateManager.fGateDefTryGet( actId, groupId );
		
		tRewardsOverlay.SpawnParams spawnParams = new tRewardsOverlay.SpawnParams() {
			rewardData = gateEntry.Reward,
			textColor = gateData.TextColor, textEffectColor = gateData.EffectColor,
			showUnlocked = true,
			onComplete = onComplete
		};
		if( gateDef != null ) {
			spawnParams.text = Localization.Localize(gateDef.Title);
		}
		tRewardsOverlay.SpawnPrefab( mMedalRewardsPrefab, mMedalRewardsAttach, spawnParams );
		RewardData.RewardPlayer( tGame.Instance.Player, gateEntry.Reward );
	}

	public void fDEBUG_GiveMedalRewards( tLevelStats.tMedal prevMedal, tLevelStats.tMedal newMedal ) {
	}

	void fGiveMedalRewards( tLevelStats.tMedal prevMedal, tLevelStats.tMedal newMedal ) {
		fGiveMedalRewards( prevMedal, newMedal, null );
	}
	/// <summary>
	/// Returns with no reward and no callback when the medals match or no medals were earned, so
	/// onComplete can be skipped entirely. Otherwise it sums the gem and refill rewards of each
	/// earned medal that has a medal entry; going from Bronze to Gold, for example, adds the Silver
	/// and Gold entries. The overlay text and colors come from the new medal's entry.
	/// </summary>
	void fGiveMedalRewards( tLevelStats.tMedal prevMedal, tLevelStats.tMedal newMedal, Action onComplete )
	{
		if( prevMedal == newMedal ){
			return;
		}
		
		List<tLevelStats.tMedal> earnedMedals = fConstructMedalsEarnedList( prevMedal, newMedal );
		if( earnedMedals == null || earnedMedals.Count == 0 ){
			return;
		}
		
		// Sum the individual medal rewards that the player has earned 
		// so that he receives a state between the pevious medal and the new medal rewards.
		// If moving to an invalid medal, give the player the platinum rewards (i.e. so he can at least spin).
		// We will likely want to remove that in the future.
		uint gemCount = 0;
		uint refillCount = 0;
		if( newMedal == tLevelStats.tMedal.cInvalid ){
			earnedMedals.Clear();
			earnedMedals.Add( tLevelStats.tMedal.cPlatinum );
		}
		foreach( tLevelStats.tMedal medal in earnedMedals ) {
			MedalEntry medalEntry = tGameData.Instance.MedalData.GetMedalEntry( medal );
			if( medalEntry != null ) {
				gemCount += (uint)medalEntry.GemReward;
				refillCount += (uint)medalEntry.MagicRefillReward;
			}
		}
		tTrace.Log( eTrace.GemRewards, "earnedMedals: {0}\n\tprevMedal: {1}\n\tnewMedal: {2}\n\tgemCount: {3}\n\trefillCount: {4}\n\t", 
			string.Join(",", earnedMedals.ConvertAll<string>( (tLevelStats.tMedal medal) => { return medal.ToString(); } ).ToArray() ), // Web Player can't handle Linq
			prevMedal, newMedal, gemCount, refillCount );
		
		// Give player accumulated rewards and display overlay
		tRewardsOverlay.SpawnParams spawnParams = new tRewardsOverlay.SpawnParams() {
			rewardData = new RewardData() {
				Gems = (int)gemCount,
				MagicRefills = (int)refillCount
			}
		};
		MedalEntry newMedalEntry = tGameData.Instance.MedalData.GetMedalEntry( newMedal );
		spawnParams.text = newMedalEntry.RewardName;
		spawnParams.textColor = newMedalEntry.TextColor;
		spawnParams.textEffectColor = newMedalEntry.EffectColor;
		spawnParams.onComplete = onComplete;
		tRewardsOverlay.SpawnPrefab( mMedalRewardsPrefab, mMedalRewardsAttach, spawnParams );
		// The same RewardData shown in the overlay is the one granted, so the displayed and given
		// amounts match.
		RewardData.RewardPlayer( tGame.Instance.Player, spawnParams.rewardData );
	}

	/// <summary>
	/// Returns null when the medals match, the previous medal is cInvalid, or the new one is cNone.
	/// Otherwise it starts from every value of the medal enum and removes cNone. It then removes
	/// the medals up to a Bronze, Silver or Gold previous medal, and those above the new medal. For
	/// example, Silver to Platinum leaves Gold and Platinum, and cNone to Silver leaves Bronze and
	/// Silver. Values named in neither switch, such as cInvalid, stay in the list.
	/// </summary>
	List<tLevelStats.tMedal> fConstructMedalsEarnedList( tLevelStats.tMedal prevMedal, tLevelStats.tMedal newMedal )
	{
		if( prevMedal == newMedal ||
		    prevMedal == tLevelStats.tMedal.cInvalid ||
		    newMedal == tLevelStats.tMedal.cNone ){ // Not sure I want you to lose medals, removing a medal from a level.
			return null;
		}
		
		// Take all available medals in the enum and pare down to the ones we need
		List<tLevelStats.tMedal> earnedMedals = new List<tLevelStats.tMedal>( Enum.GetValues(typeof(tLevelStats.tMedal)).OfType<tLevelStats.tMedal>() );
		
		// Remove invalid medal
		earnedMedals.Remove( tLevelStats.tMedal.cNone );
		
		// Remove previously earned medals
		switch( prevMedal ){
		case tLevelStats.tMedal.cBronze: 
			earnedMedals.Remove( tLevelStats.tMedal.cBronze );
			break;
		case tLevelStats.tMedal.cSilver: 
			earnedMedals.Remove( tLevelStats.tMedal.cBronze );
			earnedMedals.Remove( tLevelStats.tMedal.cSilver );
			break;
		case tLevelStats.tMedal.cGold: 
			earnedMedals.Remove( tLevelStats.tMedal.cBronze );
			earnedMedals.Remove( tLevelStats.tMedal.cSilver );
			earnedMedals.Remove( tLevelStats.tMedal.cGold );
			break;
		}
		
		// Remove unearned medals
		switch( newMedal ) {
		case tLevelStats.tMedal.cBronze: 
			earnedMedals.Remove( tLevelStats.tMedal.cSilver );
			earnedMedals.Remove( tLevelStats.tMedal.cGold );
			earnedMedals.Remove( tLevelStats.tMedal.cPlatinum );
			break;
		case tLevelStats.tMedal.cSilver: 
            earnedMedals.Remove( tLevelStats.tMedal.cGold );
			earnedMedals.Remove( tLevelStats.tMedal.cPlatinum );
			break;
		case tLevelStats.tMedal.cGold: 
            earnedMedals.Remove( tLevelStats.tMedal.cPlatinum );
			break;
		case tLevelStats.tMedal.cPlatinum: 
			break;
		}
		return earnedMedals;
	}
	
	
	
	/// <summary>
	/// With a valid session it sends the pending wall post if there is one and an invite otherwise;
	/// without a session it starts the Facebook login.
	/// </summary>
	void fInviteFriends()
	{
		if (tFacebook.fIsSessionValid()) {
			tRequestManager requestManager = tGame.Instance.RequestManager;
			if (requestManager.WallPostPending) {
				requestManager.fSendWallPost();
			} else {
				requestManager.fSendInvite();
			}
		} else {
			tGame.Instance.MenuFramework.fLoginToFacebook();
		}
		
	}
	
	/// <summary>
	/// Shows the network error dialog instead when the game is not both reachable and
	/// authenticated; otherwise it opens the magic options in map mode, passing this object.
	/// </summary>
	void fMagicRefillOnClick()
	{
        if (!tGame.Instance.fInternetReachableAndAuthenticated())
        {
            tGame.Instance.MenuFramework.fShowInfoDialog("Error_Request_NetworkUnreachable", "Button_Ok");
            return;
        }
        tGame.Instance.MenuFramework.fShowMagicOptionsDialog(gameObject, eMiniLivesMode.Map, eMagicOptionsMode.Standard);
	}

	// The magic options it opened tell it a purchase is done: on the map there is nothing to resume.
	void fPurchaseLivesComplete()
	{
	}

	/// <summary>
	/// Uses the same network check as fMagicRefillOnClick, then opens the mini gem purchase with a
	/// null argument.
	/// </summary>
	void fGemOnClick()
	{
        if (!tGame.Instance.fInternetReachableAndAuthenticated())
        {
            tGame.Instance.MenuFramework.fShowInfoDialog("Error_Request_NetworkUnreachable", "Button_Ok");
            return;
        }
        tGame.Instance.MenuFramework.fShowMiniGemPurchase(null);
	}

    void fShopOnClick()
    {
        tMenuFramework menu = tGame.Instance.MenuFramework;
        if (!tGame.Instance.fInternetReachableAndAuthenticated())
        {
            menu.fShowInfoDialog("Error_Request_NetworkUnreachable", "Button_Ok");
            return;
        }
        menu.ChangePopupMenu(eMenuID.Shop);
        // Buttons are disabled only after the shop popup is requested, which happens only when the
        // network check passes.
        menu.fEnableButtons(false);
    }

	/// <summary>
	/// Clamps negative remaining seconds to zero and drops the seconds from the display. For
	/// example, 3725 seconds shows as 1:02 (hours:minutes), and 90061 seconds, which is over a day,
	/// shows as 1:01:01 (days:hours:minutes). The label is hidden when the game, player, player
	/// state or inventory is missing.
	/// </summary>
	void fUpdateSpinTimerLabel() {
		if (mSpinTimerLabel == null) {
			return;
		}
		
		if (tGame.Instance != null && tGame.Instance.Player != null &&
			tGame.Instance.Player.PlayerState != null && tGame.Instance.Player.PlayerState.Inventory != null) {
			int seconds = (int)tGame.Instance.Player.PlayerState.Inventory.fSTORE_SecondsRemainingUntilSpinToken();
			seconds = Mathf.Max(seconds, 0);
			
			if (mPreviousSpinSeconds == seconds) {
				mSpinTimerLabel.gameObject.SetActive(false);
				return;
			}
			
			TimeSpan ts = new TimeSpan(0, 0, seconds);
			
			if (ts.Days > 0) {
				mSpinTimerLabel.text = string.Format("{0}:{1:D2}:{2:D2}", ts.Days, ts.Hours, ts.Minutes);
			} else {
				mSpinTimerLabel.text = string.Format("{0}:{1:D2}", ts.Hours, ts.Minutes);
			}
		} else {
			mSpinTimerLabel.gameObject.SetActive(false);
		}
	}

#region _Necessary Callbacks_

	protected void TransitionMenuEnabled() {
	}

#endregion
}
