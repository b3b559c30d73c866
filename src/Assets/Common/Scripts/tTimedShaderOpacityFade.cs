/*
 * Fades this object's material and the listed children by setting a _Opacity shader float over
 * mFadeTime seconds, once fBeginFading starts the coroutine. Awake picks the starting opacity from
 * mFadeOut. When the countdown ends, renderers may be disabled, materials switch to an unlit
 * vertex-color shader, the receiver gets fStructureFaded, and the component destroys itself.
 */
using UnityEngine;

public class tTimedShaderOpacityFade : MonoBehaviour
{
	[SerializeField] private float	mFadeTime		= 1.0f;
	[SerializeField] private bool		mFadeOut		= false;
	[SerializeField] GameObject[] 		mChildrenToFade;
	
	GameObject 	mOnCompleteReceiver 		= null;


	float 		mCurrentOpacity			= 0.0f;
	float		mCurrentFadeTime		= 0.0f;

	Shader		mNonOpacityShader		= null;

	public void fBeginFading(bool disableRenderer)
	{
		StartCoroutine(fOpacityFadeRoutine(disableRenderer));
	}

	public void fSetFadetime(float mNewFadeTime)
	{
		mFadeTime = mNewFadeTime;
	}

	public void fSetCompleteReceiver(GameObject onCompleteReceiver)
	{
		mOnCompleteReceiver = onCompleteReceiver;
	}

	public void fSetOpenOpacity(float mSetAmount)
	{
		fSetOpacity(mSetAmount);
	}

	// Use this for initialization
	protected void Awake ()
	{
		mNonOpacityShader = Shader.Find("Mobile/VertexColor/Unlit");

		// Copied once here, so fSetFadetime called later changes only the divisor used during the
		// fade, not its length.
		mCurrentFadeTime = mFadeTime;

		if(mFadeOut == true)
			mCurrentOpacity = 1.0f;

		fSetOpacity(mCurrentOpacity);
	}
	
	/// <summary>
	/// Takes the remaining fraction of fade time: fading out uses it as is, fading in uses one
	/// minus it, so 0.25 left gives 0.25 or 0.75.
	/// </summary>
	protected void fChangeOpacity(float mChangeAmount)
	{
		if(mFadeOut == false)
			mChangeAmount = 1.0f - mChangeAmount;

		mCurrentOpacity = mChangeAmount;

		fSetOpacity(mCurrentOpacity);
	}

	protected void fSetOpacity(float mSetAmount)
	{
		gameObject.renderer.material.SetFloat("_Opacity", mSetAmount);

		foreach(GameObject fadeChild in mChildrenToFade)
		{
			fadeChild.renderer.material.SetFloat("_Opacity", mSetAmount);
		}
	}

	System.Collections.IEnumerator fOpacityFadeRoutine(bool disableRenderer)
	{
		while(mCurrentFadeTime > 0.0f)
		{
			mCurrentFadeTime -= Time.deltaTime;
			fChangeOpacity(mCurrentFadeTime / mFadeTime);
			
			yield return 0;
		}

		if(disableRenderer == true)
		{
			gameObject.renderer.enabled = false;
			
			foreach(GameObject fadeChild in mChildrenToFade)
			{
				fadeChild.renderer.enabled = false;
			}
		}
		
		gameObject.renderer.material.shader = mNonOpacityShader;
		
		foreach(GameObject fadeChild in mChildrenToFade)
		{
			fadeChild.renderer.material.shader = mNonOpacityShader;
		}
		
		if(mOnCompleteReceiver)
		{
			mOnCompleteReceiver.SendMessage("fStructureFaded");
		}
		
		
		Destroy(this);
	}
}
