/*
 * Drops the result of a reward roll at this object's position, at most once per object. fActivate
 * asks the game's reward table for a reward at mTablePath, leaving out disallowed boosts, then
 * looks up its inventory id in two inspector lists. Thrown items are spawned as physics objects
 * over several frames by the fThrow coroutine. Celebration items spawn a single award object and
 * are added to the player's inventory straight away. Pending reports whether throwing or its sound
 * is still under way.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class tLootDropper : MonoBehaviour {
	[Serializable]
	public class tThrownLoot {
		[SerializeField]
		private string mInventoryItemId;
		public string InventoryItemId { get { return mInventoryItemId; } }

		[SerializeField]
		private GameObject mPhysicsObjectPrefab;
		public GameObject PhysicsObjectPrefab { get { return mPhysicsObjectPrefab; } }

		[SerializeField]
		private AudioClip mThrowSound;
		public AudioClip ThrowSound { get { return mThrowSound; } }
	}

	[Serializable]
	public class tWorldCelebrationLoot {
		[SerializeField]
		private string mInventoryItemId;
		public string InventoryItemId { get { return mInventoryItemId; } }

		[SerializeField]
		private tWorldAward mWorldCelebrationPrefab;
		public tWorldAward WorldCelebrationPrefab { get { return mWorldCelebrationPrefab; } }

		[SerializeField]
		private AudioClip mAwardSound;
		public AudioClip AwardSound { get { return mAwardSound; } }
	}


	[SerializeField]
	private string mTablePath;

	[SerializeField]
	private List<tThrownLoot> mThrownItems = new List<tThrownLoot>();
	[SerializeField]
	private List<tWorldCelebrationLoot> mCelebrationItems = new List<tWorldCelebrationLoot>();

	[SerializeField]
	private AudioSource mAudioSource;

	private bool mCoroutinePending = false;

	/// <summary>
	/// True while the throw coroutine runs or the throw sound is still playing; mAudioSource is
	/// read here unconditionally, so it has to be assigned.
	/// </summary>
	public bool Pending { get { return mCoroutinePending || mAudioSource.isPlaying; } }
	public bool Triggered { get; private set; }

	public void fActivate() {
		if (Triggered) {
			// eh you can't loot twice.
			return;
		}
		Triggered = true;

		List<string> disallowed = tGame.Instance.MiscTable.fGetDisallowedBoosts();
		tReward chestReward = tGame.Instance.RewardTable.fGetReward(mTablePath, disallowed);

		// Thrown entries are checked first, so an id listed in both lists is thrown and never
		// celebrated.
		tThrownLoot item = fFindThrownItem(chestReward.InventoryItemId);
		if (item != null) {
			mCoroutinePending = true;
			// Items spawn slightly above the dropper; fThrow also flattens the origin to z = 0.
			Vector3 dropOrigin = (transform.position + (Vector3.up * 0.2f));
			StartCoroutine(fThrow((int)chestReward.Count, item.PhysicsObjectPrefab, item.ThrowSound, dropOrigin));
			return;
		}

		tWorldCelebrationLoot item2 = fFindCelebrationItem(chestReward.InventoryItemId);
		if (item2 != null) {
			Vector3 dropOrigin = transform.position;
			if (item2.AwardSound != null) {
				AudioSource.PlayClipAtPoint(item2.AwardSound, dropOrigin);
			}
			tWorldAward awarded = Instantiate(item2.WorldCelebrationPrefab, dropOrigin, Quaternion.identity) as tWorldAward;
			awarded.fSetReward(chestReward.InventoryItemId, (int)chestReward.Count);

			// Gems also raise the level's gem count, in addition to the inventory award below.
			if (chestReward.InventoryItemId == "gem") {
				tGame.Instance.Scene.LevelData.fAddToLevelGemCount((int)chestReward.Count);
			}
			tGame.Instance.Player.PlayerState.Inventory.fAwardItem(chestReward.InventoryItemId, chestReward.Count, "chest_reward", 0);

			// The as-cast serves as a type test, so analytics fire only for boost award prefabs.
			if (item2.WorldCelebrationPrefab as tBoostWorldAward != null) {
				tAnalytics.fFireEvent(tAnalytics.eEventType.BoostGained, new tAnalytics.tStep(chestReward.InventoryItemId), tAnalytics.fCreateTags("cost", 0, "source", "chest", "count", chestReward.Count));
			}
			return;
		}

		Debug.LogError("Item is neither thrown nor world celebration: [" + chestReward.InventoryItemId + "].");
	}

	public void fSetRewardTable(string path) {
		mTablePath = path;
	}

	private IEnumerator fThrow(int numItem, GameObject prefab, AudioClip soundClip, Vector3 dropOrigin) {
		// enforce z-axis rule
		dropOrigin.z = 0f;

		mAudioSource.clip = soundClip;

		int numThrown = 0;

		float throwTimeStart = Time.time;
		// numThrown is still 0 here, so this is 0.2 + 500 / 1.3 ≈ 384.8, which the cap brings down
		// to 2 seconds; a single item uses 0.1 seconds instead.
		float totalThrowTime = 0.2f + (500.0f - (float)numThrown) / 1.3f;
		totalThrowTime = Mathf.Min(totalThrowTime, 2.0f);

		if (numItem == 1) {
			totalThrowTime = 0.1f;
		}

		while (numThrown < numItem && Time.time < throwTimeStart + totalThrowTime) {
			// throwTimeStart is reset every frame, so the ratio compares the last frame's length
			// with the total time. Example: 100 items, 2 s total and a 1/60 s frame give 0.0083 ×
			// 100 ≈ 0.83, which is raised to 1, so one item is thrown per frame.
			float throwTimeRatio = (Time.time - throwTimeStart) / totalThrowTime;
			int numToThrow = Mathf.Min(numItem - numThrown, (int)Mathf.Max(1.0f, throwTimeRatio*numItem));

			if (numToThrow > 0) {
				// Restarting the clip makes every batch play the throw sound from its beginning.
				mAudioSource.Stop();
				mAudioSource.Play();
			}

			fThrowGems(numToThrow, prefab, dropOrigin);
			numThrown += numToThrow;

			throwTimeStart = Time.time;
			yield return null;
		}

		// throw any remaining gems
		if (numThrown < numItem) {
			fThrowGems(numItem - numThrown, prefab, dropOrigin);
		}

		mCoroutinePending = false;
	}

	private void fThrowGems(int numberToThrowRightNow, GameObject prefab, Vector3 dropOrigin) {
		for (int i = 0; i < numberToThrowRightNow; ++i) {
			// Each item gets a small random offset and an upward push with a random sideways x
			// force and no z force.
			Vector3 pos = dropOrigin + UnityEngine.Random.insideUnitSphere * 0.1f;
			GameObject newGem = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
			newGem.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-60.0f, 60.0f), UnityEngine.Random.Range(250.0f, 300.0f), 0.0f));
		}
	}



	/// <summary>
	/// Linear search that returns the first entry with a matching id, or null.
	/// </summary>
	private tThrownLoot fFindThrownItem(string invItemId) {
		foreach (tThrownLoot item in mThrownItems) {
			if (item.InventoryItemId == invItemId) {
				return item;
			}
		}
		return null;
	}

	private tWorldCelebrationLoot fFindCelebrationItem(string invItemId) {
		foreach (tWorldCelebrationLoot item in mCelebrationItems) {
			if (item.InventoryItemId == invItemId) {
				return item;
			}
		}
		return null;
	}
}
