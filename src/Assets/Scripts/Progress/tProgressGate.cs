/*
 * A map gate bound to one act and group pair that shows its state and reacts to clicks. On Start
 * it puts a UI prefab with a platinum medal callout under the gate, but only while the player has
 * not finished that group. A click goes through fTryToUnlock, which opens the under-construction,
 * locked, section or act gate menu and passes the gate definition to that menu's label. fUnlock
 * plays sounds and particle copies, then calls fUnlockImmediate, which sets the one-way mUnlocked
 * flag and plays the animation.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class tProgressGate : MonoBehaviour
{
	public tLevelStats.tActId ActId{get{return mActId;}}
	public tLevelStats.tGroupId GroupId{get{return mGroupId;}}
	/// <summary>
	/// Looked up on each read, so it returns null when the manager has no entry for this act and
	/// group.
	/// </summary>
	public tGateDef GateDef{get{return tGame.Instance.GateManager.fGateDefTryGet(mActId, mGroupId);}}
	
	[SerializeField] private tLevelStats.tActId mActId;
	[SerializeField] private tLevelStats.tGroupId mGroupId;
	[SerializeField] ParticleSystem mParticleSystem;
	[SerializeField] ParticleSystem mParticleSystem2;
	[SerializeField] Transform mParticleRoot;
	[SerializeField] AudioSource mUnlock1AudioSource;
	[SerializeField] AudioSource mUnlock2AudioSource;
	[SerializeField] GameObject mUiPrefab;
	[SerializeField] GameObject mCalloutPrefab;
	
	private bool mUnlocked;
	
	private void Start()
	{
		if (mUiPrefab != null)
		{
			// A finished group gets neither the UI nor the callout.
			if(tGame.Instance.Player.fHasFinishedGroup(mActId, mGroupId))
				return;
				
			GameObject go = Instantiate(mUiPrefab) as GameObject;
			if (go != null)
			{
				go.transform.parent = transform;
				// After parenting, the copy's world pose still equals the prefab's, so these lines
				// turn the prefab's world values into offsets from the gate.
				go.transform.localPosition = go.transform.position;
				go.transform.localRotation = go.transform.rotation;
				go.transform.localScale = go.transform.lossyScale;
				GameObject goC = Instantiate(mCalloutPrefab) as GameObject;
				NodeCallout callout = null;
				if (goC != null)
				{
					goC.transform.parent = go.transform;
					callout = goC.GetComponent<NodeCallout>();
					if(callout != null){
						// Same move for the callout, taken straight from the prefab's world
						// values.
						callout.transform.localPosition = mCalloutPrefab.transform.position;
						callout.transform.localRotation = mCalloutPrefab.transform.rotation;
						callout.transform.localScale = mCalloutPrefab.transform.lossyScale;
						callout.SetTexture(tGameData.Instance.LevelNodeData.PlatinumMedalTexture);
					}
				}
			}
		}
	}
	
	public void fUnlock()
	{
		if (mUnlocked == true)
			return;
		
		// Effects come before the shared guard in fUnlockImmediate, so this method's own check
		// keeps a second call from replaying them.
		fAudioClipPlay();
		fParticleSystemPlay(mParticleSystem);
		fParticleSystemPlay(mParticleSystem2);
		
		fUnlockImmediate();
	}
	
	public void fUnlockImmediate()
	{
		if (mUnlocked == true)
			return;
		
		mUnlocked = true;
		
		// This is the legacy animation component; fUnlockImmediate skips the sounds and particles.
		animation.Play();
	}

	private void fAudioClipPlay()
	{
		if (mUnlock1AudioSource != null)
			mUnlock1AudioSource.Play();
		
		if (mUnlock2AudioSource != null)
			mUnlock2AudioSource.Play();
	}
	
	private void fParticleSystemPlay(ParticleSystem prefab)
	{
		if (prefab == null)
			return;
		// Each call spawns a new copy at the particle root's pose and parents it to the gate, so
		// repeated unlock effects stack.
		ParticleSystem ps = Instantiate(prefab, mParticleRoot.position, mParticleRoot.rotation) as ParticleSystem;
		if (ps != null)
		{
			ps.transform.parent = transform;
			ps.Play(true);	
		}
	}
	
	private eMenuID fComputeGateMenuId()
	{
		tGateDef gateDef = tGame.Instance.GateManager.fGateDefTryGet(mActId, mGroupId);
		if(gateDef == null)
		{
			Debug.LogWarning(string.Format("gateDef not found for actId: {0}, gropuId: {1}", mActId, mGroupId));
			return eMenuID.None;
		}
		switch (gateDef.GateType)
		{
		case tGateTable.eGateType.Section: return eMenuID.SectionGate;
		case tGateTable.eGateType.Act: return eMenuID.ActGate;
		default: return eMenuID.None;
		}
	}

	private void OnClick()
	{
		fTryToUnlock();
	}
	
	public void fTryToUnlock()
	{
		if (mUnlocked == true)
			return;
		// A live tProgressGateLabel means a gate menu is already open, so further clicks are
		// ignored.
		bool active = GameObject.FindObjectOfType<tProgressGateLabel>();
		if(active){
			return;
		}
		
		tPlayer player = tGame.Instance.Player;
		
		// Checks run in order: under construction first, then an unfinished group, and only then
		// the gate menu.
		if (fIsUnderConstruction() == true)
		{
			fShowUnderConstructionMenu();
			return;
		}
		
		if (player.fHasFinishedGroup(mActId, mGroupId) == false)
		{
			tGame.Instance.MenuFramework.ChangeTo(eMenuID.GateLocked);
			return;
		}
		
		eMenuID menuId = fComputeGateMenuId();
		tGame.Instance.MenuFramework.ChangeTo(menuId);
		GameObject current = tGame.Instance.MenuFramework.fGetCurrentMenuObject();
		
		// Only the gate menus are expected to carry a label; without one, no definition is passed
		// on.
		tProgressGateLabel label = current.GetComponentInChildren<tProgressGateLabel>();
		if (label == null)
			return;
		
		tGateDef gateDef = tGame.Instance.GateManager.fGateDefTryGet(mActId, mGroupId);
		label.fSetGateDef(gateDef);
	}
	
	private bool fIsUnderConstruction()
	{
		// Relies on enum order: every act after Act3 counts as unbuilt.
		if (mActId > tLevelStats.tActId.Act3)
			return true;
		
		// Act3's Group_3 is the only group inside a built act that counts as unbuilt.
		if (mActId == tLevelStats.tActId.Act3 && mGroupId == tLevelStats.tGroupId.Group_3)
			return true;
		
		return false;
	}
	
	private void fShowUnderConstructionMenu()
	{
		tGateDef gateDef = tGame.Instance.GateManager.fGateDefTryGet(mActId, mGroupId);
		
		// Act gates get a titled under-construction menu, section gates a level one, and other
		// types no menu.
		if (gateDef.GateType == tGateTable.eGateType.Act)
		{
			tGame.Instance.MenuFramework.ChangeTo(eMenuID.UnderConstruction_Gate);
			UnderConstruction uc = tGame.Instance.MenuFramework.fGetCurrentMenuObject().GetComponentInChildren<UnderConstruction>();
			
			if (uc != null)
				uc.SetTitleLocalizationKey(tGame.Instance.GateManager.fGateDefTryGet(mActId, mGroupId).Title);
		}
		else if (gateDef.GateType == tGateTable.eGateType.Section)
			tGame.Instance.MenuFramework.ChangeTo(eMenuID.UnderConstruction_Level);
	}
}
