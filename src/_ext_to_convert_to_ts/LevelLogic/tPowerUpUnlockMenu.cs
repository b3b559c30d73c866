/*
 * Shows the popup for a newly unlocked power-up: the icon, a localized description and the font
 * for the current language. While it is open the scene is paused, and a wall post naming the
 * power-up is queued as pending. Closing the popup unpauses the scene.
 */
using System;
using UnityEngine;

public class tPowerUpUnlockMenu : MonoBehaviour
{
    [SerializeField]
    private UILabel mPowerUpDescriptionLabel = null;

    [SerializeField]
    private UISprite mPowerUpIcon = null;

    #region public functions

    public void fClosePowerUpUnlock()
    {
        tGame.Instance.MenuFramework.PopupClose();
        fSetGamePauseState(false);
    }

    /// <summary>
    /// Sets the label font before the text so the localized description renders in the current
    /// language's font.
    /// </summary>
    public void fUnlockPowerUp(tRoyalAbilityController.RoyalAbility powerUpToUnlock)
    {
        mPowerUpDescriptionLabel.font = tGameData.Instance.GetCurrentLanguageFont();

        string fbPostImage = String.Empty;
        string name = String.Empty;
        // Each supported ability maps to an icon sprite, a description key, a post image and a
        // name key.
        switch (powerUpToUnlock)
        {
            case tRoyalAbilityController.RoyalAbility.PowerUpSword:
                mPowerUpIcon.spriteName = "abilitySword";
                mPowerUpDescriptionLabel.text = Localization.Localize("PowerupUnlock_Sword");
                fbPostImage = "TSP_FBWP_PU_Slimebane.png";
                name = "PowerupName_Sword";
                break;
            case tRoyalAbilityController.RoyalAbility.PowerUpPlushkin:
                mPowerUpIcon.spriteName = "abilityPlushkin";
                mPowerUpDescriptionLabel.text = Localization.Localize("PowerupUnlock_Plushkin");
                fbPostImage = "TSP_FBWP_PU_SteamWing.png";
                name = "PowerupName_Plushkin";
                break;
            case tRoyalAbilityController.RoyalAbility.PowerUpKing:
                mPowerUpIcon.spriteName = "abilityKing";
                mPowerUpDescriptionLabel.text = Localization.Localize("PowerupUnlock_King");
                fbPostImage = "TSP_FBWP_PU_RegalRush.png";
                name = "PowerupName_King";
                break;
            case tRoyalAbilityController.RoyalAbility.PowerUpQueen:
                mPowerUpIcon.spriteName = "abilityQueen";
                mPowerUpDescriptionLabel.text = Localization.Localize("PowerupUnlock_Queen");
                fbPostImage = "TSP_FBWP_PU_AirialEmpress.png";
                name = "PowerupName_Queen";
                break;
            default:
                // An unsupported ability reports an error and returns before pausing or queuing a
                // post. The icon and text are left unchanged.
                tGame.fError("The supplied Powerup to Unlock in tPowerUpUnlockMenu.cs was not one of the currently supported powerups!");
                return;
        }

        // Pausing happens only after a supported ability has filled the popup.
        fSetGamePauseState(true);

        string localizedName = Localization.Localize(name);
        // The post description is a format string filled with the player's name as {0} and the
        // localized power-up name as {1}. The localized name is also the post title.
        tGame.Instance.RequestManager.fWallPostSetPending(localizedName, String.Format(Localization.Localize("Facebook_Post_Powerup_Unlocked_Desc"), tGame.Instance.Player.FacebookProfile.fGetName(), localizedName), fbPostImage);
    }


    #endregion

    #region private functions

    private void fSetGamePauseState(bool mState)
    {
        tGame.Instance.fSetScenePaused(mState);
    }

    #endregion
}
