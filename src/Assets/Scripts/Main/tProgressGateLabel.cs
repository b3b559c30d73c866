/*
 * Runs the gate panel. fSetGateDef fills the title, medal sprite, requirement text and price from
 * a tGateDef, then starts a visualization coroutine. That coroutine counts up keys and medals at
 * the same time and waits for both to finish. It then waits mStageDelay and for any tutorial
 * sequence to complete, and asks the gate manager for a medal unlock. The two count coroutines set
 * mCalculatingKeys and mCalculatingMedalRequirements while they run, and the visualization
 * coroutine polls those flags. Update refreshes the gem count each frame and starts the
 * unlock-and-close sequence once an incomplete KeyRing gate operation appears;
 * mDisplayingKeyRingFanfare keeps it from starting twice.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class tProgressGateLabel : MonoBehaviour
{
    private const int cKeyCount = 3;

    [SerializeField]
    [ZedLayout("Timing", Order = 4)]
    private float mStageDelay = 0.35f;

    [SerializeField][ZedLayout("Title", Order = 0)]
    private UILabel mLabelTitle = null;

    [SerializeField][ZedLayout("Title")]
    private UILabel mLabelTitleDrop = null;
    
    [SerializeField][ZedLayout("Lock", Order = 1)]
    private UISprite mLockIcon = null;

    [SerializeField][ZedLayout("Lock")]
    private GameObject mUnlockedParticleEffect = null;

    [SerializeField][ZedLayout("Medal", Order = 2)]
    private UILabel mLabelMedal = null;

    [SerializeField][ZedLayout("Medal")]
    private UILabel mLabelMedalDrop = null;

    [SerializeField][ZedLayout("Medal")]
    private UISprite mSpriteMedal = null;

    [SerializeField][ZedLayout("Medal")]
    private Animation mMedalRequirementBumpAnimation = null;

    [SerializeField][ZedLayout("Medal")]
    private UILabel mMedalRequirementsDescription = null;

    [SerializeField][ZedLayout("Medal")]
    private string mMedalBronzeLocKey = null;
    [SerializeField][ZedLayout("Medal")]
    private string mMedalSilverLocKey = null;
    [SerializeField][ZedLayout("Medal")]
    private string mMedalGoldLocKey = null;
    [SerializeField][ZedLayout("Medal")]
    private string mMedalPlatinumLocKey = null;

	[SerializeField][ZedLayout("Timing")]
	private float mMedalStartDelay = 0.3f;
	
	[SerializeField][ZedLayout("Timing")]
	private float mMedalCountDuration = 1.0f;
	
    [SerializeField][ZedLayout("Key", Order = 3)]
	private tKeyLabel mPrefabContainerKey = null;
	
	[SerializeField][ZedLayout("Key")]
	private UISprite mKey1 = null;
	
	[SerializeField][ZedLayout("Key")]
	private UISprite mKey2 = null;
	
	[SerializeField][ZedLayout("Key")]
	private UISprite mKey3 = null;
	
	[SerializeField][ZedLayout("Timing")]
	private float mKeyStartDelay = 0.3f;
	
	/// <summary>
	/// Total reveal time, split by the gate's KeyCount, so each step waits mKeyCountDuration /
	/// KeyCount. For example, 1.0 / 3 gives about 0.33 s per key.
	/// </summary>
	[SerializeField][ZedLayout("Timing")]
	private float mKeyCountDuration = 1.0f;

    [SerializeField][ZedLayout("Audio", Order = 6)]
    private AudioClip mAudioUnlock = null;

    [SerializeField][ZedLayout("Audio")]
    private AudioClip mAudioKeyCountUp = null;

    [SerializeField][ZedLayout("Audio")]
    private AudioClip mAudioUMedalCountUp = null;

    [SerializeField][ZedLayout("Price", Order = 5)]
    private UILabel mLabelPrice = null;

    [SerializeField][ZedLayout("Price")]
    private UILabel mLabelPriceDrop = null;

    [SerializeField][ZedLayout("Price")]
    private UISprite mLabelGemIcon = null;

    [SerializeField][ZedLayout("Price")]
    private UILabel mGemCountLabel = null;

    private tGateDef mGateDef = null;
    /// <summary>
    /// Set true the first time Update sees an incomplete KeyRing operation and never set back to
    /// false, so the unlock sequence starts at most once per component.
    /// </summary>
    private bool mDisplayingKeyRingFanfare = false;
    
    public void fSetGateDef(tGateDef gateDef)
    {
        mGateDef = gateDef;
        // A null definition is stored, and the method returns without filling labels or starting
        // the visualization.
        if (mGateDef == null) return;

        string title = Localization.Localize(gateDef.Title);
        mLabelTitle.text = title;
        mLabelTitleDrop.text = title;

        mLabelTitle.font = tGameData.Instance.GetCurrentLanguageFont();
        mLabelTitleDrop.font = tGameData.Instance.GetCurrentLanguageFont();

        if (mSpriteMedal != null)
            mSpriteMedal.spriteName = fMedalSpriteName(mGateDef.MedalType);

        // The lock stays closed until fUnlockAndClose swaps in the unlocked sprite.
        mLockIcon.spriteName = "guiButtonLock";

        fSetMedalRequirementDescription(mGateDef.MedalCount);

        // The counter starts at zero earned, for example "0/12", until the medal count-up runs.
        string medalListing = fMedalRequirement(0, mGateDef.MedalCount);
        if (mLabelMedal != null && mLabelMedalDrop != null)
        {
            mLabelMedal.text = medalListing;
            mLabelMedalDrop.text = medalListing;
        }

        fUpdateCost();

        // Started last, so every label is filled before the key and medal count-ups begin.
        StartCoroutine(fCoroutineBeginVisualization());
    }
    
    /// <summary>
    /// Called at the end of the visualization. The panel closes only when the gate manager reports
    /// that the medal unlock succeeded.
    /// </summary>
    public void fOnTryMedalUnlock()
    {
        if (tGame.Instance.GateManager.fGateTryMedalUnlock())
        {
            StartCoroutine(fUnlockAndClose());
        }
    }
    
    private void Update()
    {
        if (mGemCountLabel != null)
        {
            // Re-read every frame so the gem label follows purchases made while the panel is open.
            uint gems = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount();
            mGemCountLabel.text = gems.ToString(); ;
        }

        // The checks below run only until the KeyRing sequence has been started once.
        if (mDisplayingKeyRingFanfare)
            return;

        tGateOperation gateOperation = tGame.Instance.GateManager.GateOperation;
        if (gateOperation.IsComplete)
            return;

        if (gateOperation.UnlockMethod != eGateUnlockMethod.KeyRing)
            return;

        mDisplayingKeyRingFanfare = true;
        StartCoroutine(fCoroutineCheckIfUnlocked());
    }

    /// <summary>
    /// iconName actually holds the price text. Cash offers show CashCost with no gem icon; virtual
    /// offers show GemCost plus the gem icon. For example, a virtual offer with GemCost 25 shows
    /// "25" and the icon. An empty price hides both the text and the icon.
    /// </summary>
    void fUpdateCost()
    {
        iOffer offer = tInventoryData.fSTORE_GetOffer(mGateDef.OfferKeyPurchase);
        string iconName = string.Empty;
        bool text = false;
        bool icon = false;
        if (offer.IsVirtual == false )
        {
            text = true;
            iconName = offer.CashCost;
        }else
        {
            text = true;
            icon = true;
            iconName = offer.GemCost.ToString();
        }

        if (string.IsNullOrEmpty(iconName))
        {
            text = false;
            icon = false;
        }
        if (mLabelPrice != null)
        {
            mLabelPrice.enabled = text;
            mLabelPrice.text = iconName;
        }
        
        if (mLabelPriceDrop != null)
        {
            mLabelPriceDrop.enabled = text;
            mLabelPriceDrop.text = iconName;
        }
        if( mLabelGemIcon != null)
        {
            mLabelGemIcon.enabled = icon;
        }
    }
    
    void Awake()
    {
		// The Unity object conversion to bool is false for a missing or destroyed reference.
		if (mPrefabContainerKey)
		{
			mKey1.gameObject.SetActive(false);
			mKey2.gameObject.SetActive(false);
			mKey3.gameObject.SetActive(false);
		}
    }
    
    // Game Feel methods
    
    void fPlayAudioClip(AudioClip audioClip)
    {
        if (audioClip == null)
            return;

        // audio is the attached AudioSource, which the RequireComponent attribute on the class
        // adds.
        AudioSource audioSource = audio;

        if (audioSource == null)
            return;

        audioSource.PlayOneShot(audioClip);
    }

    IEnumerator fCoroutineBeginVisualization()
    {
        // StartCoroutine runs each coroutine up to its first yield before returning, so a count
        // that will animate has already set its flag by the loop below. A coroutine that exits
        // early leaves its flag false and is not waited on.
        StartCoroutine(fCoroutineSetKeys());
        StartCoroutine(fCoroutineSetMedalRequirements());
        
        while (mCalculatingKeys || mCalculatingMedalRequirements)
            yield return null;

        yield return new WaitForSeconds(mStageDelay);

        // wait for levelselect tutorial to complete
        tTutorialSequence tutorial = FindObjectOfType(typeof(tTutorialSequence)) as tTutorialSequence;
        while (tutorial != null && !tutorial.IsComplete)
            yield return null;

        fOnTryMedalUnlock();
    }

    /// <summary>
    /// Number of keys to reveal, computed at the start of fCoroutineSetKeys.
    /// </summary>
    int keyCountAcquired = 0;
    bool mCalculatingMedalRequirements = false;
	bool mCalculatingKeys = false;
    IEnumerator fCoroutineSetKeys()
    {
        // With the Keys unlock method, every key the gate needs is shown. Otherwise the count is
        // the player's "key" inventory count.
        keyCountAcquired = 
            tGame.Instance.GateManager.GateOperation.UnlockMethod == eGateUnlockMethod.Keys ?
                mGateDef.KeyCount : (int)tGame.Instance.Player.PlayerState.Inventory.fGetItemCount("key");

        // With nothing to show, the method returns before setting mCalculatingKeys, so the
        // visualization does not wait on it.
        if (keyCountAcquired == 0 || mGateDef.KeyCount == 0)
        {
            yield break;
        }

		mCalculatingKeys = true;

        yield return new WaitForSeconds(mKeyStartDelay);
		
        int currentKey = 0;
        // Each step reveals one more sprite. The checks are cumulative: at step 2 both key 1 and
        // key 2 are active.
        while (currentKey < keyCountAcquired)
        {
            currentKey++;
            if (currentKey >= 1) mKey1.gameObject.SetActive(true);
            if (currentKey >= 2) mKey2.gameObject.SetActive(true);
            if (currentKey >= 3) mKey3.gameObject.SetActive(true);

            fPlayAudioClip(mAudioKeyCountUp);
            // The wait divides by the gate's KeyCount, not the acquired count. For example, 2 of 3
            // keys with a 1.0 s duration take two 0.33 s steps and finish early.
            yield return new WaitForSeconds(mKeyCountDuration / mGateDef.KeyCount);
        }

		mCalculatingKeys = false;
	}

    /// <summary>
    /// Hands the gate's key offer to the gate manager's purchase unlock.
    /// </summary>
    void fOnTryPurchase()
    {
        tGame.Instance.GateManager.fGateTryUnlockPurchase(mGateDef.OfferKeyPurchase);
    }

    /// <summary>
    /// Sends a key request for the gate's act and group. The predicate passed along excludes any
    /// profile the request manager blacklists for GateKeyAsk, and any profile whose id appears in
    /// the player's key instance value.
    /// </summary>
    void fOnAskFriends()
    {
        if (mGateDef == null)
            return;

        // Read once before sending, so the filter works on this snapshot.
        string keyInstanceValues = tGame.Instance.Player.PlayerState.Inventory.fGetItemInstanceValue("key");
        tGame.Instance.RequestManager.fSendGateKeyAsk(
            mGateDef.ActId,
            mGateDef.GroupId,
            (profile) =>
            {
                bool blacklisted = tGame.Instance.RequestManager.fBlacklisted(eRequestType.GateKeyAsk, profile.Player.Id);
                // Substring match of the player id within the instance value string.
                bool unreturnedKey = keyInstanceValues.Contains(profile.Player.Id);
                return (unreturnedKey == false && blacklisted == false);
            });
    }

    void fSetMedalRequirementDescription(int medalsRequiredCount)
    {
        if (mMedalRequirementsDescription == null)
            return;

        mMedalRequirementsDescription.font = tGameData.Instance.GetCurrentLanguageFont();
        switch(mGateDef.MedalType)
        {
            case tLevelStats.tMedal.cBronze:
                mMedalRequirementsDescription.text = string.Format(Localization.Localize(mMedalBronzeLocKey), medalsRequiredCount);
                break;
            case tLevelStats.tMedal.cSilver:
                mMedalRequirementsDescription.text = string.Format(Localization.Localize(mMedalSilverLocKey), medalsRequiredCount);
                break;
            case tLevelStats.tMedal.cGold:
                mMedalRequirementsDescription.text = string.Format(Localization.Localize(mMedalGoldLocKey), medalsRequiredCount);
                break;
            case tLevelStats.tMedal.cPlatinum:
                mMedalRequirementsDescription.text = string.Format(Localization.Localize(mMedalPlatinumLocKey), medalsRequiredCount);
                break;
            default:
                // For an unknown medal type only a warning is logged, and the description keeps
                // its previous text.
                Debug.LogWarning("Medal Type in tProgressGateLabel.cs is not supported.");
                break;
        }
    }

    void fSetMedals(int medals)
    {
       if (mLabelMedal == null || mLabelMedalDrop == null)
            return;

        string medalListing = fMedalRequirement(medals, mGateDef.MedalCount);
        mLabelMedal.text = medalListing;
        mLabelMedalDrop.text = medalListing;
    }

    IEnumerator fCoroutineSetMedalRequirements()
    {
		// Earned medals for this act and medal type. A count of zero skips the animation and
		// leaves the flag false.
		float medals = tGame.Instance.Player.PlayerState.LevelProgress.fMedalCountByActId(mGateDef.ActId, mGateDef.MedalType);
        if (medals == 0)
            yield break;
		
		mCalculatingMedalRequirements = true;
		
        // Briefly shows 1 earned until the delay ends; the lerp below then restarts from 0.
        fSetMedals(1);

        yield return new WaitForSeconds(mMedalStartDelay);
		
		// One audio tick per medal over the duration, for example 1.0 / 8 = 0.125 s between ticks.
		StartCoroutine(fCoroutineMedalAudio(mMedalCountDuration / medals, mMedalCountDuration));
		
		float tStart = Time.time;
		float t = 0;
        while (t < 1.0f)
        {
            // t is normalized elapsed time. The truncating cast makes the value step, for example
            // 8 medals at t = 0.5 shows 4. The final pass clamps t to 1, so the full count is
            // written before the loop ends.
            t = (Time.time - tStart) / mMedalCountDuration;
            fSetMedals((int)Mathf.Lerp(0, medals, Mathf.Clamp01(t)));
            yield return null;
        }
            
        if (mMedalRequirementBumpAnimation != null) 
        {
            mMedalRequirementBumpAnimation.Play();
        }
		
		mCalculatingMedalRequirements = false;
	}

    IEnumerator fCoroutineMedalAudio(float interval, float timeOut)
    {
        // The first tick comes one interval after start. Ticks then repeat at that interval for
        // timeOut seconds measured from that point.
        yield return new WaitForSeconds(interval);
		
		float endTime = Time.time + timeOut;
		while (Time.time <= endTime)
		{
            fPlayAudioClip(mAudioUMedalCountUp);
            yield return new WaitForSeconds(interval);
		}
	}

    string fMedalRequirement(int medalsAcquiredCount, int medalsRequiredCount)
    {
        // For example, (3, 12) gives "3/12".
        return string.Format("{0}/{1}", medalsAcquiredCount, medalsRequiredCount);
    }

    string fMedalSpriteName(tLevelStats.tMedal medal)
    {
        string spriteName = string.Empty;
        switch (medal)
        {
            case tLevelStats.tMedal.cBronze:
                spriteName = "medal_bronze";
                break;

            case tLevelStats.tMedal.cSilver:
                spriteName = "medal_silver";
                break;

            case tLevelStats.tMedal.cGold:
                spriteName = "medal_gold";
                break;

            case tLevelStats.tMedal.cPlatinum:
                spriteName = "medal_platinum";
                break;
        }
        // An unlisted medal type yields an empty sprite name.
        return spriteName;
    }

    IEnumerator fCoroutineCheckIfUnlocked()
    {
        tGateOperation gateOperation = tGame.Instance.GateManager.GateOperation;
        // Re-checks completion at start, then hands off to fUnlockAndClose.
        if (gateOperation.IsComplete)
            yield break;

        StartCoroutine(fUnlockAndClose());
    }

    IEnumerator fUnlockAndClose()
    {
        fPlayAudioClip(mAudioUnlock);

        // Without an effect prefab, the lock sprite is not swapped and the menu closes at once.
        if (mUnlockedParticleEffect)
        {
            GameObject effect = (GameObject)Instantiate(mUnlockedParticleEffect, mLockIcon.transform.position, Quaternion.identity);
            
            effect.particleSystem.Play();
            mLockIcon.spriteName = "guiButtonUnlock";
            // Waits half the particle start lifetime so part of the effect plays before the menu
            // changes.
            yield return new WaitForSeconds(effect.particleSystem.startLifetime * 0.5f);
        }

        tGame.Instance.MenuFramework.ChangeTo(eMenuID.None);
    }
}
