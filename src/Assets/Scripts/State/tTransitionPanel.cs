/*
 * Updates a loading screen's progress bar, status text and subsection counter from tGame's
 * scene-load events. One handler is subscribed to the begin, update and end events while the panel
 * is enabled and removed when it is disabled. OnClick resets the bar to the same 0.05 floor the
 * handler enforces.
 */
using System;
using UnityEngine;

public class tTransitionPanel : MonoBehaviour
{
    //======================================
    // Functions
    //======================================
	public void OnClick()
	{
		if(mProgressBar)
			mProgressBar.sliderValue = 0.05f;
	}

    protected void OnEnable()
    {
		tGame _game = tGame.Instance;
		// OnEnable uses tGame.Instance without a null check, so it must exist whenever the panel
		// is enabled.
		_game.OnSceneLoadBeginHandlers += fOnSceneLoadUpdateHandler;
		_game.OnSceneLoadUpdateHandlers += fOnSceneLoadUpdateHandler;
		_game.OnSceneLoadEndHandlers += fOnSceneLoadUpdateHandler;
	}
	
	protected void OnDisable()
	{
		tGame _game = tGame.Instance;
		if(_game!=null)
		{
			_game.OnSceneLoadBeginHandlers -= fOnSceneLoadUpdateHandler;
			_game.OnSceneLoadUpdateHandlers -= fOnSceneLoadUpdateHandler;
			_game.OnSceneLoadEndHandlers -= fOnSceneLoadUpdateHandler;
		}
    }

	private void fOnSceneLoadUpdateHandler(object sender, tGameBase.tSceneLoadEventArgs args)
	{
		if(mProgressBar)
			mProgressBar.sliderValue = Mathf.Max(0.05f, args.Progress);
		// An empty LoadText keeps the previous message on screen.
		if(mLoadingText != null && !string.IsNullOrEmpty(args.LoadText))
			mLoadingText.text = args.LoadText;
		
		// Subsection
		if(args.TotalSubsections > 0)
		{
			mSubsectionText.enabled = true;
			string labelText = Localization.Localize("Transition_SubsectionFormat");
			// The localized format receives the current subsection as argument 0 and the total as
			// argument 1.
			mSubsectionText.text = string.Format(labelText, args.CurrentSubsection, args.TotalSubsections);
			mSubsectionText.font = tGameData.Instance.GetCurrentLanguageFont();
		}
		else
		{
			mSubsectionText.enabled = false;
		}
	}

	//==========================================
	// Private Members
	//==========================================
	[SerializeField]
	private UISlider mProgressBar = null;
	[SerializeField]
	private UILabel mLoadingText = null;
	[SerializeField]
	private UILabel mSubsectionText = null;
	
}
