/*
 * Sets the same localized title text and current-language font on both the title label and its
 * drop label.
 */
using UnityEngine;

public class UnderConstruction : MonoBehaviour
{
    [SerializeField]
    private UILabel _titleLabel;

    [SerializeField]
    private UILabel _titleDropLabel;

    public void SetTitleLocalizationKey(string locKey)
    {
        _titleLabel.text = Localization.Localize(locKey);
        _titleLabel.font = tGameData.Instance.CurrentLanguageFont;

        _titleDropLabel.text = Localization.Localize(locKey);
        _titleDropLabel.font = tGameData.Instance.CurrentLanguageFont;
    }
}
