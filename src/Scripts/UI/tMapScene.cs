/*
 * Records the act and level picked on the map, and on Start switches the shared menu framework to
 * map mode (HUD, title and popup off, interface on, no menu) before telling the game that loading
 * has finished.
 */
using UnityEngine;



public class tMapScene : MonoBehaviour
{
	private tLevelStats.tActId		mSelectedActID;
	private tLevelStats.tLevelId	mSelectedLevelID;
	

	

	public tLevelStats.tActId
	fGetSelectedActID()
	{
		return mSelectedActID;
	}
	
	public tLevelStats.tLevelId
	fGetSelectedLevelID()
	{
		return mSelectedLevelID;
	}
	
	public int
	fGetSelectedLevelIndex()
	{
		// The selected act resolves the selected level to an index, so both fields should come
		// from the same fSetSelectedActLevel call.
		return mSelectedActID.fGetLevelIndex(mSelectedLevelID);
	}
	
	public void
	fSetSelectedActLevel(tLevelStats.tActId	mNewActID,
	                     tLevelStats.tLevelId mNewLevelID)
	{
		mSelectedActID = mNewActID;
		mSelectedLevelID = mNewLevelID;
	}
	
	
	// Use this for initialization
	virtual protected void
	Start()
	{
		tMenuFramework	lMenuInterface = tGame.Instance.MenuFramework;
		lMenuInterface.fSetHudEnabled(false);
		lMenuInterface.fSetInterfaceEnabled(true);
		lMenuInterface.PopupClose();
		lMenuInterface.fSetTitleEnabled(false);
		lMenuInterface.ChangeTo(eMenuID.None);
				
		// Called only after the menu state above is set.
		tGame.Instance.fSetLoadFinished();
	}
}
