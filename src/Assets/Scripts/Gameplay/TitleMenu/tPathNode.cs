/*
 * Shows one map path node as locked or unlocked by enabling one of two renderers, and carries the
 * optional gate act and group that tMapPath checks before unlocking it.
 */
using UnityEngine;

public class tPathNode : MonoBehaviour
{
  [SerializeField]
  private MeshRenderer mUnlockedNode;
  [SerializeField]
  private MeshRenderer mLockedNode;
  [SerializeField]
  private AudioClip mUnlockSound;
  [SerializeField]
  private tLevelStats.tActId mGateActId = tLevelStats.tActId.Count;
  [SerializeField]
  private tLevelStats.tGroupId mGateGroupId = tLevelStats.tGroupId.Count;
  public const string cPathNodeUnlocked = "pathNodeUnlocked";
  private const string cPathNodeUnlockEffectPath = "Prefabs/FX/NodeUnlockFlashSmall";

  public bool LinkedToGate
  {
    get
    {
      if (this.mGateActId != tLevelStats.tActId.Count)
        return this.mGateGroupId != tLevelStats.tGroupId.Count;
      return false;
    }
  }

  public tLevelStats.tActId GateActId
  {
    get
    {
      return this.mGateActId;
    }
  }

  public tLevelStats.tGroupId GateGroupId
  {
    get
    {
      return this.mGateGroupId;
    }
  }

  /// <summary>
  /// Besides swapping renderers, spawns the flash effect at the node and plays the unlock sound, so
  /// the GameObject needs an AudioSource.
  /// </summary>
  public void fUnlockNode(bool unlock)
  {
    this.mUnlockedNode.enabled = unlock;
    this.mLockedNode.enabled = !unlock;
    Object.Instantiate(Resources.Load("Prefabs/FX/NodeUnlockFlashSmall"), this.gameObject.transform.position, Quaternion.identity);
    this.gameObject.GetComponent<AudioSource>().PlayOneShot(this.mUnlockSound);
  }

  public void fUnlockNodeInstantly(bool unlock)
  {
    this.mUnlockedNode.enabled = unlock;
    this.mLockedNode.enabled = !unlock;
  }

  /// <summary>
  /// Every node starts locked until a path unlock reaches it.
  /// </summary>
  private void Awake()
  {
    this.mUnlockedNode.enabled = false;
    this.mLockedNode.enabled = true;
  }

  private void fOnUnlockLevelsEvent()
  {
    this.mUnlockedNode.enabled = true;
    this.mLockedNode.enabled = false;
  }
}
