/*
 * Fills one leaderboard row from a profile: name, score for a given level, rank and avatar. It
 * keeps the avatar current through the profile's ImageChanged event, and unsubscribes when the
 * profile is replaced or the row is destroyed. The row also offers a magic-ask button. The request
 * manager's blacklist and the send result decide whether the button or the blacklisted marker
 * shows. The local player's row hides all of these controls.
 */
using UnityEngine;

public class tScoreLabelBehaviour : MonoBehaviour 
{
	
	[SerializeField] private UISprite mSpriteIcon;
	[SerializeField] private UISprite mSpriteFrame;
	[SerializeField] private UISysFontLabel mLabelName;
	[SerializeField] private UILabel mLabelScore;
	[SerializeField] private UILabel mLabelRank;
	[SerializeField] private GameObject mBlacklistContainer;

    [SerializeField] private GameObject mButtonContainer;

	[SerializeField] private GameObject mRequestContainer;

	private tProfile mProfile;
	
	public void fSetProfile(int rank, int level, tProfile profile)
	{
		// Removes the handler from the previous profile so a reused row does not refresh from an
		// old profile's image changes.
		if (mProfile != null)
		{
			mProfile.ImageChanged -= fImageChanged;
		}
		
		mProfile = profile;
		mProfile.ImageChanged += fImageChanged;
		
		mLabelName.Text = mProfile.Name;
		
		// A score of zero is shown as "--" instead of 0.
		if(mProfile.Player.Progression.LevelScores[level] == 0)
			mLabelScore.text = "--";
		else
			mLabelScore.text = mProfile.Player.Progression.LevelScores[level].ToString();
		
		mLabelRank.text = rank.ToString();
		
		fImageChanged();
		
		bool blacklisted = tGame.Instance.RequestManager.fBlacklisted(eRequestType.MagicAsk, mProfile.Player.Id);

		if (blacklisted)
		{
			fBlacklist();
		}

		// This runs after the blacklist step, so the player's own row ends with all three
		// containers hidden whatever fBlacklist did.
		if (fIsCurrentPlayer())
		{
			mBlacklistContainer.SetActive(false);
			mButtonContainer.SetActive(false);
			mRequestContainer.SetActive(false);
		}
	}

	private bool fIsCurrentPlayer()
	{
		return string.Compare(tGame.Instance.ProfileManager.Player.Player.Id, mProfile.Player.Id) == 0;
	}
	
	void OnDestroy()
	{
		if (mProfile != null)
		{
			mProfile.ImageChanged -= fImageChanged;
			mProfile = null;
		}
	}
	
	private void fBlacklist()
	{
		if (!fIsCurrentPlayer())
		{
			mBlacklistContainer.SetActive(true);
			mButtonContainer.SetActive(false);
		}
	}

	private void fBlacklistPending()
	{
		mButtonContainer.SetActive(false);
	}
	
	/// <summary>
	/// On success the row switches to the blacklisted marker. On failure the button comes back so
	/// the ask can be retried, except on the player's own row.
	/// </summary>
	private void fMagicSentHandler(bool success)
	{
		if (success)
		{
			fBlacklist();
		}
		else
		{
			if (!fIsCurrentPlayer())
			{
				mButtonContainer.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Hides the button first so it cannot be pressed again while the single-recipient request is
	/// in flight. fMagicSentHandler then decides what shows next.
	/// </summary>
	private void fOnClick()
	{
		fBlacklistPending();

		tGame.Instance.RequestManager.fSendMagicAsk(1, new string[] { mProfile.Player.Id }, fMagicSentHandler);
	}
	
	private void fImageChanged()
	{
		mSpriteIcon.atlas = tGame.Instance.ProfileManager.TextureAtlas;
		mSpriteIcon.spriteName = mProfile.SpriteName;
		mSpriteFrame.atlas = tGame.Instance.ProfileManager.TextureAtlas;
		mSpriteFrame.spriteName = tTextureHelper.FacebookDefaultFrameTexture.name;
	}
}
