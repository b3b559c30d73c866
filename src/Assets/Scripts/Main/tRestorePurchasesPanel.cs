/*
 * Runs the restore purchases dialog. Clicking yes hides the info text and the yes/no buttons,
 * shows a spinner and calls Billing.Restore. The callback fills the info text with a localized
 * message and the restored count, then swaps the spinner for the OK button. fOnDismiss hides the
 * parent object.
 */
using UnityEngine;

public class tRestorePurchasesPanel : MonoBehaviour
{
    private const string cConfirmedMessage = "RestorePurchases_ConfirmedRestorations";
    private const string cFailedMessage = "RestorePurchases_FailedRestorations";

    [SerializeField]
    private GameObject mYesButton = null;

    [SerializeField]
    private GameObject mNoButton = null;

    [SerializeField]
    private GameObject mOkButton = null;

    [SerializeField]
    private GameObject mSpinner = null;

    [SerializeField]
    private UILabel mInfoText = null;

    private void fOnRestorePurchasesClick()
    {
        mInfoText.enabled = false;
        mSpinner.SetActive(true);
        mYesButton.SetActive(false);
        mNoButton.SetActive(false);
        // The callback always passes success as true, so this path shows the confirmed message.
        Billing.Restore(restored => fShowOkAndResults(true, restored));
    }

    private void fShowOkAndResults(bool success, int restoredCount)
    {
        // The restored count fills {0} in the chosen localized format string.
        mInfoText.text = string.Format(Localization.Localize(success ? cConfirmedMessage : cFailedMessage), restoredCount);
        mInfoText.font = tGameData.Instance.GetCurrentLanguageFont();

        mInfoText.enabled = true;
        mSpinner.SetActive(false);
        mOkButton.SetActive(true);
    }

    private void fOnDismiss()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
