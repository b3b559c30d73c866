/*
 * Runs the slot machine screen: the player drags a lever slider, and when it reaches its end one
 * spin token is exchanged for a randomly drawn reward while coroutines swing the lever back, drive
 * a gauge needle and the machine animation, run a timed randomizer, then show a congratulations
 * menu and leave for the level map. fInitialize fetches the scene's machine parts and the
 * AudioSource that the release path and coroutines use without null checks. mCurrentSliderValue
 * drives the lever angle, and mCurrentNeedleRotation drives both the needle and the machine
 * animation speed. mSpinning is true from release until the reward is shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class tSlotMachineController : MonoBehaviour
{
	private const string cCongratsKey = "SlotMachine_WinDesc";
	/// <summary>
	/// Name of the animation state whose playback speed is scaled by the needle position.
	/// </summary>
	private const string mMachineAnimation = "PlushkinSlotActive";

	[SerializeField] private UIButton mCloseButton;
	[SerializeField] private UISlider mLeverSlider;
	[SerializeField] private UISprite mRewardSprite;
	[SerializeField] private UILabel mRewardCountLabel;
	[SerializeField] private UILabel mSpinTokensLabel;
	[SerializeField] private UILabel mPullToSpinLabel;

	[SerializeField] private AudioClip mSlotMachineRandomizerSFX;
	[SerializeField] private AudioClip mSlotMachineRewardSFX;
	[SerializeField] private AudioClip mLeverPullSFX;

	private ParticleSystem mCoinSlotFX;
	private ParticleSystem mLeverFX;
	private ParticleSystem mVentFX;
	private ParticleSystem mRandomizerFX;
	private ParticleSystem mWinFX;

	private GameObject mPlushkinSlotMachine;
	private GameObject mPlushkinSlotToken;
	private GameObject mLeverObject;
	private GameObject mGaugeNeedle;

	/// <summary>
	/// The slider's 0 to 1 range maps linearly onto this many degrees about x, so a value of 0.5
	/// gives 32.5 degrees.
	/// </summary>
	private float mMaxLeverRotation = 65f;
	private float mMaxNeedleRotation = 180f;
	private float mCurrentLeverRotation = 0f;
	private float mCurrentSliderValue = 0f;
	private float mCurrentNeedleRotation = 0f;
	private float mCurrentAnimationSpeed = 0f;
	/// <summary>
	/// Seconds the randomizer plays before the reward is shown; mCurrentRewardWaitTime accumulates
	/// towards it and fEndSpin resets it.
	/// </summary>
	private float mMandatoryRewardWaitTime = 5f;
	private float mCurrentRewardWaitTime = 0f;

	/// <summary>
	/// While true, Update stops copying the slider into the lever; it is set on release and cleared
	/// by fResetLeverToDefaults.
	/// </summary>
	private bool mLeverEngaged = false;
	private bool mExiting = false;
	private bool mSpinning = false;
	private tReward mReward;
	private AudioSource mAudioSource;

	void Awake()
	{
		// Moves the pull label and slider only for these screen widths; any other width keeps the
		// prefab layout.
		if (Screen.width == 960 || Screen.width == 640) // Check if it is an iPhone4/4s
		{
			mPullToSpinLabel.transform.localPosition = new Vector3(315, 253, mPullToSpinLabel.transform.localPosition.z);
			mLeverSlider.transform.localPosition = new Vector3(304, mLeverSlider.transform.localPosition.y, mLeverSlider.transform.localPosition.z);
		}
		else if (Screen.width == 1136 || Screen.width == 640) // Check if it is an iPhone5s/c
		{
			mPullToSpinLabel.transform.localPosition = new Vector3(328, 256, mPullToSpinLabel.transform.localPosition.z);
			mLeverSlider.transform.localPosition = new Vector3(215, mLeverSlider.transform.localPosition.y, mLeverSlider.transform.localPosition.z);
		}
	}

	void Start()
	{
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialSlotMachine01", true);
	}

	// Called from tTabletMenuFramework at the beginning of fOpenTabletMenu.
	public void fInitialize()
	{
		// Once an exit has begun, the parts, token display and lever are left alone.
		if(mExiting)
		{
			return;
		}

		fGetSlotMachineParts();
		fCheckSpinTokens();

		mAudioSource = base.gameObject.GetComponent (typeof(AudioSource)) as AudioSource;
	}

	// Update is called once per frame
	void Update()
	{
		// The slider is only activated by fCheckSpinTokens when tokens exist, so with no tokens
		// this block never runs.
		if (mLeverEngaged == false && mLeverSlider.gameObject.activeSelf == true)
		{
			mCurrentSliderValue = mLeverSlider.sliderValue;
			mCurrentLeverRotation = mMaxLeverRotation * mCurrentSliderValue;
			if (mLeverObject != null)
			{
				mLeverObject.transform.localRotation = Quaternion.Euler(mCurrentLeverRotation, 0f, 0f);
			}
			
			// Release fires only at exactly full travel, and fLeverReleased sets mLeverEngaged, so
			// a pull triggers it once.
			if (mCurrentSliderValue == 1f)
			{
				fLeverReleased();
			}
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (mSpinning)
			{
				// While spinning, escape key can close the game
				Debug.Log("Quitter");
				Application.Quit();
			}
			else
			{
				// Escape outside a spin leaves the screen the same way the congrats callback does.
				fExitSlotMachine();	
			}

		}
	}
	
	// Gather Slot Machine objects from tSlotMachine prefab
	private void fGetSlotMachineParts()
	{
		// Parts are looked up on every fInitialize call rather than kept from an earlier one.
		tSlotMachine slotMachine = FindObjectOfType(typeof(tSlotMachine)) as tSlotMachine;
		mPlushkinSlotMachine = slotMachine.fGetSlotMachineObject();
		mPlushkinSlotToken = slotMachine.fGetSlotTokenObject();
		mLeverObject = slotMachine.fGetLeverObject();
		mGaugeNeedle = slotMachine.fGetGaugeNeedle();
		mCoinSlotFX = slotMachine.fGetCoinSlotFX();
		mVentFX = slotMachine.fGetVentFX();
		mLeverFX = slotMachine.fGetLeverFX();
		mRandomizerFX = slotMachine.fGetRandomizerFX();
		mWinFX = slotMachine.fGetWinFX();
	}
	
	private void fCheckSpinTokens()
	{
		uint numSpinTokens = tGame.Instance.Player.PlayerState.Inventory.fGetItemCount("spin");
		mSpinTokensLabel.text = "x " + numSpinTokens.ToString();
		
		// With zero tokens the count label still shows "x 0" but no slider, prompt or lever
		// effects appear.
		if (numSpinTokens > 0)
		{
			mPullToSpinLabel.gameObject.SetActive(true);
			mCoinSlotFX.Play();
			mLeverSlider.gameObject.SetActive(true);
			mLeverFX.Play();
		}
	}
	
	private void fLeverPressed()
	{
		mLeverFX.Stop();
		mRewardSprite.gameObject.SetActive(false);
		mRewardCountLabel.gameObject.SetActive(false);
		mCloseButton.isEnabled = false;
		mPlushkinSlotToken.animation.Play();
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialSlotMachine02", true);
	}
	
	private void fLeverReleased()
	{
		// Set before the draw so Escape quits instead of exiting during the five-second
		// randomizer.
		mSpinning = true;
		fGetRandomReward();

		mPullToSpinLabel.gameObject.SetActive(false);

		mLeverObject.GetComponent<AudioSource>().clip = mLeverPullSFX;
		mLeverObject.GetComponent<AudioSource>().Play();

		if (mLeverEngaged == false)
		{
			mCoinSlotFX.Stop();
			mLeverEngaged = true;
			mLeverSlider.gameObject.SetActive(false);
			
			// When reached from Update the value is 1, so only the swing back runs;
			// fCompleteLeverPull covers a partial pull.
			if (mCurrentSliderValue != 1f)
			{ 
				StartCoroutine( fCompleteLeverPull() );
			}
			else // They held the lever down, and we just need to reset it back up.
			{
				StartCoroutine( fResetLeverPosition() );
			}
		}
	}
	
	private void fGetRandomReward()
	{
		List<string> disallowedBoosts = tGame.Instance.MiscTable.fGetDisallowedBoosts();

		tGame game = tGame.Instance;
		tInventoryData inventoryData = game.Player.PlayerState.Inventory;
		mReward = game.RewardTable.fGetSlotMachineReward(disallowedBoosts);

		StartCoroutine(fWaitForReward());

		uint numTokensInInventory = inventoryData.fGetItemCount("spin");
		// Spends at most one token: with 3 tokens the cost is 1, with 0 it is 0, while the reward
		// count is passed either way.
		inventoryData.fExchangeItem("spin", Math.Min(numTokensInInventory, 1u), mReward.InventoryItemId, mReward.Count);

		// Provide Analytics for Boosts gained
		tAnalytics.fFireEvent(tAnalytics.eEventType.BoostGained, new tAnalytics.tStep(mReward.InventoryItemId), tAnalytics.fCreateTags("cost", 0, "source", "spin", "count", mReward.Count));
	}
	
	private void fShowReward()
	{	
		// Show the icon for the reward
		tInventoryItemDef itemDef = tInventoryData.fGetItemDef(mReward.InventoryItemId);
		mRewardSprite.spriteName = itemDef.SpriteName;
		mWinFX.gameObject.SetActive(true);
		
		// Add a label which says x# if applicable.
		// This only applies for some rewards.
		if (mReward.Count >= 1)
		{
			mRewardCountLabel.gameObject.SetActive(true);
			mRewardCountLabel.text = "x " + mReward.Count;
		}
		
		if(!string.IsNullOrEmpty(mRewardSprite.spriteName))
		{
			mRewardSprite.gameObject.SetActive(true);
		}
		
		// Clearing this turns Escape back into a normal exit.
		mSpinning = false;
	}
	
	private void fExitSlotMachine()
	{
		mExiting = true;
		tChartboost.fShowInterstitial("slotMachine");
		
		// The scene change happens in TransitionMenuEnabled, which loads LevelMap.
		tGame.Instance.MenuFramework.SendMessage("EnableTransitionMenu", gameObject);
	}

	private void TransitionMenuEnabled()
	{
		tGame.Instance.fLoadScene("LevelMap");
	}
	
	private void fResetLeverToDefaults()
	{
		mCurrentLeverRotation = 0f;
		mCurrentSliderValue = 0f;
		mLeverSlider.sliderValue = mCurrentSliderValue;
		mLeverEngaged = false;
		mLeverObject.transform.localRotation = Quaternion.Euler(mCurrentLeverRotation, 0f, 0f);
	}
	
	private void fExchangeCompleteResponse(tGameServer.tInventoryLoadResponseArgs args)
	{
		tErrorDialog.fCheckIfSucceeded(args, true);
	}

	private IEnumerator fWaitForReward()
	{
		fStartSpin();

		// Accumulates frame time, so at 60 fps this waits about 300 frames before the reward
		// appears.
		while(mCurrentRewardWaitTime < mMandatoryRewardWaitTime )
		{
			mCurrentRewardWaitTime += Time.deltaTime;
			yield return null;
		}

		fShowReward();
		fEndSpin();
	}

	private void fStartSpin()
	{
		mRandomizerFX.gameObject.SetActive( true );
		mAudioSource.clip = mSlotMachineRandomizerSFX; 
		mAudioSource.Play(); 
		// The looping flag applies to the clip that has just started, so the randomizer sound
		// repeats until fEndSpin stops it.
		mAudioSource.loop = true;
	}

	private void fEndSpin()
	{
		mRandomizerFX.gameObject.SetActive( false );
		mAudioSource.Stop(); 
		mAudioSource.clip = mSlotMachineRewardSFX; 
		mAudioSource.Play(); 
		mAudioSource.loop = false;
		
		mCurrentRewardWaitTime = 0f;
		// The needle's return also winds down the machine animation and finally opens the congrats
		// menu.
		StartCoroutine(fResetGaugeNeedlePosition());
	}

	private IEnumerator fCompleteLeverPull()
	{
		while (mCurrentSliderValue < 1f)
		{
			mLeverSlider.gameObject.SetActive(false);
			// Advances 2 units per second, so from 0.4 the lever finishes in 0.3 s; the last step
			// can overshoot 1 slightly before the reset takes over.
			mCurrentSliderValue += (Time.deltaTime * 2);
			mCurrentLeverRotation = mMaxLeverRotation * mCurrentSliderValue;
			mLeverObject.transform.localRotation = Quaternion.Euler(mCurrentLeverRotation, 0f, 0f);
			yield return null;
		}
		
		StartCoroutine( fResetLeverPosition() );
	}
	
	private IEnumerator fResetLeverPosition()
	{
		// The needle rises in parallel while the lever swings back, rather than after it.
		StartCoroutine(fStartGaugeNeedleTopOut());
		
		while (mCurrentSliderValue > 0f)
		{
			mLeverSlider.gameObject.SetActive(false);
			
			// The value can end slightly below zero; fResetLeverToDefaults then snaps it and the
			// lever back to 0.
			mCurrentSliderValue -= (Time.deltaTime * 2);
			mCurrentLeverRotation = mMaxLeverRotation * mCurrentSliderValue;
			mLeverObject.transform.localRotation = Quaternion.Euler(mCurrentLeverRotation, 0f, 0f);
			yield return null;
		}
		fResetLeverToDefaults();
	}
	
	private IEnumerator fStartGaugeNeedleTopOut()
	{
		StartCoroutine(fStartMachineAnimation()); // starts slot machine lights and noise
	
		while (mCurrentNeedleRotation < mMaxNeedleRotation)
		{
			// At 150 degrees per second the needle goes from 0 to 180 in 1.2 s, and the last frame
			// may pass 180.
			mCurrentNeedleRotation += Time.deltaTime * 150f;
			mGaugeNeedle.transform.localRotation = Quaternion.Euler(0f, 0f, mCurrentNeedleRotation);
			yield return null;
		}
	}

	private IEnumerator fResetGaugeNeedlePosition()
	{
		StartCoroutine(fStopMachineAnimation());	
	
		while (mCurrentNeedleRotation > 0f)
		{
			// At 50 degrees per second the return from 180 takes 3.6 s; the value is clamped to 0
			// after the loop.
			mCurrentNeedleRotation -= Time.deltaTime * 50f;
			if (mGaugeNeedle != null)
			{
				mGaugeNeedle.transform.localRotation = Quaternion.Euler(0, 0, mCurrentNeedleRotation);
			}
			yield return null;
		}
		mCurrentNeedleRotation = 0f;
		
		// Show the actual congrats modal
		tInventoryItemDef itemDef = tGame.Instance.InventoryItemTable.fGetInventoryItem(mReward.InventoryItemId);
		// fEndOfCongrats runs when the menu closes, re-enabling the close button and exiting.
		tGame.Instance.MenuFramework.fShowItemCongratsMenu(itemDef, mReward.Count, cCongratsKey, fEndOfCongrats);
	}
	
	private void fEndOfCongrats()
	{
		mCloseButton.isEnabled = true;
		fExitSlotMachine();
	}
	
	private IEnumerator fStartMachineAnimation()
	{
		mVentFX.Play();
		mPlushkinSlotMachine.animation.Play();
		mPlushkinSlotMachine.animation[mMachineAnimation].speed = mCurrentAnimationSpeed;
		
		while (mCurrentAnimationSpeed < 1f)
		{
			// Speed is the needle's fraction of 180, so at 90 degrees the animation plays at half
			// speed; the loop ends once the needle tops out.
			mCurrentAnimationSpeed = mCurrentNeedleRotation / mMaxNeedleRotation;
			mPlushkinSlotMachine.animation[mMachineAnimation].speed = mCurrentAnimationSpeed;
			yield return null;
		}
	}
	
	private IEnumerator fStopMachineAnimation()
	{
		mVentFX.Stop();
		
		while (mCurrentAnimationSpeed > 0f)
		{
			// Speed follows the needle down to zero, so the animation slows with it over the 3.6 s
			// return before being stopped.
			mCurrentAnimationSpeed = mCurrentNeedleRotation / mMaxNeedleRotation;
			if (mPlushkinSlotMachine != null)
			{
				mPlushkinSlotMachine.animation[mMachineAnimation].speed = mCurrentAnimationSpeed;
			}
			yield return null;
		}
		
		mCurrentAnimationSpeed = 0f;
		mPlushkinSlotMachine.animation.Stop();
	}
}
