/*
 * Represents one level on the progression map, with its act, level and group, a lock state, and
 * the medal and status renderers it switches. Awake hides the active and unlocked indicators and
 * instantiates the profile UI as a child. That UI supplies the player and friends groups filled by
 * tLevelMapController. Start shows the player's medal and may add a callout for a platinum medal,
 * boost or power-up. Path calls forward to the optional tMapPath, and camera calls look up
 * tCameraControl each time.
 */
using UnityEngine;

public class tLevelNode : MonoBehaviour
{
	#region Components
	protected tLevelTable mLevelTable;
	protected tLevelStats mLevel;
	#endregion
	
	#region Members
	[SerializeField]protected tLevelStats.tActId mActId = tLevelStats.tActId.Act1;
	[SerializeField]protected tLevelStats.tLevelId mLevelId = tLevelStats.tLevelId.Level_1;
	[SerializeField]protected tLevelStats.tGroupId mGroupId = tLevelStats.tGroupId.Group_1;
	/// <summary>
	/// Starts locked; only fUnlockLevelNode clears it, and nothing here locks it again.
	/// </summary>
	protected bool mLevelLocked = true;
	
	[SerializeField]protected MeshRenderer mBronzeMedal;
	[SerializeField]protected MeshRenderer mSilverMedal;
	[SerializeField]protected MeshRenderer mGoldMedal;
	[SerializeField]protected MeshRenderer mPlatinumMedal;

	[SerializeField]private MeshRenderer mActiveNodeIndicator = null;
	[SerializeField]private MeshRenderer mUnlockedNodeIndicator = null;
	[SerializeField]private MeshRenderer mLockedNodeIndicator = null;

	[SerializeField]private tMapPath mNextLevelPath;

	[SerializeField]private GameObject mUnlockIndicator1;
	[SerializeField]private GameObject mUnlockIndicator2;
	[SerializeField]private GameObject mUnlockIndicator3;
	[SerializeField]private GameObject mUnlockIndicator4;
	
	[SerializeField]private AudioClip mUnlockSound;
	
	//Prefab for UI elements under each node.
	[SerializeField]private GameObject mUiPrefab;
	[SerializeField]private GameObject mCalloutPrefab;
	
	private tCameraControl mCameraControl;
	private tProfileGroupBehaviour mProfileGroupFriends;
	private tProfileGroupBehaviour mProfileGroupPlayer;
	
	//Gameobject containing all UI elements
	private GameObject mProfileUIObject = null;
	
	private int mCogsCollected;
	#endregion
	
	#region Properties
	public tProfileGroupBehaviour ProfileGroupFriends 
	{
		get
		{
			return mProfileGroupFriends;
		}
	}

	public tProfileGroupBehaviour ProfileGroupPlayer 
	{
		get
		{
			return mProfileGroupPlayer;
		}
	}
	#endregion
	
	#region Public Interface
	public tLevelStats.tActId fGetActId()
	{
		return mActId;
	}
	
	public tLevelStats.tLevelId fGetLevelId() 
	{
		return mLevelId;
	}
	
	public tLevelStats.tGroupId fGetGroupId()
	{
		return mGroupId;
	}
	
	/// <summary>
	/// Any act after Act3 reports locked even after fUnlockLevelNode.
	/// </summary>
	public bool fGetIsLocked()
	{
		if(mLevelLocked)
		{
			return true;
		}
		
		if(mActId > tLevelStats.tActId.Act3)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Looks the stats up again instead of reading mLevel cached in Start.
	/// </summary>
	public tLevelStats fGetLevelStats()
	{
		return mLevelTable.fGetLevelStats(mActId, mLevelId);
	}

	/// <summary>
	/// Playing the sound needs an AudioSource on this GameObject.
	/// </summary>
	public void fUnlockLevelNode(bool playSoundEffect)
	{
		mLevelLocked = false;
		mUnlockedNodeIndicator.enabled = true;
		mLockedNodeIndicator.enabled = false;
		if ( playSoundEffect )
			this.gameObject.GetComponent<AudioSource>().PlayOneShot( mUnlockSound );
	}

	/// <summary>
	/// The controller calls this after fUnlockLevelNode, because unlocking turns the unlocked
	/// indicator back on.
	/// </summary>
	public void fSetNodeAsActive()
	{
		mActiveNodeIndicator.enabled = true;
		mUnlockedNodeIndicator.enabled = false;
		mLockedNodeIndicator.enabled = false;
	}

	/// <summary>
	/// Unlocks the outgoing path at once; the animated form is fShowPath. Both do nothing without a
	/// path.
	/// </summary>
	public void fInstantlyShowPath()
	{
		Trace.tTrace.Log(Trace.eTrace.LevelMap, "fInstantlyShowPath: BEGIN");
		if (mNextLevelPath != null)
		{
			mNextLevelPath.fUnlockPathNow();
		}
	}

	public void fShowPath()
	{
		Trace.tTrace.Log(Trace.eTrace.LevelMap, "fShowPath: BEGIN");
		if (mNextLevelPath != null)
		{
			mNextLevelPath.fUnlockPath();
		}
	}
	
	/// <summary>
	/// Used by the unlock-all cheat to open the path regardless of gates.
	/// </summary>
	public void fShowPathIgnoreGates()
	{
		if (mNextLevelPath != null)
		{
			mNextLevelPath.fUnlockPathIgnoreGates();
		}
	}

	/// <summary>
	/// A tCameraControl must exist in the scene, or the call on the null result throws.
	/// </summary>
	public void fCameraFocusOnNode()
	{
		mCameraControl = FindObjectOfType(typeof(tCameraControl)) as tCameraControl;
		mCameraControl.fCameraFocusOnGameObject(base.gameObject);
	}

	public void fCameraInstantlyFocusOnNode()
	{
		mCameraControl = FindObjectOfType(typeof(tCameraControl)) as tCameraControl;
		mCameraControl.fCameraInstantlyFocusOnGameObject(base.gameObject);
	}
	#endregion
	
	#region Unity API
	protected void Awake()
	{
		mActiveNodeIndicator.enabled = false;
		mUnlockedNodeIndicator.enabled = false;
		
		if (mUiPrefab != null)
		{
			mProfileUIObject = Instantiate(mUiPrefab) as GameObject;
			
			if (mProfileUIObject != null)
			{
				mProfileUIObject.transform.parent = transform;
				// The freshly instantiated prefab keeps its authored world values, and copying
				// them into local space keeps that offset relative to this node.
				mProfileUIObject.transform.localPosition = mProfileUIObject.transform.position;
				mProfileUIObject.transform.localRotation = mProfileUIObject.transform.rotation;
				mProfileUIObject.transform.localScale = mProfileUIObject.transform.lossyScale;
				
				tProfileGroupUi profileUi = mProfileUIObject.GetComponent<tProfileGroupUi>();
				if (profileUi != null)
				{
					mProfileGroupPlayer = profileUi.GroupPlayer;
					mProfileGroupFriends = profileUi.GroupFriends;
				}
			}
		}
	}
	
	/// <summary>
	/// Medal display uses player progress from tGame, so it runs in Start rather than Awake.
	/// </summary>
	private void Start()
	{
		mLevelTable = tGame.Instance.LevelTable;
		mLevel = mLevelTable.fGetLevelStats(mActId, mLevelId);

		tLevelStats.tMedal medal = tGame.Instance.Player.PlayerState.LevelProgress.fLevelMedal(mActId, mLevelId);
		fLoadMedal(medal);
		fCreateCalloutPrefab();
	}
	
	/// <summary>
	/// Example: a completed level with gold, where the act's Level_15 also has a medal, gets a
	/// platinum callout, and other completed levels get none. An uncompleted level shows a boost
	/// texture if the misc table names one, else a power-up texture if an entry exists.
	/// </summary>
	private void fCreateCalloutPrefab()
	{
		if(mCalloutPrefab != null && mProfileUIObject != null)
		{
			bool visible	= false;
			bool platinum	= false;
			
			if (tGame.Instance.Player.fHasCompletedLevel(mActId, mLevelId))
			{
				if (tGame.Instance.Player.fHasMedalOnLevel(mActId, tLevelStats.tLevelId.Level_15) &&
					tGame.Instance.Player.fLevelMedal(mActId, mLevelId) == tLevelStats.tMedal.cGold)
				{
					visible		= true;
					platinum	= true;
				}
			}
			else
			{
				visible = true;
			}
		
			if (!visible)
			{
				return;
			}
			
			if (platinum)
			{
				NodeCallout callOut = fCreateCalloutObject();
				if (callOut != null)
				{
					callOut.SetTexture( tGameData.Instance.LevelNodeData.PlatinumMedalTexture );
				}
			}
			else
			{
				string boost = tGame.Instance.MiscTable.fGetBoostUnlockedAt(mActId, mLevelId);
				if (!string.IsNullOrEmpty(boost))
				{
					NodeCallout callOut = fCreateCalloutObject();
					if (callOut != null)
					{
						PlayerBoost playerBoost = tInventoryData.fGetPlayerBoost( boost );
						
						callOut.SetTexture( tGameData.Instance.LevelNodeData.GetBoostTexture (playerBoost));
					}
				}
				else
				{
					LevelNodeData.LevelEntry level = tGameData.Instance.LevelNodeData.GetPowerUpEntry( mActId, mLevelId );
					
					if (level != null)
					{
						NodeCallout callOut = fCreateCalloutObject();
						if (callOut != null)
						{
							tPowerUp.PowerUp? powerUp = tGameData.Instance.LevelNodeData.GetPowerUp( mActId, mLevelId );
							
							if (powerUp.HasValue)
							{
								callOut.SetTexture( tGameData.Instance.LevelNodeData.GetPowerUpTexture( powerUp.Value ) );
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Parents the callout under the profile UI and applies the prefab's transform values as local
	/// ones; returns null without a NodeCallout.
	/// </summary>
	private NodeCallout fCreateCalloutObject()
	{
		GameObject obj = Instantiate(mCalloutPrefab) as GameObject;
		NodeCallout nodeCallout = null;
		
		if (obj != null)
		{
			obj.transform.parent = mProfileUIObject.transform;
			nodeCallout = obj.GetComponent<NodeCallout>();

			if (nodeCallout != null)
			{
				nodeCallout.transform.localPosition = mCalloutPrefab.transform.position;
				nodeCallout.transform.localRotation = mCalloutPrefab.transform.rotation;
				nodeCallout.transform.localScale = mCalloutPrefab.transform.lossyScale;
			}
		}
		
		return nodeCallout;
	}
	#endregion
	
	#region Private Methods
	private void fCheckUnlockState()
	{
		fSetUnlockIndicator();
	}
	
	/// <summary>
	/// Each extra cog lights one more indicator. Example: 2 cogs light indicators 1 and 2, and 4 or
	/// more light all four and silently unlock the node.
	/// </summary>
	private void fSetUnlockIndicator()
	{
		if (mCogsCollected > 0)
		{
			mUnlockIndicator1.SetActive(true);
		}
		
		if (mCogsCollected > 1)
		{
			mUnlockIndicator2.SetActive(true);
		}
		
		if (mCogsCollected > 2)
		{
			mUnlockIndicator3.SetActive(true);
		}
		
		if (mCogsCollected > 3)
		{
			mUnlockIndicator4.SetActive(true);
			fUnlockLevelNode(false);
		}
	}
	
	/// <summary>
	/// All four are hidden first so at most one shows; any other medal value leaves none visible.
	/// </summary>
	private void fLoadMedal(tLevelStats.tMedal medal)
	{
		mBronzeMedal.enabled	= false;
		mSilverMedal.enabled	= false;
		mGoldMedal.enabled		= false;
		mPlatinumMedal.enabled	= false;
		
		if (medal == tLevelStats.tMedal.cBronze)
		{
			mBronzeMedal.enabled = true;
		}
		else if (medal == tLevelStats.tMedal.cSilver)
		{
			mSilverMedal.enabled = true;
		}
		else if (medal == tLevelStats.tMedal.cGold)
		{
			mGoldMedal.enabled = true;
		}
		else if (medal == tLevelStats.tMedal.cPlatinum)
		{
			mPlatinumMedal.enabled = true;
		}
	}
	#endregion
}
