/*
 * Map HUD that defines button ids, titles and sprite names as constants and owns an unlock button.
 * Start hides the button by disabling it together with its sprite and both labels. A click with
 * the unlock id unlocks every level through the scene's tLevelMapController and then hides the
 * button in the same way.
 */
using UnityEngine;

/// <summary>
/// Screen that displays when on the map.
/// </summary>
public class tMapHUDScreen : tScreen
{
    #region ButtonId's

    public const string cBackButton = "back_button";
    public const string cUnlockButton = "unlock_button";
    public const string cLeaderboardButton = "leaderboard_button";
    public const string cShopButton = "shop_button";
    public const string cSettingsButton = "settings_button";
    public const string cMailButton = "mail_button";

    #endregion

    public const string cUnlockLevelsEvent = "unlockLevels";

    public const string cLeaderboardTitle = "Leaderboards";
    public const string cShopTitle = "Shop";
    public const string cMailTitle = "Messages";
    public const string cSettingsTitle = "Settings";

    public const string cLeaderboardSprite = "guiButtonLeaderboard";
    public const string cShopSprite = "guiButtonShop";
    public const string cMailSprite = "guiButtonMessages";
    public const string cSettingsSprite = "guiButtonSettings";
    
    #region Fields

    [SerializeField]
    private UIButton mUnlockButton;

    [SerializeField]
    private UISprite mUnlockSprite;

    [SerializeField]
    private UILabel mUnlockLabel;

    [SerializeField]
    private UILabel mUnlockLabelDrop;

    #endregion

    #region Methods

    private void Start()
    {
        mUnlockButton.isEnabled = false;
        mUnlockSprite.enabled = false;
        mUnlockLabel.enabled = false;
        mUnlockLabelDrop.enabled = false;
    }

	private void fOnClickEvent(tScreenButton button)
	{
		if (button.fGetButtonId() == cUnlockButton)
		{
            // The controller is found at click time with FindObjectOfType, which returns the first
            // active loaded object of that type.
            tLevelMapController levelMapController = FindObjectOfType(typeof(tLevelMapController)) as tLevelMapController;

            levelMapController.fUnlockAllLevels();

            // The same four fields as in Start are disabled, so this button cannot run the unlock
            // again.
            mUnlockButton.isEnabled = false;
            mUnlockSprite.enabled = false;
            mUnlockLabel.enabled = false;
            mUnlockLabelDrop.enabled = false;
		}
    }
    #endregion
}
