/*
 * Shows and hides a list of flying machines, either all at once or one at a time with a fixed
 * delay, and spawns the "Prefabs/PowerUpSpawnFX" effect at each machine as it changes. Awake makes
 * every machine inactive. The reveal and hide sequences share mCurrentMachine and
 * mCurrentWaitTime, which Update advances and resets to zero when a sequence finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class tFlyingMachineGroup : MonoBehaviour
{
	public List<GameObject> mFlyingMachines;
	
	public float mNextMachineWaitTime = 0.075f;
	private float mCurrentWaitTime= 0.0f;
	
	private bool mSpawnMachines = false;
	private bool mHideMachines = false;
	private bool mMachinesSpawned = false;
	private int mCurrentMachine;
	
	public bool fGetMachinesSpawned()
	{ return mMachinesSpawned; }
	
	public void fRevealMachines(bool instantBuild)
	{
		// Set as soon as a reveal starts, even a staggered one still in progress. Nothing in this
		// class sets it back to false.
		mMachinesSpawned = true;
		
		if(instantBuild)
		{
			for(int i=0; i<mFlyingMachines.Count; i++)
			{
				mFlyingMachines[i].SetActive(true);
				Instantiate(Resources.Load("Prefabs/PowerUpSpawnFX"), mFlyingMachines[i].transform.position, Quaternion.identity );
			}
		}
		else
		{ mSpawnMachines = true; }
	}
	
	public void fHideMachines(bool instantHide)
	{
		if(instantHide == true)
		{
			// An instant hide also cancels a staggered reveal in progress by resetting its index
			// and timer.
			mCurrentMachine = 0;
			mSpawnMachines = false;
			mCurrentWaitTime = 0.0f;
			for(int i=0; i<mFlyingMachines.Count; i++)
			{
				mFlyingMachines[i].SetActive(false);
				Instantiate(Resources.Load("Prefabs/PowerUpSpawnFX"), mFlyingMachines[i].transform.position, Quaternion.identity );
			}
		}
		else
		{
			mHideMachines = true;
		}
	}

	// Use this for initialization
	protected void Awake ()
	{
		foreach(GameObject m in mFlyingMachines)
		{
			m.SetActive(false);
		}
	
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		if(mSpawnMachines == true)
		{
			if(mCurrentMachine < mFlyingMachines.Count)
			{
				// Time accumulates until it reaches the wait, then one machine changes and the
				// timer resets. At 60 frames per second with the default 0.075 s, that is one
				// machine every six frames.
				if(mCurrentWaitTime < mNextMachineWaitTime)
				{
					mCurrentWaitTime+= Time.deltaTime;
				}
				else
				{
					mFlyingMachines[mCurrentMachine].SetActive(true);
					Instantiate(Resources.Load("Prefabs/PowerUpSpawnFX"), mFlyingMachines[mCurrentMachine].transform.position, Quaternion.identity );
					mCurrentWaitTime = 0.0f;
					mCurrentMachine++;
				}
			}
			else
			{
				mCurrentMachine = 0;
				mSpawnMachines = false;
			}
		}
		
		// Runs after the reveal block in the same frame. If both flags are set, the two sequences
		// advance the same index and timer.
		if(mHideMachines == true)
		{
			if(mCurrentMachine < mFlyingMachines.Count)
			{
				if(mCurrentWaitTime < mNextMachineWaitTime)
				{
					mCurrentWaitTime+= Time.deltaTime;
				}
				else
				{
					mFlyingMachines[mCurrentMachine].SetActive(false);
					Instantiate(Resources.Load("Prefabs/PowerUpSpawnFX"), mFlyingMachines[mCurrentMachine].transform.position, Quaternion.identity );
					mCurrentWaitTime = 0.0f;
					mCurrentMachine++;
				}
			}
			else
			{
				mCurrentMachine = 0;
				mHideMachines = false;
			}
		}
	}
}
