/*
 * Reveals the nodes of a level-map path in list order and halts at the first node whose gate is
 * the player's current act and group, or the target of an unfinished gate operation.
 * mCurrentNodeIndex is kept between calls, so a later call resumes at the node that stopped it.
 * fUnlockPath animates the nodes one interval apart through a coroutine, fUnlockPathNow does the
 * same checks instantly, and fUnlockPathIgnoreGates unlocks every remaining node. Reaching the end
 * unlocks the structures, while a stop reports fPathStopped to the tLevelMapController.
 */
using System.Collections;
using System.Collections.Generic;
using Trace;
using UnityEngine;

public class tMapPath : MonoBehaviour
{
  [SerializeField]
  private List<tStructureLoader> mStructuresToLoad;
  [SerializeField]
  private List<tTimedShaderOpacityFade> mCloudsToFade;
  private int mCurrentNodeIndex;
  private tLevelMapController mLevelMapController;
  [SerializeField]
  private List<tPathNode> mPathNodes = new List<tPathNode>();
  /// <summary>
  /// Seconds waited before each node check, and once more after the loop.
  /// </summary>
  private float mNodeUnlockRate = 0.35f;

  public void fUnlockPath()
  {
    tTrace.Log(eTrace.LevelMap, "fUnlockPath: BEGIN");
    base.StartCoroutine(this.fShowPathProgressionRoutine());
  }

  public void fUnlockPathNow()
  {
    this.fFadeClouds();
    bool flag = true;
    while (this.mCurrentNodeIndex < this.mPathNodes.Count)
    {
      tPathNode mPathNode = this.mPathNodes[this.mCurrentNodeIndex];
      if (!((Object) mPathNode == (Object) null))
      {
        // The index stays on the gate node, so that node is checked again on the next call.
        if (this.fStopPath(mPathNode))
        {
          flag = false;
          break;
        }
        mPathNode.fUnlockNodeInstantly(true);
      }
      // Null entries in the list are skipped but still advance the index.
      ++this.mCurrentNodeIndex;
    }
    // Unlike the coroutine, the instant path reports no fPathComplete when it finishes.
    if (!flag)
      this.fLevelMapController().fPathStopped();
    else
      this.fLoadStructures(true);
  }

  public void fUnlockPathIgnoreGates()
  {
    this.fFadeClouds();
    while (this.mCurrentNodeIndex < this.mPathNodes.Count)
    {
      tPathNode mPathNode = this.mPathNodes[this.mCurrentNodeIndex];
      if (!((Object) mPathNode == (Object) null))
        mPathNode.fUnlockNodeInstantly(true);
      ++this.mCurrentNodeIndex;
    }
    this.fLoadStructures(true);
  }

  private void fOnUnlockLevelsEvent()
  {
    this.fUnlockPathNow();
  }

  private void fLoadStructures(bool SnapUnlockAnim)
  {
    foreach (tStructureLoader mStructuresTo in this.mStructuresToLoad)
      mStructuresTo.fUnlockStructure(SnapUnlockAnim);
  }

  private void fFadeClouds()
  {
    using (List<tTimedShaderOpacityFade>.Enumerator enumerator = this.mCloudsToFade.GetEnumerator())
    {
      while (enumerator.MoveNext())
        enumerator.Current.fBeginFading(true);
    }
  }

  private bool fStopPath(tPathNode pathNode)
  {
    if ((Object) pathNode == (Object) null || !pathNode.LinkedToGate)
      return false;
    tPlayer player = tGame.Instance.Player;
    tGateOperation gateOperation = tGame.Instance.GateManager.GateOperation;
    // Example: a node gated on Act2, Group_2 stops the path while the player is at Act2, Group_2,
    // or while an incomplete gate operation targets that act and group.
    return pathNode.GateActId == player.ActId && pathNode.GateGroupId == player.GroupId || !gateOperation.IsComplete && pathNode.GateActId == gateOperation.GateDef.ActId && pathNode.GateGroupId == gateOperation.GateDef.GroupId;
  }

  private tLevelMapController fLevelMapController()
  {
    // The controller is found by a scene search and cached; the search repeats only while the
    // cache is null.
    if ((Object) this.mLevelMapController == (Object) null)
      this.mLevelMapController = Object.FindObjectOfType(typeof (tLevelMapController)) as tLevelMapController;
    return this.mLevelMapController;
  }

  private IEnumerator fShowPathProgressionRoutine()
  {
    tTrace.Log(eTrace.LevelMap, "fShowPathProgressionRoutine: BEGIN");
    this.fFadeClouds();
    bool pathComplete = true;
    while (this.mCurrentNodeIndex < this.mPathNodes.Count)
    {
      tTrace.Log(eTrace.LevelMap, "fShowPathProgressionRoutine: Checking path node: " + (object) this.mCurrentNodeIndex);
      // Because the wait comes before the lookup, even null entries cost one interval.
      yield return new WaitForSeconds(this.mNodeUnlockRate);
      tPathNode pathNode = this.mPathNodes[this.mCurrentNodeIndex];
      if ((Object) pathNode != (Object) null)
      {
        if (this.fStopPath(pathNode))
        {
          pathComplete = false;
          break;
        }
        tTrace.Log(eTrace.LevelMap, "fShowPathProgressionRoutine: Unlocking path node: " + (object) this.mCurrentNodeIndex);
        pathNode.fUnlockNode(true);
        ++this.mCurrentNodeIndex;
      }
      else
        ++this.mCurrentNodeIndex;
    }
    yield return new WaitForSeconds(this.mNodeUnlockRate);
    if (pathComplete)
    {
      // false lets the structures play their unlock animation instead of snapping.
      this.fLoadStructures(false);
      this.fLevelMapController().fPathComplete();
    }
    else
      this.fLevelMapController().fPathStopped();
  }
}
