/*
 * Handles a click on a level node on the map. It disables the menu buttons and reads the node's
 * lock state, act and level. A locked node plays the locked sound and shows a locked or
 * under-construction menu. An unlocked node records the selection on the map scene, plays the
 * click sound and opens the configured menu. Analytics fire in both cases. Start must run first,
 * since it finds the map scene and adds the audio source that OnClick plays through.
 */
using UnityEngine;

public class tLevelNodeButton : MonoBehaviour
{
	protected tLevelMapController mLevelMapController;
	[SerializeField] private eMenuID mUnlockedMenu = eMenuID.LevelDetails;

	[SerializeField] private AudioClip mClickSound;
	[SerializeField] private AudioClip mLockedSound;
	AudioSource mYourSourceForAudio;
	tMapScene mMapScene;
	
	/// <summary>
	/// Updated only when a tLevelNode is present; otherwise the previous click's value is used.
	/// </summary>
	protected bool mLevelLocked;
	public void OnClick()
	{
		tGame.Instance.MenuFramework.fEnableButtons( false );
		if(gameObject.GetComponent<tLevelNode>())
		{
			mLevelLocked = gameObject.GetComponent<tLevelNode>().fGetIsLocked();
		}
		tLevelStats.tActId actId = gameObject.GetComponent<tLevelNode>().fGetActId();
		tLevelStats.tLevelId levelId = gameObject.GetComponent<tLevelNode>().fGetLevelId();
		
		if (mLevelLocked){
			mYourSourceForAudio.PlayOneShot(mLockedSound);
			// hack: (act > 3) will indicate evil redemption is not available yet
			if(actId >= tLevelStats.tActId.Act4){
				fShowMenu(eMenuID.UnderConstruction_Level);
			} else {
				fShowMenu(eMenuID.LevelLocked);
			}
			tAnalytics.fFireEvent( tAnalytics.eEventType.LevelSelected, new tAnalytics.tStep("locked"), new tAnalytics.tLevel( actId, levelId ) );
		}
		else
		{
			if( mMapScene )
            {
				mMapScene.fSetSelectedActLevel( actId, levelId );
				tAnalytics.fFireEvent( tAnalytics.eEventType.LevelSelected, new tAnalytics.tLevel( actId, levelId ) );
			}
			else
			{
				Debug.LogError ("tLevelNodeButton's OnClick() could not find a tMapScene to set the Currently Selected Act and Level");
			}
			
			mYourSourceForAudio.PlayOneShot(mClickSound);
			fShowMenu(mUnlockedMenu);
		}
	}

	protected void Start()
	{
		mLevelMapController = ( ( FindObjectOfType(typeof(tLevelMapController)) ) as tLevelMapController );
		mMapScene = (FindObjectOfType( typeof(tMapScene) ) as tMapScene);
		mYourSourceForAudio = gameObject.AddComponent<AudioSource>();
	}

	void fShowMenu(eMenuID menuToShow)
	{
		tGame.Instance.MenuFramework.ChangeTo(menuToShow);
	}
}
