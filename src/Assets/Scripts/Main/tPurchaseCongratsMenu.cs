/*
 * Shows a confirmation after a purchase or reward. fSetOffer fills the panel from a store offer
 * and fSetItem from an inventory item and count. Both fill the icon, name, shadow name,
 * description and count, play the victory sound and store a callback. fCloseMenu saves player
 * data, runs that callback and hides the parent object.
 */
using System;
using UnityEngine;

public class tPurchaseCongratsMenu : MonoBehaviour
{
    [SerializeField]
    private UISprite mOfferIcon = null;

    [SerializeField]
    private UISprite mCountBG = null;

    [SerializeField]
    private UILabel mCountLabel = null;

    [SerializeField]
    private UILabel mNameLabel = null;

    [SerializeField]
    private UILabel mNameDropShadowLabel = null;

    [SerializeField]
    private UILabel mDescriptionLabel = null;

    /// <summary>
    /// Stored by either setter and run by fCloseMenu after the save.
    /// </summary>
    Action mCallOnEnd = null;

    [SerializeField]
    private AudioClip mVictoryClip = null;

    public void fSetOffer(iOffer confirmedOffer, string descriptionKey, Action callOnEnd)
    {
        tInventoryData inventory = tGame.Instance.Player.PlayerState.Inventory;

        mOfferIcon.spriteName = inventory.fSTORE_GetOfferSpriteName(confirmedOffer);
        mNameLabel.text = inventory.fSTORE_GetLocalizedOfferName(confirmedOffer);
        mNameDropShadowLabel.text = inventory.fSTORE_GetLocalizedOfferName(confirmedOffer);
        mDescriptionLabel.text = Localization.Localize(descriptionKey);

        mDescriptionLabel.font = tGameData.Instance.GetCurrentLanguageFont();
        mNameLabel.font = tGameData.Instance.CurrentLanguageFont;
        mNameDropShadowLabel.font = tGameData.Instance.CurrentLanguageFont;

        fSetCount(confirmedOffer.Count, confirmedOffer);

        NGUITools.PlaySound(mVictoryClip);

        mCallOnEnd = callOnEnd;
    }

    public void fSetItem(tInventoryItemDef item, uint count, string descriptionKey, Action callOnEnd)
    {
        mOfferIcon.spriteName = item.SpriteName;

        // Count is appended to the localized name, for example "Gem x5".
        string name = Localization.Localize(item.LocalizationKeyName) + " x" + count;
        mNameDropShadowLabel.text = name;
        mNameLabel.text = name;

        mNameLabel.font = tGameData.Instance.GetCurrentLanguageFont();
        mNameDropShadowLabel.font = tGameData.Instance.GetCurrentLanguageFont();
        mDescriptionLabel.font = tGameData.Instance.GetCurrentLanguageFont();

        mDescriptionLabel.text = Localization.Localize(descriptionKey);

        fSetCount(count, null);

        NGUITools.PlaySound(mVictoryClip);

        mCallOnEnd = callOnEnd;
    }

    /// <summary>
    /// The count background is always hidden. The count label shows only for counts above 1 that
    /// the offer's hide-count tag does not suppress. fSetItem passes a null offer, so there only
    /// the count decides.
    /// </summary>
    void fSetCount(uint count, iOffer confirmedOffer)
    {
        mCountBG.enabled = false;
        bool hideCountTag = confirmedOffer != null ? confirmedOffer.fHasTag(tOfferTable.cHideCountTag) : false;
        if (count > 1 && !hideCountTag)
        {
            mCountLabel.text = count.ToString();
        }
        else
        {
            mCountLabel.enabled = false;
        }
    }

    void fCloseMenu()
    {
        // Saved before the callback runs, so the callback sees persisted data.
        tGame.Instance.GameServer.PlayerData.fSave();

        if (mCallOnEnd != null)
        {
            mCallOnEnd();
        }

        // Hides the parent, not this object, so the whole dialog it sits under closes.
        transform.parent.gameObject.SetActive(false);
    }
}
