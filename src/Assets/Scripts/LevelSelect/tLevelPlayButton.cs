/*
 * Holds the act and level to load. TransitionMenuEnabled destroys the object tagged MapSelectRoot
 * if one exists, then loads the scene named from the act and level descriptions joined by an
 * underscore.
 */
using UnityEngine;

public class tLevelPlayButton : MonoBehaviour
{
	protected tLevelStats.tActId mActID;
	protected tLevelStats.tLevelId mLevelID;
	protected bool unloadMapSelect;
	GameObject mapSelectRoot;
	
	tLevelStats mCurrLevelInfo;
	
	public void fSetLevelToLoad(tLevelStats.tActId newActId, tLevelStats.tLevelId newLevelId)
	{
		mActID = newActId;
		mLevelID = newLevelId;
	}
	
	protected virtual void OnClick() {
	}

	protected void TransitionMenuEnabled()
	{
		mapSelectRoot = GameObject.FindGameObjectWithTag("MapSelectRoot");
		if(mapSelectRoot)
		{
			Destroy(mapSelectRoot);
		}
		tGame.Instance.fLoadScene(mActID.fGetIdDescription() + "_" + mLevelID.fGetIdDescription());
	}
}
