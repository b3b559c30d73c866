/*
 * Drives the level progression map. Awake indexes every child tLevelNode by act, and Start snaps
 * the camera to the last active level. Start then launches a coroutine that, after a short delay,
 * restores visited paths, unlocks gates and subscribes to profile refreshes. Each frame, Update
 * watches the gate manager's pending gate operation. Once no menu, reward overlay, menu action or
 * path animation is in progress, it moves the player's picture to the next active node, grants the
 * gate reward and starts the path animation. fPathComplete and fPathStopped clear
 * mWaitForProgressNodes, and OnInitalized fires after both paths and gates are set up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class tLevelMapController : MonoBehaviour
{
	/// <summary>
	/// Delay in seconds before a level-to-level path starts, and the wait before paths and gates
	/// are first set up.
	/// </summary>
	public const float cProgressionDelay_Level = 0.1f;
	/// <summary>
	/// Delay in seconds when progression passes a gate; once Act 3 is complete fInitializePaths
	/// also uses it, tripling it to 3 seconds for the camera follow.
	/// </summary>
	public const float cProgressionDelay_Gate = 1.0f;

	private const string cProfilePicturePath = "Prefabs/ProgressionMap/pm_profilePicture";
	private const string cNodeUnlockEffectPath = "Prefabs/FX/NodeUnlockFlashLarge";
	
	#region member variables
	public static GameObject sSelectedNode = null;

	/// <summary>
	/// Nodes grouped by act, built in Awake from the child tLevelNodes; fGetLevelNode searches it.
	/// </summary>
	private Dictionary<tLevelStats.tActId, List<tLevelNode>> mLevels;
	private tProgressGate[] mProgressGates;
	private tLevelMap mLevelMap;
	
	/// <summary>
	/// Node holding the player's profile picture; fSetPlayerProgression and fCheckActiveNodeUnlock
	/// act on it without a null check.
	/// </summary>
	private tLevelNode mActiveNode;
	/// <summary>
	/// Node whose path animation waits until the rewards overlay closes; Update starts it and
	/// clears this field.
	/// </summary>
	private tLevelNode mOverlayWaitNode;
	
	/// <summary>
	/// True from when fStartProgressionAfterDelay begins until fPathComplete or fPathStopped; while
	/// set, Update leaves the pending gate alone.
	/// </summary>
	private bool mWaitForProgressNodes;
	
	[SerializeField]private GameObject mLevelReticle;
	/// <summary>
	/// Serialized list used by fInitializePaths and fUnlockAllLevels, kept apart from mLevels,
	/// which is built from children.
	/// </summary>
	[SerializeField]private List<tLevelNode> levelNodes = new List< tLevelNode >();
	[SerializeField]private GameObject mAct4PreviewContainer;
	[SerializeField]private float mAct4CameraPanIncreaseX = 1.0f;
	
	private GameObject mPlayerImageGameObject;
	
	/// <summary>
	/// Whether Act 3 Level 15 is completed, read once in Awake; it switches camera targets and
	/// delays.
	/// </summary>
	private bool mHasCompletedAct3;

	private tInterfaceMenu mInterfaceMenu;

	/// <summary>
	/// Bits recording which half of initialization has run; All means both.
	/// </summary>
	[Flags]
	private enum eInitializeFlag
	{
		Paths	= 1 << 0,
		Gates	= 1 << 1,
		All		= Gates | Paths,
	}
	
	private eInitializeFlag mInitializeFlags;
	
	/// <summary>
	/// True while a gate reward requested by Update is on screen; the reward callback clears it.
	/// </summary>
	private bool mRewardOverlayShowing;
	#endregion
	
	#region public interface
	/// <summary>
	/// The empty default handler lets the event be raised without a null check.
	/// </summary>
	public event Action<tLevelMapController> OnInitalized = (a) => {};

	private void Awake()
	{
		mHasCompletedAct3 = tGame.Instance.Player.fHasCompletedLevel(tLevelStats.tActId.Act3, tLevelStats.tLevelId.Level_15);
		tGame.Instance.LevelMapController = this;
		
		// Example: three Act1 nodes and one Act2 node give two keys, with lists of 3 and 1 in
		// GetComponentsInChildren order.
		mLevels = new Dictionary<tLevelStats.tActId, List<tLevelNode>>();
		tLevelNode[] nodes = GetComponentsInChildren<tLevelNode>();
		
		for (int i = 0; i < nodes.Length; ++i)
		{
			List<tLevelNode> levels;
			if (mLevels.TryGetValue(nodes[i].fGetActId(), out levels))
			{
				levels.Add(nodes[i]);
			}
			else
			{
				levels = new List<tLevelNode>();
				levels.Add(nodes[i]);
				mLevels.Add(nodes[i].fGetActId(), levels);
			}
		}
	}
	
	/// <summary>
	/// Paths are set up before gates; the profile subscription added here is removed in OnDestroy.
	/// </summary>
	private IEnumerator fCoroutineInitialize()
	{
		yield return new WaitForSeconds(cProgressionDelay_Level);
		fInitializePaths();
		fInitializeGates();
		tGame.Instance.ProfileManager.OnProfilesRefreshed += fOnProfilesRefreshed;
	}
	
	private void Start()
	{
		mLevelMap = tGame.Instance.LevelMap;
		mProgressGates = GetComponentsInChildren<tProgressGate>();

		// The camera jumps to the last active node before initialization runs; fGetLevelNode
		// returns null if no node matches.
		tLevelStats activeLevel = mLevelMap.fGetLastActiveLevel();
		tLevelNode node = fGetLevelNode(activeLevel.ActId, activeLevel.LevelId);
		node.fCameraInstantlyFocusOnNode();
		StartCoroutine(fCoroutineInitialize());
	}

	private void OnDestroy()
	{
		if(tGame.Instance != null)
		{
			tGame.Instance.LevelMapController = null;
			tGame.Instance.ProfileManager.OnProfilesRefreshed -= fOnProfilesRefreshed;
		
			tGame.Instance.RequestManager.fWallPostClearPending();
		}
	}
	
	private void Update()
	{
		// Deferred progression from fInitializePaths starts once the overlay is gone; returning
		// here leaves gate handling for a later frame.
		if (mOverlayWaitNode != null && !tRewardsOverlay.Exists)
		{
			StartCoroutine(fStartProgressionAfterDelay(cProgressionDelay_Level, mOverlayWaitNode));
			mOverlayWaitNode = null;
			return;
		}
		
		if (mActiveNode == null)
		{
			return;
		}
		
		tGateManager gateManager = tGame.Instance.GateManager;
		tGateOperation gateOp = gateManager.GateOperation;
		if (gateOp == null || gateOp.IsComplete)
		{
			// No unhandled gate so do nothing.
			return;
		}

		if(mWaitForProgressNodes)
		{
			// Wait for tween to finish notification
			return;
		}
		
		tMenuFramework framework = tGame.Instance.MenuFramework;
		if (framework.fGetCurrentMenu() != eMenuID.None)
		{
			// If a menu is up as well then wait until it's closed
			// otherwise the gate may be cleared without being visible
			// to the player.
			return;
		}
		
		if(mRewardOverlayShowing)
		{
			return;
		}

		if(fInterfaceMenu() != null && fInterfaceMenu().fHasPendingMenuActions())
		{
			// There are some menu actions that need to be processed.
			return;
		}
		
		// The picture is cleared from the old node before mActiveNode changes, then set on the new
		// one.
		fSetPlayerProgression(null);

		tLevelStats nextLevel = mLevelMap.fGetNextActiveLevel();
		tLevelNode newNode = fGetLevelNode(nextLevel.ActId, nextLevel.LevelId);
		
		tLevelNode prevNode = mActiveNode;
		mActiveNode = newNode;
		
		fSetPlayerProgression(tGame.Instance.ProfileManager.Player);
		
		// With no matching gate or no interface menu, no reward is requested, and the block below
		// starts progression at once.
		tProgressGate progressGate = fFindGate(gateOp.GateDef.ActId, gateOp.GateDef.GroupId);
		if(progressGate != null && fInterfaceMenu() != null)
		{
			// The callback unlocks the gate, starts the path and camera follow after the gate
			// delay, and lowers mRewardOverlayShowing.
			fInterfaceMenu().fGiveGateReward
			(
				gateOp.GateDef.ActId,
				gateOp.GateDef.GroupId,
				() =>
				{
					progressGate.fUnlock();

					StartCoroutine(fStartProgressionAfterDelay(cProgressionDelay_Gate, prevNode));
					StartCoroutine(fCameraFollowAfterDelay(cProgressionDelay_Gate));
					mRewardOverlayShowing = false;
				}
			);
			
			// Raised after the request so the block below is skipped; progression then waits for
			// the callback.
			mRewardOverlayShowing = true;
		}

		if(!mRewardOverlayShowing)
		{
			StartCoroutine(fStartProgressionAfterDelay(cProgressionDelay_Gate, prevNode));
			StartCoroutine(fCameraFollowAfterDelay(cProgressionDelay_Gate));
		}
		
		// The handled gate should now be cleared so that we can detect another one.
		gateOp.fComplete();
	}

	/// <summary>
	/// Linear search returning the first gate with matching act and group, or null.
	/// </summary>
	private tProgressGate fFindGate(tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
	{
		foreach(tProgressGate gate in mProgressGates)
		{
			if(gate.ActId == actId && gate.GroupId == groupId)
			{
				return gate;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Uses the pending gate operation if it is incomplete, otherwise the player's current act and
	/// group.
	/// </summary>
	private void fGateActAndGroupId(out tLevelStats.tActId actId, out tLevelStats.tGroupId groupId)
	{
		tGateManager gateManager = tGame.Instance.GateManager;
		tGateOperation gateOp = gateManager.GateOperation;
		tPlayer player = tGame.Instance.Player;
		
		// It's possible there are no gates to open but the person doesn't realize this so the game should
		// pick the gate the player meets the requirements for.
		if (!gateOp.IsComplete)
		{
			actId	= gateOp.GateDef.ActId;
			groupId	= gateOp.GateDef.GroupId;
		}
		else
		{
			actId	= player.ActId;
			groupId	= player.GroupId;
		}
	}

	public tLevelNode fGetActiveNode()
	{
		return mActiveNode;
	}
	
	/// <summary>
	/// Example: a player in Act2 Group_2 gets every Act1 gate and the Act2 Group_1 gate unlocked at
	/// once. Act2 Group_2 is not below the player, and Act3 gates are skipped. The gate of a
	/// pending operation stays locked so Update can unlock it visibly.
	/// </summary>
	private void fInitializeGates()
	{
		tGateManager gateManager = tGame.Instance.GateManager;
		tGateDef currGateDef = null;
		tGateOperation gateOp = gateManager.GateOperation;
		if (gateOp != null && !gateOp.IsComplete)
		{
			currGateDef = gateOp.GateDef;
		}
		
		tPlayer player = tGame.Instance.Player;
		foreach (tProgressGate gate in mProgressGates)
		{
			// Don't attempt to unlock gates that are still locked.
			if(gate.ActId > player.ActId)
			{
				continue;
			}

			// Only unlock the gate if it is not the active gate.
			bool unlockGate	= (
					(currGateDef != gate.GateDef) &&
					(gate.ActId < player.ActId || gate.GroupId < player.GroupId)
				);
			
			if (unlockGate)
			{
				gate.fUnlockImmediate();
			}
		}
		
		fFireInitalizedEvent(eInitializeFlag.Gates);
	}

	private void fInitializePaths()
	{
		tLevelStats prevLevel = mLevelMap.fGetLastActiveLevel();
		tLevelNode prevNode = fGetLevelNode(prevLevel.ActId, prevLevel.LevelId);
		tLevelStats nextLevel = mLevelMap.fGetNextActiveLevel();
		tLevelNode nextNode = fGetLevelNode(nextLevel.ActId, nextLevel.LevelId);
		
		// Flat level index of the last active level, compared against each node's own index below.
		int lastActiveLevel = prevLevel.ActId.fGetLevelIndex(prevLevel.LevelId);
		
		// Show All visited nodes.
		foreach (tLevelNode levelNode in levelNodes)
		{
			int nodeIndex = levelNode.fGetActId().fGetLevelIndex(levelNode.fGetLevelId());
			// Strictly less, so the last active node's own path is decided by the medal logic
			// further down.
			if (nodeIndex < lastActiveLevel)
			{
				levelNode.fInstantlyShowPath();
				levelNode.fUnlockLevelNode(false);
			}
		}
		
		tPlayer player = tGame.Instance.Player;
		tGateManager gateMgr = tGame.Instance.GateManager;
		
		prevNode.fUnlockLevelNode(false);
		
		// With no pending gate the player belongs on the next node; otherwise the player stays on
		// the previous one until Update handles the gate.
		if (tGame.Instance.GateManager.GateOperation.IsComplete)
		{
			mActiveNode = nextNode;
		}
		else
		{
			mActiveNode = prevNode;
		}

		// The camera pans to the active node unless Act 3 is complete and a path is still to run.
		if(!mHasCompletedAct3 || prevNode == nextNode)
		{
			mActiveNode.fCameraFocusOnNode();
		}
		
		// Progression from the previous node only starts once that level has a medal.
		if (player.fHasMedalOnLevel(prevNode.fGetActId(), prevNode.fGetLevelId()))
		{
			if (gateMgr.fGateLocked() || !gateMgr.GateOperation.IsComplete)
			{
				tLevelStats.tActId actId;
				tLevelStats.tGroupId groupId;
				
				fGateActAndGroupId(out actId, out groupId);
				
				bool gateOpen = false;
				string progressGateFmt = tPlayerFlags.fProgressGateFormat(actId, groupId);
				// This flag is set by fPathStopped when a gate popup was queued. Unset, the path
				// animates; set, it is shown instantly.
				bool gateWasOpened = player.fGetFlag(progressGateFmt);

				if (!gateWasOpened)
				{
					gateOpen = true;
				}
				
				if (gateOpen)
				{
					// A reward overlay already showing defers the animation to Update through
					// mOverlayWaitNode.
					if(mRewardOverlayShowing)
					{
						mOverlayWaitNode = prevNode;
					}
					else
					{
						// Example: with Act 3 complete the delay is 1.0s and the camera follows
						// after 3.0s; otherwise it is 0.1s with no camera follow.
						float delay = (mHasCompletedAct3) ? cProgressionDelay_Gate : cProgressionDelay_Level;
						StartCoroutine(fStartProgressionAfterDelay(delay, prevNode));
					
						if(mHasCompletedAct3)
						{
							StartCoroutine(fCameraFollowAfterDelay(delay * 3.0f));
						}
					}
				}
				else
				{
					prevNode.fInstantlyShowPath();

					if(mHasCompletedAct3)
					{
						tLevelNode act3Node = fGetLevelNode(tLevelStats.tActId.Act3, tLevelStats.tLevelId.Level_15);
					    act3Node.fCameraInstantlyFocusOnNode();
					}
				}
			}
			else
			{
				// A newly changed medal means a rewards overlay is expected, so the path waits for
				// Update to see it close.
				if (fAboutToShowReward(prevNode))
				{
					mOverlayWaitNode = prevNode;
				}
				else
				{
					StartCoroutine(fStartProgressionAfterDelay(cProgressionDelay_Level, prevNode));
				}
			}
		}

		// Same node means nothing to animate, so the node is marked active and the reticle placed
		// now; otherwise fPathComplete does it.
		if (prevNode == nextNode)
		{
			mActiveNode.fSetNodeAsActive();
			mLevelReticle.transform.position = mActiveNode.transform.position;
		}
		
		if (tGame.Instance.LevelMap.fGetCheatUnlockAllLevels())
		{
			fUnlockAllLevels();
		}

		fFireInitalizedEvent(eInitializeFlag.Paths);
	}
	
	/// <summary>
	/// True when the stored medal for the node's level index differs from the previous one.
	/// </summary>
	private bool fAboutToShowReward(tLevelNode node)
	{
		tLevelProgressData progressData = tGame.Instance.Player.fGetLevelProgressData();
		int index = node.fGetActId().fGetLevelIndex(node.fGetLevelId());
		tLevelStats.tMedal prevMedal = progressData.fPrevLevelMedal(index);
		tLevelStats.tMedal lastMedal = progressData.fLevelMedal(index);
	
		if (lastMedal != prevMedal)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Either half may finish first; the event fires on the call that completes All.
	/// </summary>
	private void fFireInitalizedEvent(eInitializeFlag flag)
	{
		mInitializeFlags |= flag;
		
		if (mInitializeFlags == eInitializeFlag.All)
		{
			OnInitalized(this);
		}
	}
	
	/// <summary>
	/// Returns null when the act has no list or no node in it has that level id.
	/// </summary>
	public tLevelNode fGetLevelNode(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
	{
		List<tLevelNode> levels;
		
		if (mLevels.TryGetValue(actId, out levels))
		{
			tLevelNode levelNode = levels.Find(x => x.fGetLevelId() == levelId);
			return levelNode;
		}
		
		return null;
	}

	#endregion
	
	#region event handlers
	
	/// <summary>
	/// The loops walk every act and level enum value below Count; absent nodes are skipped inside
	/// fSetUserProfilesProgression.
	/// </summary>
	private void fOnProfilesRefreshed()
	{
		fSetPlayerProgression(tGame.Instance.ProfileManager.Player);

		for (tLevelStats.tActId actId = tLevelStats.tActId.Act1; actId < tLevelStats.tActId.Count; ++actId)
		{
			for (tLevelStats.tLevelId levelId = tLevelStats.tLevelId.Level_1; levelId < tLevelStats.tLevelId.Count; ++levelId)
			{
				fSetUserProfilesProgression(fGetLevelNode(actId, levelId), tGame.Instance.ProfileManager.fFriendsProgression(actId, levelId));
			}
		}
	}
	
	private void fSetUserProfilesProgression(tLevelNode levelNode, IEnumerable<tProfile> friends)
	{
		if (levelNode == null)
		{
			return;	
		}		
		
		if(levelNode.ProfileGroupFriends == null)
		{
			return;
		}

		levelNode.ProfileGroupFriends.SetProfiles(friends);
	}
	
	/// <summary>
	/// Update calls this with null on the old node before assigning the player to the new one.
	/// </summary>
	private void fSetPlayerProgression(tProfile profile)
	{
		mActiveNode.ProfileGroupPlayer.SetProfile(profile);
	}
	
	/// <summary>
	/// The stored last active level only moves forward. Example: last Act1 Level_15 and node Act2
	/// Level_1 updates it, while node Act1 Level_3 against last Act1 Level_5 leaves it unchanged.
	/// </summary>
	private void fCheckActiveNodeUnlock()
	{
		mActiveNode.fUnlockLevelNode(true);
		mActiveNode.fSetNodeAsActive();
		mLevelReticle.transform.position = mActiveNode.transform.position;
		
		// Spawns the unlock flash prefab loaded from Resources at the node.
		Instantiate(Resources.Load(cNodeUnlockEffectPath), mActiveNode.transform.position, Quaternion.identity);
		
		if(mActiveNode.fGetActId() > tGame.Instance.LevelMap.fGetLastActiveLevel().ActId)
		{
			tGame.Instance.LevelMap.fTrySetLastActiveLevel(mActiveNode.fGetLevelStats());
		}
		else if(mActiveNode.fGetActId() == tGame.Instance.LevelMap.fGetLastActiveLevel().ActId &&
			mActiveNode.fGetLevelId() > tGame.Instance.LevelMap.fGetLastActiveLevel().LevelId)
		{
			tGame.Instance.LevelMap.fTrySetLastActiveLevel(mActiveNode.fGetLevelStats());
		}
	}
	#endregion

	#region coroutines
	
	/// <summary>
	/// The wait flag is raised before the delay, so Update ignores gates during both the delay and
	/// the animation.
	/// </summary>
	private IEnumerator fStartProgressionAfterDelay(float delay, tLevelNode prevNode)
	{
		mWaitForProgressNodes = true;
		
		yield return new WaitForSeconds(delay);
		
		prevNode.fShowPath();
	}
	
	/// <summary>
	/// Targets the next active node, or the Act 3 Level 15 node once Act 3 is complete.
	/// </summary>
	private IEnumerator fCameraFollowAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if(!mHasCompletedAct3)
		{
			tLevelStats nextLevel = mLevelMap.fGetNextActiveLevel();
			tLevelNode newNode = fGetLevelNode(nextLevel.ActId, nextLevel.LevelId);
		    newNode.fCameraFocusOnNode();
		}
		else
		{
			tLevelNode act3Node = fGetLevelNode(tLevelStats.tActId.Act3, tLevelStats.tLevelId.Level_15);
		    act3Node.fCameraFocusOnNode();
		}
	}
	
	/// <summary>
	/// The node is unlocked before the wait flag drops, so Update sees the new active node first.
	/// </summary>
	public void fPathComplete()
	{
		fCheckActiveNodeUnlock();
		mWaitForProgressNodes = false;
	}
	
	/// <summary>
	/// Chooses which gate's popup to queue, using the same gate choice as fInitializePaths.
	/// </summary>
	public void fPathStopped()
	{
		tGateManager gateManager = tGame.Instance.GateManager;
		tGateOperation gateOp = gateManager.GateOperation;
		tPlayer player = tGame.Instance.Player;
		
		tLevelStats.tActId actId;
		tLevelStats.tGroupId groupId;
		
		fGateActAndGroupId(out actId, out groupId);
		
		tProgressGate gate = fFindGate(actId, groupId);
		
		if (gate == null)
		{
			// An open gate list was being required which was default
			// populated. So that lists work even if the gate list isn't
			// present
			mWaitForProgressNodes = false;
			return;
		}
		
		// The logic here is really tricky and could fail if
		// something changes.
		// What needs to happen is for the gate to pop up when
		// the player is on a new act / group.
		// However, their needs to be sensitivity to what happens
		// first: popping up gate or unlocking medals!!
		// So, if the player has unlocked the medal first then
		// the gate popup doesn't occur.

		string progressGateFmt = tPlayerFlags.fProgressGateFormat(actId, groupId);
		// The flag is set even without an interface menu, so this gate's popup is not requested
		// again through the flag check alone.
		if (!player.fGetFlag(progressGateFmt) || !gateOp.IsComplete || tGame.Instance.GateManager.fGateCanMedalUnlock())
		{
			if(fInterfaceMenu() != null)
			{
				fInterfaceMenu().fQueueShowProgressGate(gate);
			}
			player.fSetFlag(progressGateFmt, true);
		}

		mWaitForProgressNodes = false;

		fTryShowZCoinDescription(actId);
	}

	/// <summary>
	/// Only Acts 1 to 3 map to an end cutscene. Example: Act2 checks "Act2EndCutScene", then the
	/// tutorial flag "TutorialZCoinDescription_Act2EndCutScene".
	/// </summary>
	private void fTryShowZCoinDescription(tLevelStats.tActId actId)
	{
		string cutscene = string.Empty;
		switch(actId)
		{
		    case tLevelStats.tActId.Act1:
			    cutscene = "Act1EndCutScene";
				break;
			case tLevelStats.tActId.Act2:
			    cutscene = "Act2EndCutScene";
				break;
			case tLevelStats.tActId.Act3:
			    cutscene = "Act3EndCutScene";
				break;
		}
		
		if(string.IsNullOrEmpty(cutscene) || !tGame.Instance.Player.fGetFlag(cutscene))
		{
			return;
		}
		
		string ZCoinDescriptionTutFlag = string.Format("TutorialZCoinDescription_{0}", cutscene);
		
		if(tGame.Instance.Player.fGetFlag(ZCoinDescriptionTutFlag))
		{
			return;
		}
		
		if(fInterfaceMenu() != null)
		{
			fInterfaceMenu().fQueueShowZCoinDescription(actId);
			// The flag is saved only when a menu was found, so the description can be queued on a
			// later attempt.
			tGame.Instance.Player.fSetFlag(ZCoinDescriptionTutFlag, true);
			tGame.Instance.Player.fSave(true);
		}
	}

	/// <summary>
	/// The scene is searched again on every call until a tInterfaceMenu exists, then the result is
	/// cached.
	/// </summary>
	private tInterfaceMenu fInterfaceMenu()
	{
		if(mInterfaceMenu == null)
		{
			mInterfaceMenu = FindObjectOfType( typeof( tInterfaceMenu ) ) as tInterfaceMenu;
		}
		
		return mInterfaceMenu;
	}
	
	/// <summary>
	/// Silently unlocks every serialized node and shows paths past gates; the stored cheat flag
	/// makes fInitializePaths repeat this.
	/// </summary>
	public void fUnlockAllLevels()
	{
		foreach(tLevelNode node in levelNodes)
		{
			node.fUnlockLevelNode(false);
			node.fShowPathIgnoreGates();
		}
		
		tGame.Instance.LevelMap.fSetCheatUnlockAllLevels(true);
	}
	
	#endregion
}
