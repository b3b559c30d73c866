/*
 * Pressable button that reacts when the touch caster's ray hits it. It raises OnInputTriggered,
 * plays an optional press sound and runs a coroutine that moves mButtonTop 0.25 units along +z.
 * That coroutine keeps mReceivingInput true while a touch is held, then slides the top back to its
 * resting z.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Basic button abstract.
/// </summary>
public class tButton : tInputTrigger
{
    /// <summary>
    /// Initialised with an empty lambda so OnInputTriggered can be raised without a null check.
    /// </summary>
    public event EventHandler<EventArgs> OnInputTriggered = (a, b) => { };

    //--------------------------------------------------------------------------
    public AudioClip mPressSound;
	public AnimationClip mOnAnimation;
	public AnimationClip mOffAnimation;
	public GameObject mButtonTop;

    //--------------------------------------------------------------------------
    private bool mReceivingInput;
	/// <summary>
	/// Resting z of mButtonTop, captured in Start; both slides are measured from it.
	/// </summary>
	private float mButtonPosZ;

    //--------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

		mReceivingInput = false;

		if(mButtonTop != null)
		{
			mButtonPosZ = mButtonTop.transform.position.z;
		}
    }

    //--------------------------------------------------------------------------
    public bool fIsReceivingInput()
    {
        return mReceivingInput;
    }

    //--------------------------------------------------------------------------
    public override void fOnTouchRayCollision()
    {
        OnInputTriggered(this, new EventArgs());

        StartCoroutine(fOnButtonTriggeredRoutine());

        if (mPressSound != null)
        {
            AudioSource.PlayClipAtPoint(mPressSound, transform.position);
        }
    }

    //--------------------------------------------------------------------------
    private IEnumerator fOnButtonTriggeredRoutine()
    {
		StopCoroutine("fLerpButtonOff");
		StartCoroutine(fLerpButtonOn());

        // Polls once per frame while fTouchDetected reports a touch. mReceivingInput is true only
        // during this loop, so fIsReceivingInput reflects an ongoing hold.
        while (nInput.tInput.fTouchDetected())
        {
            mReceivingInput = true;
            yield return 0;
        }

        mReceivingInput = false;
		
		StopCoroutine("fLerpButtonOn");
		StartCoroutine(fLerpButtonOff());
    }

	//--------------------------------------------------------------------------
	private IEnumerator fLerpButtonOn()
	{
		if(mButtonTop == null)
		{
			yield break;
		}
		
		float lerp = 0;
		float newZ = 0;
		float startPos = mButtonTop.transform.position.z;
		// Targets 0.25 above the resting z rather than the current z, so repeated presses do not
		// push the top further out.
		float endPos = mButtonPosZ + 0.25f;
		
		while (lerp < 1)
		{
			newZ = Mathf.SmoothStep(startPos, endPos, lerp);
			mButtonTop.transform.position = 
				new Vector3(mButtonTop.transform.position.x, mButtonTop.transform.position.y, newZ);
			
			// Advancing by 4 × deltaTime makes a slide last about a quarter second, for example 15
			// frames at 60 fps.
			lerp += Time.deltaTime * 4;
			
			yield return null;
		}
	}
	
	//--------------------------------------------------------------------------
	private IEnumerator fLerpButtonOff()
	{
		if(mButtonTop == null)
		{
			yield break;
		}
		
		float lerp = 0;
		float newZ = 0;
		float startPos = mButtonTop.transform.position.z;
		float endPos = mButtonPosZ;
		
		while (lerp < 1)
		{
			newZ = Mathf.SmoothStep(startPos, endPos, lerp);
			mButtonTop.transform.position = 
				new Vector3(mButtonTop.transform.position.x, mButtonTop.transform.position.y, newZ);
			
			lerp += Time.deltaTime * 4;
			
			yield return null;
		}
	}
}
