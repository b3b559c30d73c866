/*
 * Fills the profile menu's labels and sprites from a tProfile and controls its magic-request
 * button. Sending a request disables the button's collider until the send handler reports back. A
 * successful send, or a blacklist already recorded for this profile, shows the blacklist container
 * and leaves the collider off. The button is hidden when the profile is the local player's own.
 */
using UnityEngine;

public class tProfileLabelBehaviour : MonoBehaviour
{
    [SerializeField]
    private UISprite mSpriteIcon;

    [SerializeField]
    private UISprite mSpriteFrame;

    [SerializeField]
    private UISysFontLabel mLabelName;

    [SerializeField]
    private UISysFontLabel mLabelNameShadow;

    [SerializeField]
    private UILabel mLabelScore;

    [SerializeField]
    private UILabel mLabelScoreShadow;

    [SerializeField]
    private UILabel mLabelMedalBronze;

    [SerializeField]
    private UILabel mLabelMedalBronzeShadow;

    [SerializeField]
    private UILabel mLabelMedalSilver;

    [SerializeField]
    private UILabel mLabelMedalSilverShadow;

    [SerializeField]
    private UILabel mLabelMedalGold;

    [SerializeField]
    private UILabel mLabelMedalGoldShadow;

    [SerializeField]
    private UILabel mLabelMedalPlatinum;

    [SerializeField]
    private UILabel mLabelMedalPlatinumShadow;

    [SerializeField]
    private GameObject mButtonRequestMagic;

    [SerializeField]
    private Collider mButtonCollider;

    [SerializeField]
    private GameObject  mBlacklistContainer;

    #region Variables

    /// <summary>
    /// Profile currently shown. The request methods read its player id.
    /// </summary>
    private tProfile mProfile;

    /// <summary>
    /// Shows the blacklisted state and blocks further presses.
    /// </summary>
    private void fBlacklist()
    {
        mBlacklistContainer.SetActive( true );
        mButtonCollider.enabled = false;
    }

    #endregion
    #region Methods

    public void fSetProfile(tProfile profile)
    {
        if (profile == null)
        {
            // A null profile only clears the stored profile. Labels and sprites keep their
            // previous content.
            mProfile = null;
            return;
        }

        mProfile = profile;
        // Name and shadow labels always get the same text.
        mLabelNameShadow.Text = mLabelName.Text = profile.Name;
        fSetText(mLabelScore, mLabelScoreShadow, profile.Player.Progression.Score.ToString());

        fSetSprite(profile.SpriteName);
        // Checked for each profile set, but nothing here re-enables the collider or hides the
        // container when the new profile is not blacklisted.
        bool blacklist = tGame.Instance.RequestManager.fBlacklisted( eRequestType.MagicAsk, mProfile.Player.Id );
        if ( blacklist )
        {
            fBlacklist();
        }

		// Hides the request button for the player's own profile.
		if ( string.Compare( mProfile.Player.Id, tGame.Instance.ProfileManager.Player.Player.Id ) == 0 )
		{
			mButtonRequestMagic.SetActive( false );
		}
    }

    private void fBlacklistPending()
    {
        mButtonCollider.enabled = false;
    }

    /// <summary>
    /// Success blacklists. Failure re-enables the button for another try.
    /// </summary>
    private void fMagicSentHandler( bool success )
    {
        if ( success )
        {
            fBlacklist();
        }
        else
        {
            mButtonCollider.enabled = true;
        }
    }

    /// <summary>
    /// Guards again against asking oneself for magic.
    /// </summary>
    private void fRequestMagic()
    {
        if ( string.Compare( mProfile.Player.Id, tGame.Instance.ProfileManager.Player.Player.Id ) != 0 )
        {
            fRequestMagicSingle();
        }
    }

    private void fRequestMagicSingle()
    {
        // Sends one request to this profile's player. The collider is turned off right after the
        // call.
        tGame.Instance.RequestManager.fSendMagicAsk(1, new string[1] { mProfile.Player.Id }, fMagicSentHandler);
        fBlacklistPending();
    }

    /// <summary>
    /// Both sprites come from the profile manager's atlas. The frame always uses the default frame
    /// texture.
    /// </summary>
    private void fSetSprite(string spriteName)
    {
        mSpriteIcon.atlas = tGame.Instance.ProfileManager.TextureAtlas;
        mSpriteIcon.spriteName = spriteName;

        mSpriteFrame.atlas = tGame.Instance.ProfileManager.TextureAtlas;
        mSpriteFrame.spriteName = tTextureHelper.FacebookDefaultFrameTexture.name;
    }

    private void fSetMedals(tScoreTracker scoreTracker)
    {
        fSetText(mLabelMedalBronze, mLabelMedalBronzeShadow, scoreTracker.MedalsBronze.ToString());
        fSetText(mLabelMedalSilver, mLabelMedalSilverShadow, scoreTracker.MedalsSilver.ToString());
        fSetText(mLabelMedalGold, mLabelMedalGoldShadow, scoreTracker.MedalsGold.ToString());
        fSetText(mLabelMedalPlatinum, mLabelMedalPlatinumShadow, scoreTracker.MedalsPlatinum.ToString());
    }

    /// <summary>
    /// Writes the same text to a label and its shadow.
    /// </summary>
    private void fSetText(UILabel label, UILabel labelShadow, string text)
    {
        label.text = text;
        labelShadow.text = text;
    }
    #endregion
}
