/*
 * Runs a level where pulling a lever starts the steam machinery and entering the exit fires the
 * prince from a cannon. Start wires trigger, button and lever events to handlers. The steam lever
 * starts fLeverSteamPulled, which arms the steam and exit triggers, spins the gears and brings the
 * cannon forward. The exit trigger then runs fEndLevel, which pins the prince to princeLerpNode,
 * slides that node between the PlayerLerp points, waits for the cannon tap and launches.
 * mCannonFired links the button handler to that waiting coroutine, and mExited, set after launch,
 * ends the gear loop.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 2/tScene2_10")]
public class tScene2_10 : tSceneScript
{
	public	tLevelTrigger					triggerStart;
	public	tLevelTrigger					triggerCannon;
	public	tLevelTrigger					triggerFail;

	public	GameObject						triggersSteamOn;
	public	GameObject						triggersSteamOff;
	public	GameObject						steamVents;
	public	GameObject						ExitArrow;
	public	GameObject						TapCannon;

	public	Transform[]						gearTransformsLeft;
	public	Transform[]						gearTransformsRight;

	public	tPlushkinCannonB				plushkinCannonB;
	public	ParticleSystem					particleCannonSteam;
	public	ParticleSystem[]				upperSteam;
	public	tLeverController				lever;

	public	GameObject						princeLerpNode;
	public	Transform						PlayerLerp01;
	public	Transform						PlayerLerp02;
	public	Transform						PlayerLerp03;
	public	Transform						PlayerLerp04;

	public	tButton							CannonButton;

	public	tCameraShot						CannonCamera;		

	public	AudioSource						audioCannon;
	public	AudioSource						audioCannonInside;
	
	public	AudioSource						musicPrinceExploration;
	public	AudioSource						musicPrinceChallenge;
	public	AudioSource						musicStingerPuzzle;

	public	tGate							gate;
	public	tLeverController				levergate;
	

	/// <summary>
	/// Set on the first pull of lever so the steam sequence starts once; later pulls of that lever
	/// are ignored.
	/// </summary>
	private	bool							mLeverSteamPulled = false;
	/// <summary>
	/// Tracks whether the vents are on, so repeated entries into on or off triggers switch the
	/// vents only when the state changes.
	/// </summary>
	private bool							mSteamEntered = false;
	/// <summary>
	/// Set by the cannon button handler and polled each frame by fEndLevel while it waits for the
	/// tap.
	/// </summary>
	private bool							mCannonFired = false;
	/// <summary>
	/// Becomes true after the launch delay in fOnLaunchRoutine and ends the gear rotation loop.
	/// </summary>
	private	bool							mExited = false;

	/// <summary>
	/// While true, fPrinceFollowPathRoutine copies princeLerpNode's position onto the player every
	/// frame.
	/// </summary>
	private	bool							mPrinceFollowPath = true;
	
	//=========================================================================================
	protected override void Start()
	{
		base.Start();
	//-------------------------------------------------------
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerCannon.OnTriggerEntered += fOnTriggerEntered;
		// triggerExit is declared in the base class; here its entry starts fEndLevel, and the base
		// exit routine runs only after the launch.
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerFail.OnTriggerEntered += fOnTriggerEntered;
		
		CannonButton.OnInputTriggered += fCannonFired;
			
	//-------------------------------------------------------
		foreach(tLevelTrigger vLevelTrigger in triggersSteamOn.GetComponentsInChildren<tLevelTrigger>())
		{
			vLevelTrigger.OnTriggerEntered += fTriggerSteamOn;
		}
		
		foreach(tLevelTrigger vLevelTrigger in triggersSteamOff.GetComponentsInChildren<tLevelTrigger>())
		{
			vLevelTrigger.OnTriggerEntered += fTriggerSteamOff;
		}
		
		lever.OnLeverPull += fOnLeverPulled;
		// Both levers share one handler, which tells them apart by the sender.
		levergate.OnLeverPull += fOnLeverPulled;
		
	}
	

	private	void fOnTriggerEntered(object sender,System.EventArgs e)
	{		
		tLevelTrigger vLevelTrigger = sender as tLevelTrigger;
		if(vLevelTrigger == triggerStart)
		{
			StartCoroutine(fTriggerStart());
		}
		else if (vLevelTrigger == triggerCannon)
		{
			// do nothing
		}
		else if(vLevelTrigger == triggerFail)
		{
			StartCoroutine(fTriggerFail());
		}
		else if(vLevelTrigger == triggerExit)
		{
			StartCoroutine(fEndLevel());
		}	
		
	}
	
	private	void fOnLeverPulled(object sender,System.EventArgs e)
	{
		tLeverController vLeverController = sender as tLeverController;
		// The flag makes the steam sequence one-shot; the gate lever below has no such flag, so
		// each of its pulls plays the stinger and calls fOpen again.
		if(vLeverController == lever && !mLeverSteamPulled)
		{
			mLeverSteamPulled = true;
			StartCoroutine(fLeverSteamPulled());
		}	
		
		if(vLeverController == levergate)
		{
			fPlayStinger(musicPrinceChallenge,musicStingerPuzzle);		
			gate.fOpen();
		}
		
	}	
	
	
	private	void fTriggerSteamOn(object sender,System.EventArgs e)
	{
		if(!mSteamEntered)
		{
			mSteamEntered = true;
			foreach(tSteamVent vSteamVent in steamVents.GetComponentsInChildren<tSteamVent>())
			{
				vSteamVent.fEnable(true);
			}
		}
	}
	
	private	void fCannonFired(object sender,System.EventArgs e)
	{
		mCannonFired = true;
		// Disabling the collider stops further taps until fEndLevel turns it back on.
		CannonButton.gameObject.collider.enabled = false;
	}	
	
	private	void fTriggerSteamOff(object sender,System.EventArgs e)
	{
		if(mSteamEntered)
		{
			mSteamEntered = false;
			foreach(tSteamVent vSteamVent in steamVents.GetComponentsInChildren<tSteamVent>())
			{
				vSteamVent.fEnable(false);
			}
		}
	}

	private	IEnumerator fTriggerStart()
	{
		yield return new WaitForSeconds(1);	
		musicPrinceExploration.Play();

	}
	
	/// <summary>
	/// Plays the upper steam effects, brings the cannon forward with 3.0 passed to
	/// fMoveToForeground, and shows the exit arrow 2 seconds later; it is started from
	/// fLeverSteamPulled.
	/// </summary>
	private	IEnumerator fTriggerCannon()
	{
		
			foreach(ParticleSystem p in upperSteam)
			{
         		p.Play();
			}
			
		plushkinCannonB.fMoveToForeground(3.0f);	
yield return new WaitForSeconds(2);
		ExitArrow.SetActive(true);
	}	
	
	private	IEnumerator fLeverSteamPulled()
	{
		// Enables both sets of steam triggers so walking through them can now switch the vents.
		foreach(tLevelTrigger vLevelTrigger in triggersSteamOff.GetComponentsInChildren<tLevelTrigger>())
		{
			vLevelTrigger.Enabled = true;
		}
		
		foreach(tLevelTrigger vLevelTrigger in triggersSteamOn.GetComponentsInChildren<tLevelTrigger>())
		{
			vLevelTrigger.Enabled = true;
		}
		
		plushkinCannonB.fEnable(true);
		
		
		
		// Gears and the cannon move run alongside this routine; the exit trigger is enabled only
		// after the 3 second wait below, so it cannot fire during that time.
		StartCoroutine(this.fGearRoutine());
		StartCoroutine(this.fTriggerCannon());
	
		musicPrinceExploration.Stop();
		musicStingerPuzzle.Play();
		yield return new WaitForSeconds(3.0f);	
		triggerExit.fEnable(true);
		musicPrinceChallenge.Play();

	}

	/// <summary>
	/// The prince is made to fall and spin and its collider is disabled. fPrinceFollowPathRoutine
	/// then holds it at princeLerpNode while that node moves to PlayerLerp02 over 2 seconds. After
	/// the inside-cannon clip plus 0.5 s and the 3 second wait for the cannon's move back, the
	/// button is enabled and mCannonFired is polled. Once tapped, the node moves to PlayerLerp03,
	/// and after cWaitForInGameScreenPush the launch handler is subscribed and fLaunch called.
	/// </summary>
	private	IEnumerator fEndLevel()
	{
		yield return new WaitForSeconds(0.05f);
		
		
		ExitArrow.SetActive(true);	
		
		tGame.Instance.CameraLogic.fAddShot(CannonCamera,false);
		
		
		fStopLevelTime();

	//-------------------------------------------------------	
		tGame.Instance.Prince.fMakeFall();
		
		
		mPlayerController.PrinceLogic.fMakeSpin();	
		mPlayerController.collider.enabled = false;
		
		mPrinceFollowPath = true;
		StartCoroutine(fPrinceFollowPathRoutine());
		fFadeOutAudio(audioCannon,8.0f);
		StartCoroutine(fMoveTransformToTransform(princeLerpNode.transform,PlayerLerp02,2));
			
		yield return new WaitForSeconds(0.05f);	
	

		
		ExitArrow.SetActive(false);	
		
		yield return new WaitForSeconds(0.2f);
		audioCannonInside.Play();
		// Waits for the whole clip plus half a second; a 2 second clip gives 2.5 seconds.
		yield return new WaitForSeconds(audioCannonInside.clip.length + 0.5f);	
(plushkinCannonB).fMoveToBackground(3.0f);
	yield return new WaitForSeconds(3);
		CannonButton.gameObject.collider.enabled = true;
		TapCannon.SetActive(true);
		// Polls once per frame until fCannonFired sets the flag.
		while(!mCannonFired)
		{
			yield return null;
		}
		
		TapCannon.SetActive(false);
		
		
		StartCoroutine(fMoveTransformToTransform(princeLerpNode.transform,PlayerLerp03,2));
		
		
		yield return new WaitForSeconds(cWaitForInGameScreenPush);
		
		(plushkinCannonB).OnLaunched += fOnLaunch;
		(plushkinCannonB).fLaunch();
		
	}
	

	
	
	/// <summary>
	/// Called through the cannon's OnLaunched event, which fEndLevel subscribes just before calling
	/// fLaunch.
	/// </summary>
	private	void fOnLaunch(object sender,System.EventArgs e)
	{
		StartCoroutine(fOnLaunchRoutine());
		
		particleCannonSteam.Play();
		
			
	}
	
	private	IEnumerator fOnLaunchRoutine()
	{
		StartCoroutine(fMoveTransformToTransform(princeLerpNode.transform,PlayerLerp04,2));
		yield return new WaitForSeconds(cWaitForInGameScreenPush);
		// Stops fGearRoutine before the base exit routine starts.
		mExited = true;
		StartCoroutine(fTriggerExit());
	}
	

	private	IEnumerator fLerpPrinceToNode()
	{
		float vLerp = 0;
		Vector3 vStartPosition = mPlayerController.transform.position;
		Vector3 vEndPosition = princeLerpNode.transform.position;
		mPlayerController.PrinceLogic.fMakeFall();
		
		mPlayerController.mPlayerRagdoll.fEnablePhysics(false);
		mPlayerController.mPlayerRagdoll.rigidbody.constraints = RigidbodyConstraints.None;
		
		while(vLerp < 1)
		{
			mPlayerController.transform.position = Vector3.Lerp(vStartPosition,vEndPosition,vLerp);
			vLerp += Time.deltaTime * 4;
			yield return null;
		}
		
		mPlayerController.transform.position = princeLerpNode.transform.position;
		
		mPlayerController.mPlayerRagdoll.fEnablePhysics(true);
		princeLerpNode.GetComponent<FixedJoint>().connectedBody = mPlayerController.mPlayerRagdoll.rigidbody;		
	}
	
			
	private	IEnumerator fLerpNodeToTransform(GameObject g,float duration)
	{
		float vLerp = 0;
		Vector3 vStartPosition = princeLerpNode.transform.position;
		Vector3 vEndPosition = g.transform.position;
		while(vLerp < 1)
		{
			princeLerpNode.transform.position = Vector3.Lerp(vStartPosition,vEndPosition,vLerp);
			vLerp += Time.deltaTime/duration;
			yield return null;
		}
	}
	
	/// <summary>
	/// Turns every left gear by +90 degrees per second about its local Z axis and every right gear
	/// by -90, scaled by frame time, so the two sets spin in opposite directions; at 60 fps each
	/// step is 1.5 degrees.
	/// </summary>
	private IEnumerator fGearRoutine()
	{
		Vector3 vGearTurnRate = new Vector3(0,0,90);
		
		
		
		while(!mExited)
		{
			Vector3 vVector3 = vGearTurnRate*Time.deltaTime;
			
		foreach(Transform t in gearTransformsLeft)
		{
				t.Rotate(vVector3,Space.Self);
		}
		
		foreach(Transform t in gearTransformsRight)
		{
				t.Rotate(-vVector3,Space.Self);
		}
			yield return null;
		}
		
	}
	
	
	
	private IEnumerator fPrinceFollowPathRoutine()
	{
		// A kinematic rigidbody is not moved by physics, so the position written each frame below
		// holds.
		Rigidbody pr = tGame.Instance.Prince.GetComponent<Rigidbody>();		
		pr.isKinematic = true;
		
		while(mPrinceFollowPath)
		{
		mPlayerController.gameObject.transform.position = princeLerpNode.transform.position;
			
			yield return null;
		}
		
	}
	
	/// <summary>
	/// Moves ObjectToMove from its current position to the destination position captured at the
	/// start, eased with SmoothStep over duration seconds; later moves of destination are not
	/// followed.
	/// </summary>
	public IEnumerator fMoveTransformToTransform(Transform ObjectToMove,Transform destination, float duration)
	{
		
		Vector3 startPosition = ObjectToMove.position;
		Vector3 destinationPosition = destination.position;
		
		float lerp = 0;
		float lerpTime = 0;
		if( duration <= 0 )
		{
			// A distance divided by itself is 1, so when the points differ a non-positive duration
			// becomes 5 seconds after the next line.
			duration = (destinationPosition - startPosition).magnitude / Vector3.Distance(startPosition, destinationPosition);;	
			duration*=5.0f;
		}
		
		
		while(lerp < 1)
		{
			
			
			ObjectToMove.position = Vector3.Lerp(startPosition,destinationPosition,lerp);
			
			lerpTime += Time.deltaTime/duration;
            // SmoothStep clamps lerpTime to 0..1, so the loop ends once lerpTime reaches 1; with
            // duration 2 at 60 fps each frame adds about 0.0083 to lerpTime.
            lerp = Mathf.SmoothStep(0, 1, lerpTime);
			
			
			yield return null;
		}
	}
	
	private IEnumerator fLeverPulled()
	{
		
		fPlayStinger(musicPrinceChallenge,musicStingerPuzzle);	
		yield return new WaitForSeconds(0.5f);
       	gate.fOpen();
	}
	
}
