/*
 * Confirmation popup before sending a request to friends: fSetRecipients keeps the send callback
 * and fills the title and a message naming up to two recipients plus a count of the rest. Cancel
 * and send both hide the popup through the menu framework, and only send runs the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class tMiniFacebookRequest : MonoBehaviour
{
	private const string cLocKeyRequestSingle = "Facebook_Request_Single_Format";
	private const string cLocKeyRequestDouble = "Facebook_Request_Double_Format";
	private const string cLocKeyRequestMultipleOne = "Facebook_Request_Multiple_One_Format";
	private const string cLocKeyRequestMultipleMany = "Facebook_Request_Multiple_Many_Format";

	[SerializeField]
	UILabel mMessageLabel;

	[SerializeField]
	UILabel mTitleLabel;

	[SerializeField]
	UILabel mTitleDropLabel;

	private System.Action mOnSendHandler;

	public void fSetRecipients(System.Action onSendHandler, eRequestType requestType, List<string> recipients)
	{
		mOnSendHandler = onSendHandler;

		// With no recipients the labels keep their old text, though the callback has already been
		// stored.
		if(recipients.Count == 0)
		{
			//nothing to request
			return;
		}

		string title = tRequestHelper.fLocalizeTitle(requestType);

		mTitleLabel.text = title;
		mTitleDropLabel.text = title;
		mMessageLabel.text = fLocalizeMessage(recipients);

		mTitleLabel.font = tGameData.Instance.GetCurrentLanguageFont();
		mTitleDropLabel.font = tGameData.Instance.GetCurrentLanguageFont();
		mMessageLabel.font = tGameData.Instance.GetCurrentLanguageFont();
	}

	/// <summary>
	/// Picks a format by count: one name, two names, or two names plus the remainder; 3 recipients
	/// give a remainder of 1 with the "one" format, 5 give 3 with the "many" format.
	/// </summary>
	private string fLocalizeMessage(List<string> recipients)
	{
		if (recipients.Count == 1)
		{
			return string.Format(Localization.Localize (cLocKeyRequestSingle), recipients[0]);
		}
		else if (recipients.Count == 2)
		{
			return string.Format(Localization.Localize (cLocKeyRequestDouble), recipients[0], recipients[1]);
		}
		else if (recipients.Count == 3)
		{
			return string.Format(Localization.Localize (cLocKeyRequestMultipleOne), recipients[0], recipients[1], recipients.Count - 2);
		}
		else
		{
			return string.Format (Localization.Localize (cLocKeyRequestMultipleMany), recipients[0], recipients[1], recipients.Count - 2);
		}
	}

	private void fCancel ()
	{
		tGame.Instance.MenuFramework.fShowMiniFacebookRequest(false);
	}

	private void fSend()
	{
		// The popup is hidden before the callback runs.
		tGame.Instance.MenuFramework.fShowMiniFacebookRequest(false);

		if(mOnSendHandler != null)
		{
			mOnSendHandler();
		}
	}
}
