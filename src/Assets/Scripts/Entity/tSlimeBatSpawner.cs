/*
 * Spawns slime bats at this transform on a timer and tracks the live ones in mBats. Update prunes
 * destroyed bats every frame before deciding whether to spawn, and the OnBatDead handler removes a
 * bat as soon as it reports its death. fDestroyBats asks every tracked bat to die, with or without
 * a crash.
 */
using UnityEngine;
using System.Collections.Generic;

// While enabled, spawns a slime bat prefab at this transform every mSpawnPeriod seconds, up to mAliveCapacity bats alive.
public class tSlimeBatSpawner : MonoBehaviour {

    [SerializeField] private GameObject mBatPrefab = null;
    [SerializeField] private tPath mPathToFollow = null;
    [SerializeField] private float mSpawnPeriod = 2.0f;
    [SerializeField] private int mAliveCapacity = 5;
    [SerializeField] private bool mEnabled = false;

    private List<tSlimeBatLogic> mBats = new List<tSlimeBatLogic>();
    private float mSpawnElapsed = 0.0f;

    public void fEnable(bool enable) {
        if(enable && !mEnabled) {
            // Switching on from off primes the timer, so the first bat appears on the next Update
            // instead of a full period later.
            mSpawnElapsed = mSpawnPeriod;
        }
        mEnabled = enable;
    }

    public bool fIsEnabled() {
        return mEnabled;
    }

    public void fDestroyBats(bool doCrash) {
        // The loop runs over a copy because fSetDeath may raise OnBatDead, which removes the bat
        // from mBats.
        foreach(tSlimeBatLogic bat in mBats.ToArray()) {
            if(bat != null) {
                bat.fSetDeath(doCrash);
            }
        }
    }

    void Update() {
        // Unity's == makes destroyed objects equal null; pruning them even while disabled frees
        // their slots.
        mBats.RemoveAll(bat => bat == null);

        if(!mEnabled) {
            return;
        }

        mSpawnElapsed += Time.deltaTime;
        // At capacity the timer keeps running, so a bat spawns on the first frame a slot frees up.
        if(mSpawnElapsed >= mSpawnPeriod && mBats.Count < mAliveCapacity) {
            mSpawnElapsed = 0.0f;
            fSpawn();
        }
    }

    private void fSpawn() {
        GameObject instance = Instantiate(mBatPrefab, transform.position, transform.rotation) as GameObject;
        tSlimeBatLogic bat = instance.GetComponent<tSlimeBatLogic>();

        if(mPathToFollow != null) {
            bat.mFollowPath = true;
            bat.mPathToFollow = mPathToFollow;
        }

        bat.OnBatDead += fOnBatDead;
        mBats.Add(bat);
    }

    private void fOnBatDead(object sender, System.EventArgs e) {
        mBats.Remove(sender as tSlimeBatLogic);
    }
}
