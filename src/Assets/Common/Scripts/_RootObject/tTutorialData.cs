/*
 * Holds named mini-tutorial dialog entries and builds dialog panels from them. Awake publishes the
 * component as Instance. CreateTutorialInstance finds an entry by name and instantiates the
 * mMiniTutorialResource prefab. It fills the prefab's tTutorialPanel with the entry's portrait,
 * lines and audio, returning null when a piece is missing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class tTutorialData : MonoBehaviour
{
	[Serializable]
	public class tMiniTutorialData
	{
		[SerializeField]
		public string				mDialogName;
		[SerializeField]
		public Texture 				mPortraitTexture;
		[SerializeField]
		public AudioClip			mAudioClip;
		[SerializeField]
		public List<string> 		mDialogLines;
	}

	private static tTutorialData 	mInstance = null;
	
	#region Public Interface
		public static tTutorialData Instance
		{
			get
			{
				return mInstance;
			}
		}
	#endregion
	
	[SerializeField]
	public string			mMiniTutorialResource;
	[SerializeField]
	public List<tMiniTutorialData>	mMiniTutorialData;

	// Use this for initialization
	void Awake () 
	{
		// Each Awake overwrites Instance, so with several copies the last one to wake wins; before
		// any Awake, Instance is null.
		mInstance					= this;
	}
	
	public GameObject CreateTutorialInstance(string tutorialName, Vector3 position = new Vector3())
	{
		if (mMiniTutorialResource == null)
		{
			return null;
		}

		// Null entries are skipped, and the first entry whose mDialogName matches is used.
		int mTutorialDataIndex = mMiniTutorialData.FindIndex(delegate(tMiniTutorialData item)
		{
			return item == null ? false : item.mDialogName == tutorialName;
		});
		if (mTutorialDataIndex < 0)
		{
			return null;
		}

		tMiniTutorialData tutorialData = mMiniTutorialData[mTutorialDataIndex];
		if (tutorialData == null)
			return null;

		// The position defaults to (0, 0, 0) when the caller gives none.
		GameObject newTutorial = Instantiate(Resources.Load(mMiniTutorialResource), position, Quaternion.identity) as GameObject;
		if (newTutorial == null)
			return null;

		tTutorialPanel panel = newTutorial.GetComponent<tTutorialPanel>();
		if (panel == null)
			return null;
		// Dialog lines and audio are assigned only when the panel has a portrait sprite; the
		// portrait starts fully transparent.
		if (panel.PortraitSprite != null)
		{
			panel.PortraitSprite.spriteName = tutorialData.mPortraitTexture.name;
			panel.PortraitSprite.alpha 		= 0.0f;

			panel.DialogLines			= tutorialData.mDialogLines;
			AudioSource source			= panel.GetComponent<AudioSource>();
			if( source != null )
			{
				source.clip				= tutorialData.mAudioClip;
			}
		}
		return newTutorial;
	}
}
