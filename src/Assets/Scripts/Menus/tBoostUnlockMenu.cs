/*
 * Runs the boost-unlock popup. On start it asks the misc table which boost tutorial is due, shows
 * that item's icon and localized description, and queues a wall post about the unlock. Closing it
 * awards one unit of the boost as a gift, sets the tutorial flag so the popup is not shown again,
 * opens the boost menu and closes the popup.
 */
using UnityEngine;


public class tBoostUnlockMenu : MonoBehaviour
{
    #region Unity Inspector Variables

    [SerializeField]
    private UILabel mBoostDescriptionLabel;
    [SerializeField]
    private UISprite mBoostIcon;

    #endregion
	/// <summary>
	/// Found in Start; fCloseBoostUnlocked opens the boost menu through it.
	/// </summary>
	private tBoostMenuController mBoostMenuController;
    private string mTutorialKey;
    private tInventoryItemDef mItemDef;

    public void fCloseBoostUnlocked()
    {
        string boostItemId;
        string tutorialKey;
        // The misc table is queried again for the item id, which Start does not keep; the flag
        // below uses the key stored in Start.
        tGame.Instance.MiscTable.fNeedToShowThisBoostTutorial(out boostItemId, out tutorialKey);
        tGame.Instance.Player.PlayerState.Inventory.fAwardItem(boostItemId, 1, "boost_gift", 0);

        //Save off the fact that this boost has been unlocked and we do not need to warn about it again.
        tGame.Instance.Player.fSetFlag(mTutorialKey, true);

        mBoostMenuController.fShowBoostMenu();

        tGame.Instance.MenuFramework.PopupClose();
    }

    protected void Start()
    {
        mBoostMenuController = FindObjectOfType(typeof(tBoostMenuController)) as tBoostMenuController;

        string boostId;
        tGame.Instance.MiscTable.fNeedToShowThisBoostTutorial(out boostId, out mTutorialKey);
        mItemDef = tInventoryData.fGetItemDef(boostId);
        
        if (mItemDef != null)
        {
            fUnlockBoost(mItemDef.SpriteName, mTutorialKey);
        }
    }

    /// <summary>
    /// descriptionKey is the tutorial key from Start, used here as the localization key for the
    /// label.
    /// </summary>
    private void fUnlockBoost(string sprite, string descriptionKey)
    {
        string boostNameLocalized = Localization.Localize(mItemDef.LocalizationKeyName);
        tGame.Instance.RequestManager.fWallPostSetPending(boostNameLocalized, string.Format(Localization.Localize("Facebook_Post_Boost_Unlocked_Desc"), tGame.Instance.Player.FacebookProfile.fGetName(), boostNameLocalized), fFacebookImageName(mItemDef.LocalizationKeyName));
        mBoostIcon.spriteName = sprite;
        mBoostDescriptionLabel.text = Localization.Localize(descriptionKey);
        mBoostDescriptionLabel.font = tGameData.Instance.GetCurrentLanguageFont();
    }

    /// <summary>
    /// Any key not listed gives an empty image name.
    /// </summary>
    private string fFacebookImageName(string locKeyName)
    {
        switch (locKeyName)
        {
            case "Item_Name_BoostFireShield":
                return "TSP_FBWP_Boost_FlameShield.png";
            case "Item_Name_BoostGemMagnet":
                return "TSP_FBWP_Boost_MagneticField.png";
            case "Item_Name_BoostStarFinder":
                return "TSP_FBWP_Boost_StarSeeker.png";
            case "Item_Name_BoostSwiftGuide":
                return "TSP_FBWP_Boost_SwiftGuide.png";
            case "Item_Name_BoostEZTime":
                return "TSP_FBWP_Boost_EZTime.png";
            default:
                return string.Empty;
        }
    }
}
