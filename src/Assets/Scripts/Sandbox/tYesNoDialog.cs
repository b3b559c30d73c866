/*
 * A localized confirmation dialog that fills its title, description and button labels from
 * localization keys and reports the user's choice through Result. Setting the text resets Result
 * to null, and fOnYes or fOnNo set it to true or false, so a caller configures the dialog and then
 * polls Result, where null means no answer yet. fSetButtonState swaps between the button row, a
 * spinner, or neither; tTitleMenu switches to the spinner while a Facebook login connects.
 */
using UnityEngine;

public class tYesNoDialog : MonoBehaviour
{
	//==========================================
	// Public Properties
	//==========================================
	public bool? Result
	{
		get;
		private set;
	}
	
	
	//===========================================
	// Public Methods
	//===========================================
    public void fSetDescription( string descLocKey, string yesKey, string noKey, params string [] descArgs )
    {
        // The empty title key skips the title labels, so they keep whatever text they already had.
        fSetTitleAndDescription( string.Empty, descLocKey, yesKey, noKey, descArgs );
    }
	
	public void fSetButtonState( ButtonState buttonState )
	{
		// fShowContainer ignores null containers, so a dialog built without a spinner still
		// accepts every state.
		switch( buttonState )
		{
		case ButtonState.Buttons:
			
			fShowContainer( mButtonContainer, true );
			fShowContainer( mSpinnerContainer, false );
			
			break;
		case ButtonState.Spinner:
			
			fShowContainer( mButtonContainer, false );
			fShowContainer( mSpinnerContainer, true );
			
			break;
		case ButtonState.None:
			
			fShowContainer( mButtonContainer, false );
			fShowContainer( mSpinnerContainer, false );
			
			break;
		}
	}
	
    public void fSetTitleAndDescription( string titleLocKey, string descLocKey, string yesKey, string noKey, params string [] descArgs )
    {
        // A null or empty key leaves both title labels untouched. When present, the same localized
        // string goes to the main title label and to mTitleDropText.
        if( !string.IsNullOrEmpty( titleLocKey ) )
        {
            string titleLocString = Localization.Localize( titleLocKey );

            if( mTitleText != null )
			{
                mTitleText.text = titleLocString;
				mTitleText.font = tGameData.Instance.GetCurrentLanguageFont();
			}

            if( mTitleDropText != null )
            {
                mTitleDropText.text = titleLocString;
				mTitleDropText.font = tGameData.Instance.GetCurrentLanguageFont();
			}
        }
		
		string descLocString = Localization.Localize( descLocKey );
		// With params, a call that passes no extra arguments gives an empty array, not null, so
		// Format still runs. Example: "Score {0}" with descArgs {"12"} becomes "Score 12".
		if( descArgs != null )
			descLocString = string.Format( descLocString, descArgs );
		
        mDescText.text = descLocString;
		mDescText.font = tGameData.Instance.GetCurrentLanguageFont();
		
		// Button labels are optional. An empty key or a missing label keeps the existing text.
		if( !string.IsNullOrEmpty( yesKey ) && mYesText != null )
		{
			mYesText.text = Localization.Localize( yesKey );
			mYesText.font = tGameData.Instance.GetCurrentLanguageFont();
		}
		
		if( !string.IsNullOrEmpty( noKey ) && mNoText != null )
		{
			mNoText.text = Localization.Localize( noKey );
			mNoText.font = tGameData.Instance.GetCurrentLanguageFont();
		}		
		
		// Clearing Result last means any earlier answer is discarded each time the dialog is
		// reconfigured.
		Result = null;
    }
	
	/// <summary>
	/// Changes the scale of the Description Label to the value passed in.
	/// </summary>
	/// <param name='fontSize'>
	/// New scale of the description text.
	/// </param>
	public void fSetDescriptionFontSize(float fontSize)
	{
		// Scales the label uniformly instead of changing its font size; for example, 0.8 shrinks
		// the text to 80 percent.
		if( mDescText != null )
			mDescText.transform.localScale = new Vector3(fontSize, fontSize, fontSize);
	}


    //===========================================
    // Private Methods
    //===========================================
    void fOnYes(  )
    {
        Result = true;
    }
    
    void fOnNo(  )
    {
        Result = false;
    }
    
    void fOnClose( )
    {
		// Closing only hides the info dialog and leaves Result as it was.
		tGame.Instance.MenuFramework.fHideInfoDialog();
    }

	void fShowContainer( GameObject obj, bool show )
	{
		if( obj != null )
			obj.SetActive( show );
	}


	//===========================================
	// Public Enums
	//===========================================
    public enum ButtonState
    {
        Buttons,
        Spinner,
		None
    }


	//===========================================
	// Private Members
	//===========================================
    [SerializeField]
    private UILabel mTitleText = null;
    [SerializeField]
    private UILabel mTitleDropText = null;
    [SerializeField]
    private UILabel mDescText = null;
    [SerializeField]
    private UILabel mYesText = null;
    [SerializeField]
    private UILabel mNoText = null;

    [SerializeField]
    private GameObject mButtonContainer = null;
	[SerializeField]
	private GameObject mSpinnerContainer = null;
}
