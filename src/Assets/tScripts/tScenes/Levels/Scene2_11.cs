/*
 * Runs a level that opens with a short cinematic in which the prince is carried along a path, then
 * handles bat spawners, fail triggers, the exit and a gate lever. Start subscribes the handlers,
 * hides LockedExit and enters cinematic mode. fStartRoutine adds the intro camera shot and starts
 * two coroutines that share mPrinceFollowPath: fPathPrinceRoutine moves pathPrinceFollower through
 * the path nodes, and fPrinceFollowPathRoutine copies its position onto the player, both on fixed
 * update steps. When the path ends the flag is cleared and the player is released.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 2/tScene2_11")]
public class tScene2_11 : tSceneScript
{
	public	tLevelTrigger				triggerStart;
	public	tLevelTrigger				triggerQueen;
	public	tLevelTrigger				triggerQueenExit;
	public	tLevelTrigger				triggerBatsA;
	public	tLevelTrigger				triggerBatsB;
	public	tLevelTrigger				triggerBatsC;

	public	tSlimeBatSpawner			spawnerBatsA;
	public	tSlimeBatSpawner			spawnerBatsB;
	public	tSlimeBatSpawner			spawnerBatsC;

	public AudioSource						MusicPrinceChallenge;
	
	public	tLevelTrigger				triggerIntro;
	public	tCameraShot					IntroShot;
	public	tPath						pathPrince;
	public	GameObject					pathPrinceFollower;
	
	public	tGate						gate1;
	
	public	tLeverController				leverGate1;

	public	AudioSource					musicPrinceExploration;
	public	AudioSource					musicStingerPuzzle;
	public	GameObject					LockedExit;
	public	Texture2D					headQueen;
	
	public	tLevelTrigger				triggerFail01;
	public	tLevelTrigger				triggerFail02;
	public	tLevelTrigger				triggerFail03;

	/// <summary>
	/// Makes the gate lever one-shot.
	/// </summary>
	private	bool						mLeverGate1Pulled = false;
	
	/// <summary>
	/// Shared by the two path coroutines and cleared at the end of fPathPrinceRoutine.
	/// </summary>
	private	bool						mPrinceFollowPath = true;
	
	//=========================================================================================
	protected override void Start()
	{
		base.Start();
	//-------------------------------------------------------
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerIntro.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		
		triggerQueen.OnTriggerEntered += fOnTriggerEntered;
		triggerQueenExit.OnTriggerEntered += fOnTriggerEntered;
		
		triggerBatsA.OnTriggerEntered += fOnTriggerEntered;
		triggerBatsB.OnTriggerEntered += fOnTriggerEntered;
		triggerBatsC.OnTriggerEntered += fOnTriggerEntered;
	//-------------------------------------------------------
		leverGate1.OnLeverPull += fOnLeverPulled;
	
		triggerFail01.OnTriggerEntered += fOnTriggerEntered;
		triggerFail02.OnTriggerEntered += fOnTriggerEntered;
		triggerFail03.OnTriggerEntered += fOnTriggerEntered;
		
		// Stays hidden until the gate lever is pulled, when fLeverGate1Pulled activates it.
		LockedExit.SetActive(false);
		
		
		StartCoroutine(fStartRoutine());
		// fTriggerIntro turns cinematic mode off 3 seconds after the intro trigger is entered.
		fSetCinematicModeEnabled(true);
		
	}
	
	private IEnumerator fStartRoutine()
	{
		yield return new WaitForSeconds(0.05f);
		
		// The intro shot stays for 3 seconds while the prince is carried along the path.
		tGame.Instance.CameraLogic.fAddShot(IntroShot,true);
		StartCoroutine(fPrinceFollowPathRoutine());	
		// Move Prince Along Path while pre-seting him
		StartCoroutine(fPathPrinceRoutine());
		
		yield return new WaitForSeconds(3);
		tGame.Instance.CameraLogic.fRemoveShot(IntroShot);
	
	}	
	
	
	private	void fOnTriggerEntered(object sender,System.EventArgs e)
	{		
		tLevelTrigger vLevelTrigger = sender as tLevelTrigger;
		// This check stands apart from the else-if chain below, but each branch compares the
		// sender with a different field.
		if(vLevelTrigger == triggerIntro)
		{
			StartCoroutine(fTriggerIntro());
		}
		if(vLevelTrigger == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if(vLevelTrigger == triggerQueen)
		{
			StartCoroutine(fTriggerQueen());
		}
		else if(vLevelTrigger == triggerQueenExit)
		{
			StartCoroutine(fTriggerQueenExit());
		}
		else if(vLevelTrigger == triggerExit)
		{
			StartCoroutine(fTriggerExit());
		}
		else if(vLevelTrigger == triggerBatsA)
		{
			fTriggerBatsA();
		}
		else if(vLevelTrigger == triggerBatsB)
		{
			fTriggerBatsB();
		}
		else if(vLevelTrigger == triggerBatsC)
		{
			fTriggerBatsC();
		}
		else if(vLevelTrigger == triggerFail01
			|| vLevelTrigger == triggerFail02
			|| vLevelTrigger == triggerFail03)
		{
			StartCoroutine(fTriggerFail());
		}
	}
	
	private	void fOnLeverPulled(object sender,System.EventArgs e)
	{
		tLeverController vLeverController = sender as tLeverController;
		
		if(vLeverController == leverGate1 && !mLeverGate1Pulled)
		{
			mLeverGate1Pulled = true;			
			StartCoroutine(fLeverGate1Pulled());
		}
		
		
	
	}	
	
	private	IEnumerator fPrinceFollowPathRoutine()
	{
		while(mPrinceFollowPath)
		{
		mPlayerController.gameObject.transform.position = pathPrinceFollower.transform.position;
			
				// Waiting for fixed update keeps this copy in step with fPathPrinceRoutine, which
				// also moves on fixed steps.
				yield return new WaitForFixedUpdate();
		}
		
	}
	
	/// <summary>
	/// Each node segment gets time in proportion to its share of the path's total length, times
	/// mPathTime. Example: a total of 20 units and a 5 unit segment give 5/20*2 = 0.5 seconds; with
	/// fixedDeltaTime 0.02, lerp grows by 0.04 per step, about 25 steps. Over all segments the trip
	/// takes about 2 seconds.
	/// </summary>
	private IEnumerator fPathPrinceRoutine()
	{
		
		float lerp = 0;
		float mPathTime = 2;		
		
		Transform[] pathTransforms = pathPrince.pNodeList;
		float pathTotalDistance = pathPrince.pTotalLength;
	
	
		float normalizedDistance = 1;
   
		foreach(Transform t in pathTransforms)
		{
		
			normalizedDistance = ( t.position - (pathPrinceFollower.transform.position) ).magnitude / pathTotalDistance;
		
			normalizedDistance*=mPathTime;
        
			// Each segment starts from where the follower actually is, so any shortfall on one
			// segment is absorbed by the next.
			Vector3 startPosition = pathPrinceFollower.transform.position;
			lerp = 0;
        
			while ( lerp < 1)
			{
				pathPrinceFollower.transform.position = Vector3.Lerp(startPosition,t.position, lerp);
				lerp +=Time.fixedDeltaTime / normalizedDistance;
				yield return new WaitForFixedUpdate();
			}	
		
		}
		
   		// Ends fPrinceFollowPathRoutine on its next fixed step.
   		mPrinceFollowPath = false;
    }
	
		
	
	private	IEnumerator fTriggerIntro()
	{
		
		yield return new WaitForSeconds(3);
		fSetCinematicModeEnabled(false);
		
	}
	
	private	IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1);	
		MusicPrinceChallenge.Play();
		

		
		yield return new WaitForSeconds(1);	
		
	}
	
	private	IEnumerator fTriggerQueen()
	{
		yield return new WaitForSeconds(1);	
	
	}

	private	IEnumerator fTriggerQueenExit()
	{
		yield return new WaitForSeconds(1);	
		yield return new WaitForSeconds(1);	
			
	}	

	private	void fTriggerBatsA()
	{
		spawnerBatsA.fEnable(true);
	}
	
	private	void fTriggerBatsB()
	{
		spawnerBatsB.fEnable(true);
	}		
	
	private	void fTriggerBatsC()
	{
		spawnerBatsC.fEnable(true);
	}				
	
	/// <summary>
	/// Shows LockedExit at once, then after 1 second plays the stinger over the exploration music
	/// and opens the gate.
	/// </summary>
	private	IEnumerator fLeverGate1Pulled()
	{
		LockedExit.SetActive(true);
		yield return new WaitForSeconds(1);

		fPlayStinger(musicPrinceExploration,musicStingerPuzzle);	

       	gate1.fOpen();
	}
	
}
