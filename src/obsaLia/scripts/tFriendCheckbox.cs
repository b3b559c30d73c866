/*
 * Shows one friend's picture, name and check state as a selector row and reports check changes to
 * a notify target. fSetProfile swaps the profile and moves the image-changed subscription with it.
 * OnEnable and OnDisable add and remove that subscription, and mImageRegistered limits it to one
 * at a time. fSetStatus locks or unlocks the row and picks the overlay for the request type.
 */
using UnityEngine;

public class tFriendCheckbox : MonoBehaviour
{
    [SerializeField] private UISprite mSpriteIcon;
    [SerializeField] private UISprite mSpriteFrame;
    [SerializeField] private UISysFontLabel mLabelMessage;
    [SerializeField] private UICheckbox mCheckbox;
    [SerializeField] private GameObject mBackgroundObject;
    [SerializeField] private GameObject mBackgroundLockedObject;
    [SerializeField] private GameObject mInviteFriendObject;
    [SerializeField] private GameObject mKeyObject;
    [SerializeField] private GameObject mMagicObject;
    [SerializeField] private GameObject mCheckboxLockedObject;
    [SerializeField] private GameObject mLockedObject;

    private tProfile mProfile;
    /// <summary>
    /// True while fImageChanged is subscribed to mProfile.ImageChanged; it blocks double
    /// subscription and the removal of a handler that was never added.
    /// </summary>
    private bool mImageRegistered;
    private iFriendCheckboxNotify mNotify;
    private GameObject mActiveContainerObject;

    public tProfile Profile { get { return mProfile; } }

    public void fSetProfile(tProfile profile, bool isChecked)
    {
        // A repeat call with the same profile returns here, so isChecked, the name and the image
        // are not refreshed.
        if (mProfile == profile)
        {
            return;
        }

        // The row unsubscribes from the old profile before replacing it; otherwise that profile's
        // image changes would keep repainting this row.
        fTryImageUnregister();
        mProfile = profile;
        fTryImageRegister();
        mCheckbox.isChecked = isChecked;

        mLabelMessage.Text = mProfile.Name;

        fImageChanged();
    }

    // set Locked appearance w/ type of request in messaging
    public void fSetStatus(bool locked, eRequestType requestType)
    {
        // A locked row loses its collider, so it cannot be toggled.
        mCheckbox.collider.enabled = !locked;
        mBackgroundObject.SetActive(!locked);
        mBackgroundLockedObject.SetActive(locked);
        mCheckboxLockedObject.SetActive(locked);
        mLockedObject.SetActive(locked);
 
        GameObject currentActiveObject = null;
        switch (requestType)
        {
            case eRequestType.MagicAsk:
                currentActiveObject = mMagicObject;
                break;
            case eRequestType.Invite:
                currentActiveObject = mInviteFriendObject;
                break;
            case eRequestType.GateKeyAsk:
                currentActiveObject = mKeyObject;
                break;
            default:
                break;
        }

        // Only one overlay is shown at a time: the previous one is hidden before the new one is
        // shown, and request types other than the three listed leave no overlay shown.
        if (mActiveContainerObject != null)
        {
            mActiveContainerObject.SetActive(false);
        }

        mActiveContainerObject = currentActiveObject;

        if (mActiveContainerObject != null)
        {
            mActiveContainerObject.SetActive(true);
        }
    }

    public void fSetNotify(iFriendCheckboxNotify notify)
    {
        mNotify = notify;
    }

    private void OnEnable()
    {
        fTryImageRegister();
    }

    private void OnDisable()
    {
        fTryImageUnregister();
    }

    private void fOnActivate(bool isChecked)
    {
        if (mNotify == null)
        {
            return;
        }

        mNotify.fOnChecked( isChecked, mProfile);
    }

    private void fTryImageRegister()
    {
        if (mImageRegistered)
        {
            return;
        }

        if (mProfile == null)
        {
            return;
        }

        mProfile.ImageChanged += fImageChanged;
        mImageRegistered = true;
    }

    private void fTryImageUnregister()
    {
        if (mImageRegistered == false)
        {
            return;
        }

        if (mProfile == null)
        {
            return;
        }

        mProfile.ImageChanged -= fImageChanged;
        mImageRegistered = false;
    }

    private void fImageChanged()
    {
        // The icon and the frame both use the profile manager's shared atlas, and the frame always
        // uses the default frame texture's name.
        mSpriteIcon.atlas = tGame.Instance.ProfileManager.TextureAtlas;
        mSpriteIcon.spriteName = mProfile.SpriteName;

        mSpriteFrame.atlas = tGame.Instance.ProfileManager.TextureAtlas; 
        mSpriteFrame.spriteName = tTextureHelper.FacebookDefaultFrameTexture.name;
    }
}
