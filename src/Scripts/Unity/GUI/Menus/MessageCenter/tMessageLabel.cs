/*
 * One request row in the message center: it shows the request's localized message, the panel
 * matching its type, and the sender's name and picture, and its checkbox decides whether the row
 * is accepted. The sender profile is looked up by sender id and the row subscribes to its
 * image-change event so the picture follows later changes; that subscription is dropped when
 * another request is set or the row is destroyed.
 */
using UnityEngine;

public class tMessageLabel : MonoBehaviour
{
    [SerializeField]
    UISprite mSpriteIcon;

    [SerializeField]
    UISprite mSpriteFrame;

    [SerializeField]
    UILabel mLabelMessage;

    [SerializeField]
    UISysFontLabel mLabelName;

    [SerializeField]
    UICheckbox mCheckbox;

    [SerializeField]
    GameObject mChallengeContainer;

    [SerializeField]
    GameObject mGateAnswerContainer;

    [SerializeField]
    GameObject mGateAskContainer;

    [SerializeField]
    GameObject mMagicAskContainer;

    [SerializeField]
    GameObject mMagicAnswerContainer;

    /// <summary>
    /// Set by fSetRequest; while null, fCanAccept returns false.
    /// </summary>
    private iRequest mRequest = null;
    private tProfile mRequesterProfile = null;

    public iRequest Request
    {
        get
        {
            return mRequest;
        }
    }

    public bool Checked
    {
        get
        {
            return mCheckbox.isChecked;
        }
    }

    public void fSetRequest(iRequest request)
    {
        mRequest = request;

        // set message
        string message = tRequestHelper.fLocalizeMessage(mRequest.FacebookRequest.RequestType);
        mLabelMessage.font = tGameData.Instance.CurrentLanguageFont;
        mLabelMessage.text = message;
        fSetContianer(mRequest.FacebookRequest.RequestType);

        // reset profile
        if (mRequesterProfile != null)
        {
            // Drops the previous sender's event so a reused row no longer reacts to that profile's
            // image.
            mRequesterProfile.ImageChanged -= fImageChanged;
        }

        // set profile from facebook id string
        mRequesterProfile = tGame.Instance.ProfileManager.fProfileTryFind(request.FacebookRequest.SenderId);

        // When no profile is found, the name and icon keep whatever they showed before.
        if (mRequesterProfile != null)
        {
            mLabelName.Text = mRequesterProfile.Name;

            mRequesterProfile.ImageChanged += fImageChanged;
            // Called once directly so the current picture appears without waiting for the event.
            fImageChanged();
        }
    }

    public void fSetChecked(bool check)
    {
        mCheckbox.isChecked = check;
    }

    /// <summary>
    /// True only when the box is checked and a request has been set.
    /// </summary>
    public bool fCanAccept()
    {
        if (mCheckbox.isChecked && mRequest != null)
        {
            return true;
        }

        return false;
    }

    private void OnDestroy()
    {
        if (mRequesterProfile != null)
        {
            mRequesterProfile.ImageChanged -= fImageChanged;
            mRequesterProfile = null;
        }
    }

    /// <summary>
    /// Runs on the profile event and once from fSetRequest, so mRequesterProfile is set whenever it
    /// runs.
    /// </summary>
    private void fImageChanged()
    {
        mSpriteIcon.atlas = tGame.Instance.ProfileManager.TextureAtlas;
        mSpriteIcon.spriteName = mRequesterProfile.SpriteName;

        mSpriteFrame.atlas = tGame.Instance.ProfileManager.TextureAtlas;
        mSpriteFrame.spriteName = tTextureHelper.FacebookDefaultFrameTexture.name;
    }

    /// <summary>
    /// Only turns the matching container on; none are turned off here, and a type outside these
    /// five activates nothing.
    /// </summary>
    private void fSetContianer(eRequestType requestType)
    {
        switch (requestType)
        {

            case eRequestType.Challenge:
                mChallengeContainer.SetActive(true);
                break;

            case eRequestType.MagicAsk:
                mMagicAskContainer.SetActive(true);
                break;

            case eRequestType.MagicAnswer:
                mMagicAnswerContainer.SetActive(true);
                break;

            case eRequestType.GateKeyAsk:
                mGateAskContainer.SetActive(true);
                break;

            case eRequestType.GateKeyAnswer:
                mGateAnswerContainer.SetActive(true);
                break;
        }
    }

    

}
