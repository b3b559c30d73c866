using UnityEngine;

/** PURPOSE:
 *  This script will enable the GUI to be faded in and out of the screen
 */

public class tDemoGUI : MonoBehaviour
{
	public delegate void tFadeFinished();

	//==============================
	// FADING SUPPORT PUBLIC MEMBERS
	//==============================
	
	// Fade in and out timer (represents the duration of the fade in/out)
	public float mFadeTime = 0.5f;
	
	// Generic 1x1 texture to be used for screen wide fading
	public Texture2D mBlackoutTexture;

	//================================
	// FADING SUPPORT PROTECTED MEMBERS
	//================================

	// Indicates if a fade should be done in or out
	private bool		mFadeIn = true;

	// GUI fade in and out countdown, effects the fading alpha	
	private float		mFadeTimer;

	// Optional callback to be notified when a fade occurs
	private tFadeFinished	mFadeFinished;

	//==================================
	// BASIC COMPONENT LIFESPAN FUNCTIONS
	//==================================

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	public void fBeginFadeIn()
	{
		mFadeTimer = mFadeTime;
		mFadeIn	= true;
		mFadeFinished = null;
	}

	public void fBeginFadeIn( tFadeFinished callback )
	{
		mFadeTimer = mFadeTime;
		mFadeIn	= true;
		mFadeFinished = callback;
	}

	public void fBeginFadeOut()
	{
		mFadeTimer = mFadeTime;
		mFadeIn = false;
		mFadeFinished = null;
	}

	public void fBeginFadeOut( tFadeFinished callback )
	{
		mFadeTimer = mFadeTime;
		mFadeIn = false;
		mFadeFinished = callback;
	}


	////////////////////////////////
	// Fade step function
	// This should be call by a
	// derived class once it has finished
	// doing any base class processing
	// to the GUI and is ready to draw itself.
	///////////////////////////////
	public void fStepFade()
	{
		if (Event.current.type == EventType.Repaint)
		{
			// If we have not yet faded in / out or are fading out....
			if (mFadeTimer > 0.0f || mFadeIn == false)
			{
				// Update our animation step timer
				if (mFadeTimer > 0.0f)
				{
					mFadeTimer -= Time.fixedDeltaTime;

					if (mFadeTimer <= 0.0f && mFadeFinished != null)
					{
						mFadeFinished.Invoke();
					}
				}
			
				// Calculate the current alpha of the gui based on the fading time step
				float guiAlpha = Mathf.Max(0.0f, mFadeTimer / mFadeTime);

				// Invert the alpha if we are fading out				
				if (mFadeIn == false)
				{
					guiAlpha = 1.0f - guiAlpha;
				}

				// Apply the fade alpha
				GUI.color = new Color(0.0f, 0.0f, 0.0f, guiAlpha);
				GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), mBlackoutTexture);
			}
		}
	}
}
