/*
 * Keeps the magic refill widget in step with inventory each frame while the player is signed in.
 * Infinite magic switches to the infinite sprite and a "Full" label once, then skips all other
 * checks. Otherwise the double sprite turns on when the cap is 10, and the label shows the refill
 * count or "Full" when capped. The plus button is shown only when three more refills fit. A click
 * opens an offer description or the magic options dialog depending on the same state.
 */
using System;
using UnityEngine;

public class tRefillCounterIcon : MonoBehaviour
{
    [SerializeField]
    private UILabel mCountLabel = null;

    [SerializeField]
    private UILabel mTimerLabel = null;

    [SerializeField]
    private GameObject mRefillSprite = null;

    [SerializeField]
    private GameObject mInfiniSprite = null;

    [SerializeField]
    private GameObject mDoubleSprite = null;

    [SerializeField]
    private GameObject mPlusContainer = null;

    [SerializeField]
    private Collider mPlusButtonCollider = null;

    public void fSetRefillCount(uint numRefills)
    {
        mCountLabel.text = numRefills.ToString();
    }

    public void fSetRefillTime(string timeToNextRefill)
    {
        mTimerLabel.text = timeToNextRefill;
    }

    void Update()
    {
        if (!tGame.Instance.fSignedIn())
        {
            return;
        }

        if (mCountLabel == null)
        {
            return;
        }

        tInventoryData inventory = tGame.Instance.Player.PlayerState.Inventory;

        if (inventory.fSTORE_InfiniteMagicPresent())
        {
            // The active check makes this setup run once. The return below keeps the rest of
            // Update from overriding the infinite state.
            if (!mInfiniSprite.activeSelf)
            {
                mPlusButtonCollider.enabled = true;

                fSetCountLabelFull();

                mInfiniSprite.SetActive(true);
                mDoubleSprite.SetActive(false);
                mRefillSprite.SetActive(false);
            }

            return;
        }

        // This only turns the double sprite on; nothing here turns it off again.
        if (fDoubleMagicPresent() &&
            !mDoubleSprite.activeSelf)
        {
            mPlusButtonCollider.enabled = true;

            mDoubleSprite.SetActive(true);
            mRefillSprite.SetActive(false);
        }

        if (!inventory.fSTORE_MagicRefillsCapped())
        {
            if(!mTimerLabel.gameObject.activeSelf)
            {
                mTimerLabel.gameObject.SetActive(true);
            }

            mCountLabel.text = inventory.fSTORE_MagicRefillCount().ToString();
        }
        else
        {
            fSetCountLabelFull();
        }

        bool canBuyRefills = fCanBuyRefills();
        mPlusContainer.SetActive(canBuyRefills);
        mPlusButtonCollider.enabled = canBuyRefills;
    }

    bool fDoubleMagicPresent()
    {
        // A refill cap of exactly 10 is treated as double magic.
        return tGame.Instance.Player.PlayerState.Inventory.fSTORE_MagicRefillCap() == 10;
    }

    bool fCanBuyRefills()
    {
        tInventoryData inventory = tGame.Instance.Player.PlayerState.Inventory;

        // Find out if we have space to fit them all in
        return inventory.fSTORE_MagicRefillCount() <= (inventory.fSTORE_MagicRefillCap() - 3);
    }

    /// <summary>
    /// The order matters: infinite magic wins first. The double magic offer is shown only when full
    /// under a cap of 10; anything else opens the options dialog.
    /// </summary>
    private void fMagicRefillOnClick()
    {
        tInventoryData inventory = tGame.Instance.Player.PlayerState.Inventory;

        // If we have infinimagic we don't go this far
        if (inventory.fSTORE_InfiniteMagicPresent())
        {
            tGame.Instance.MenuFramework.fShowOfferDescription(
                tInventoryData.fSTORE_GetOffer("Infini-Magic"));
        }
        else if (!fCanBuyRefills() && fDoubleMagicPresent())
        {
            tGame.Instance.MenuFramework.fShowOfferDescription(
                tInventoryData.fSTORE_GetOffer("Double Magic"));
        }
        else
        {
            tGame.Instance.MenuFramework.fShowMagicOptionsDialog(gameObject, eMiniLivesMode.Map, eMagicOptionsMode.Standard);
        }
    }

    /// <summary>
    /// Also hides the timer, which the uncapped branch in Update shows again.
    /// </summary>
    private void fSetCountLabelFull()
    {
        mCountLabel.text = Localization.Localize("LevelSelect_Menu_Full");
        mCountLabel.font = tGameData.Instance.GetCurrentLanguageFont();
        mTimerLabel.gameObject.SetActive(false);
    }
}
