/*
 * Scripts a lever-and-cannon puzzle as a chain of coroutines started by trigger, lever and button
 * events. The library lever slides a bookshelf aside. The lab trigger opens the lower gate, and
 * the lab lever opens the upper gate, enables the pump and activates the cannon-open trigger. That
 * trigger closes both gates, enables the cannon, drops the chains and enables the exit trigger.
 * Exiting runs fEndLevel, which pins the player to pathPrinceFollower, walks that follower along
 * pathPrince, waits for the cannon button and launches the cannon; the launch event finishes the
 * level.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("SceneScripts/Act 1/tScene1_11")]
public class tScene1_11 : tSceneScript
{
	// Puzzle Triggers
	public tLevelTrigger triggerStart;
	public tLevelTrigger triggerLab;
	public tLevelTrigger triggerCannonOpen;
	public tLevelTrigger Trigger_Grunts2Off;
	
	// Puzzle Objects
	public tGate gateLower;
	public tGate gateUpper;
	
	public GameObject LibraryLeverTap;
	public GameObject LabLeverTap;
	
	public GameObject CannonHint;
	public GameObject EngineHint;
	
	public tLeverController libraryLeverController;
	public tLeverController labLeverController;

	public tPath pathBookshelf;
	public GameObject bookshelf;
	
	/// <summary>
	/// Elements 1, 2 and 3 are used in turn as follower destinations, so the array needs at least
	/// four entries.
	/// </summary>
	public Transform[] pathPrince;
	public GameObject pathPrinceFollower;
	
	public tPlushkinCannon plushkinCannon;
	public tPlushkinPump plushkinPump;
	
	public ParticleSystem particleCannonSteam;
	
	public GameObject chainsCannon;
	public GameObject chainsCannonTriggers;
	
	public GameObject princeLerpNode;
	
	public tButton CannonButton;
	public GameObject TapCannon;

	public tCameraShot CannonCamera;
	
	public AudioClip clipSteam;
	
	public AudioSource audioCannon;
	public AudioSource audioCannonInside;
	public AudioSource audioPrinceGrunts;
	
	public AudioSource musicPrinceIngame;
	public AudioSource musicSlimeBattle;
	public AudioSource musicStingerSlime;
	public AudioSource musicStingerPuzzle;
	
	/// <summary>
	/// These latch on the first pull of each lever so that its sequence runs once and later pulls
	/// are ignored.
	/// </summary>
	private bool mLibraryLeverPulled = false;
	private bool mLabLeverPulled = false;
	private bool mCannonFired = false;
	
	/// <summary>
	/// fPrinceFollowPathRoutine keeps pinning the player for as long as this stays true.
	/// </summary>
	private bool mPrinceFollowPath = true;
	
	protected override void Start()
	{
		base.Start();
		
		triggerStart.OnTriggerEntered += fOnTriggerEntered;
		triggerLab.OnTriggerEntered += fOnTriggerEntered;
		triggerExit.OnTriggerEntered += fOnTriggerEntered;
		triggerCannonOpen.OnTriggerEntered += fOnTriggerEntered;
		Trigger_Grunts2Off.OnTriggerEntered += fOnTriggerEntered;
		
		libraryLeverController.OnLeverPull += fOnLeverPull;
		labLeverController.OnLeverPull += fOnLeverPull;
		
		CannonButton.OnInputTriggered += fCannonFired;
		
		// The chain colliders start off. fChainsDown turns them on when the chains drop, and
		// fEndLevel turns them off again.
		foreach(Collider c in chainsCannon.GetComponentsInChildren<Collider>()){
			c.enabled = false;
		}
	}
	
	void fOnTriggerEntered (object sender, System.EventArgs e)
	{
		tLevelTrigger trigger = sender as tLevelTrigger;
		
		if(trigger == triggerStart) {
			StartCoroutine(fTriggerStart());				
		} else if (trigger == triggerLab) {
			StartCoroutine(fTriggerLab());
		} else if (trigger == Trigger_Grunts2Off) {
			StartCoroutine(fTrigger_Grunts2Off());
		} else if (trigger == triggerExit) {
			StartCoroutine(fEndLevel());
		} else if (trigger == triggerCannonOpen){
			StartCoroutine(fLabButtonPressedSuccess());
		}
	}
	
	void fOnLeverPull (object sender, System.EventArgs e)
	{
		tLeverController lever = sender as tLeverController;
		
		// Each flag is set before its coroutine starts, so a repeated pull in the same frame
		// cannot start the sequence twice.
		if(!mLibraryLeverPulled && lever == libraryLeverController) {
			mLibraryLeverPulled = true;
			StartCoroutine(fLibraryLeverPulled());
		} else if (!mLabLeverPulled && lever == labLeverController) {
			mLabLeverPulled = true;
			StartCoroutine(fLabLeverPulled());
		}
	}
	
	void fCannonFired (object sender, System.EventArgs e)
	{
		// fEndLevel polls this flag. Turning off the button's collider blocks further taps.
		mCannonFired = true;
		CannonButton.gameObject.collider.enabled = false;
	}
	
	private IEnumerator fTriggerStart ()
	{	
		yield return new WaitForSeconds(0.5f);
		musicPrinceIngame.Play();
	}
	
	private IEnumerator fLibraryLeverPulled ()
	{	
		fPlayStinger(musicPrinceIngame, musicStingerPuzzle);

		StartCoroutine(fBookshelfRoutine());
		
		yield return new WaitForSeconds(0.05f);
		LibraryLeverTap.SetActive(false);
	}
	
	private IEnumerator fBookshelfRoutine ()
	{
		float lerp = 0;
		Vector3 startPosition = bookshelf.transform.position;
		// The shelf slides along z by cWaitForInGameScreenPush units, the same constant fEndLevel
		// also uses as a wait in seconds.
		Vector3 endPosition = startPosition + new Vector3(0,0,cWaitForInGameScreenPush);
		
		bookshelf.audio.Play();
		bookshelf.GetComponentInChildren<ParticleSystem>().Play();
		
		// At 0.75 per second, lerp passes 1 after about 1.33 s.
		while (lerp < 1) {
			bookshelf.transform.position = Vector3.Lerp(startPosition, endPosition, lerp);
			lerp += Time.deltaTime * 0.75f;
			yield return null;
		}

		bookshelf.audio.Stop();
		bookshelf.GetComponentInChildren<ParticleSystem>().Stop();
		bookshelf.collider.enabled = false;
	}
	
	private IEnumerator fTriggerLab ()
	{	
		triggerLab.fEnable(false);
		gateLower.fOpen();
		
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialWorkshop01", true);
		
		yield return new WaitForSeconds(2);
		
		EngineHint.SetActive(true);
		
		yield return null;
	}
	
	private IEnumerator fTrigger_Grunts2Off ()
	{	
		Trigger_Grunts2Off.fEnable(false);
		EngineHint.SetActive(false);
		
		yield return null;
	}
	
	private IEnumerator fLabLeverPulled ()
	{	
		audioCannon.Play();
		
		// Entering this trigger later leads to fLabButtonPressedSuccess through fOnTriggerEntered.
		triggerCannonOpen.gameObject.SetActive(true);

		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialWorkshop02", true);	
		
		gateUpper.fOpen();	
		plushkinPump.fEnable(true);
		
		fPlayStinger(musicPrinceIngame, musicStingerPuzzle);

		yield return new WaitForSeconds(0.05f);
		LabLeverTap.SetActive(false);
		
		yield return null;
	}
	
	private IEnumerator fLabButtonPressedSuccess ()
	{
		plushkinPump.fEnable(false);
		gateUpper.fClose();
		gateLower.fClose();
		
		plushkinCannon.fEnable(true);
		
		StartCoroutine(fBurnerReady());
		
		yield return null;
	}
	
	private IEnumerator fBurnerReady ()
	{	
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialCannon", true);
		
		// The cannon moves forward over 3 s while fChainsDown runs in parallel. The exit trigger
		// is enabled only after the 2 s wait, so fEndLevel cannot start earlier.
		plushkinCannon.fMoveToForeground(3.0f);
		StartCoroutine(fChainsDown());
		yield return new WaitForSeconds(2);
		
		CannonHint.SetActive(true);
		triggerExit.fEnable(true);
	}
	
	private IEnumerator fEndLevel() {
		
		tGame.Instance.CameraLogic.fAddShot(CannonCamera, false);
		
		mPlayerController.PrinceLogic.fMakeSpin();

		fStopLevelTime();
		
		// Prince Follow Cannon Activation Path
		mPrinceFollowPath = true;
		// The follow routine makes the prince kinematic and copies the follower's position every
		// frame, so later moves of pathPrinceFollower drag the player along.
		StartCoroutine(fPrinceFollowPathRoutine());
		
		foreach(Collider c in chainsCannon.GetComponentsInChildren<Collider>()){
			c.enabled = false;
		}
		
		yield return new WaitForSeconds(0.05f);
		CannonHint.SetActive(false);
		
		fFadeOutAudio(audioCannon, 8.0f);
		
		// Move Prince to Cannon
		StartCoroutine(fMoveTransformToTransform(pathPrinceFollower.transform, pathPrince[1], 2.0f));
		
		yield return new WaitForSeconds(0.25f);
		audioCannonInside.Play();
		// Waits for the whole clip plus half a second, so audioCannonInside needs a clip assigned.
		yield return new WaitForSeconds(audioCannonInside.clip.length + 0.50f);

		plushkinCannon.fMoveToBackground(3.0f);
		yield return new WaitForSeconds(3.0f);
		
		// The button becomes tappable only here, after the cannon has moved back.
		CannonButton.gameObject.collider.enabled = true;
		TapCannon.SetActive(true);
		
		// Polls every frame until fCannonFired sets the flag.
		while(!mCannonFired){
			yield return null;
		}
		
		TapCannon.SetActive(false);
		StartCoroutine(fMoveTransformToTransform(pathPrinceFollower.transform, pathPrince[2], 2.75f));
		
		yield return new WaitForSeconds(cWaitForInGameScreenPush);
		
		// Subscribing right before fLaunch makes the cannon's launch event run fOnLaunch.
		plushkinCannon.OnLaunched += fOnLaunch;
		plushkinCannon.fLaunch();
	}
	
	void fOnLaunch (object sender, System.EventArgs e) {
		StartCoroutine(fOnLaunchRoutine());
		particleCannonSteam.Play();
	}
	
	private IEnumerator fOnLaunchRoutine ()
	{
		// The final 3 s move overlaps the 2 s wait, so fTriggerExit starts while the follower is
		// still moving.
		StartCoroutine(fMoveTransformToTransform(pathPrinceFollower.transform, pathPrince[3], 3.0f));
		
		yield return new WaitForSeconds(2);
		
		StartCoroutine(fTriggerExit());		
	}
	
	private IEnumerator fChainsDown ()
	{	
		float lerp = 0;
		foreach(Collider c in chainsCannonTriggers.GetComponentsInChildren<Collider>()){
			c.enabled = false;
		}
		chainsCannon.SetActive(true);
		
		foreach(Collider c in chainsCannon.GetComponentsInChildren<Collider>()){
			c.enabled = true;
		}

		foreach(MeshRenderer m in chainsCannon.GetComponentsInChildren<MeshRenderer>()){
			m.enabled = true;
		}
		
		Vector3 startPosition = chainsCannon.transform.position;
		// At 0.5 per second, the chains drop 6 units in about 2 s.
		Vector3 endPosition = startPosition + new Vector3(0,-6,0);

		while (lerp < 1) {
			chainsCannon.transform.position = Vector3.Lerp(startPosition, endPosition, lerp);
			lerp += Time.deltaTime * 0.5f;
			yield return null;
		}
	}
	
	/// <summary>
	/// Eases the prince to princeLerpNode in about 0.25 s (4 per second), snaps it exactly onto the
	/// node, then attaches its Rigidbody to the node's FixedJoint.
	/// </summary>
	private IEnumerator fLerpPrinceToNode(){
		float lerp = 0;
		Vector3 startPos = tGame.Instance.Prince.transform.position;
		Vector3 endPos = princeLerpNode.transform.position;
		tGame gameInstance = tGame.Instance;
		
		while (lerp < 1.0f) {
			gameInstance.Prince.transform.position = Vector3.Lerp(startPos, endPos, lerp);
			lerp += Time.deltaTime * 4;
			yield return null;
		}
		gameInstance.Prince.transform.position = princeLerpNode.transform.position;
		princeLerpNode.GetComponent<FixedJoint>().connectedBody = gameInstance.Prince.GetComponent<Rigidbody>();
	}
	
	private IEnumerator fLerpNodeToTransform(GameObject g, float duration)
	{
		float lerp = 0;
		Vector3 startPos = princeLerpNode.transform.position;
		Vector3 endPos = g.transform.position;
		
		while (lerp < 1.0f)	{
			princeLerpNode.transform.position = Vector3.Lerp(startPos, endPos, lerp);
			// Dividing by duration makes the move take duration seconds; for example, 2 advances
			// lerp by half of deltaTime each frame.
			lerp += (float)(Time.deltaTime / duration);
			yield return null;
		}
	}

	private IEnumerator fPrinceFollowPathRoutine(){
		Rigidbody r = tGame.Instance.Prince.GetComponent<Rigidbody>();
		// Kinematic mode keeps physics from fighting the per-frame position writes below.
		r.isKinematic = true;
		
		while(mPrinceFollowPath == true){
			mPlayerController.gameObject.transform.position = pathPrinceFollower.transform.position;
			yield return null;	
		}	
	}
	
	public IEnumerator fMoveTransformToTransform(Transform ObjectToMove, Transform destination, float duration)
	{
        Vector3 startPos = ObjectToMove.position;
        Vector3 destinationPos = destination.position;
		float lerp = 0;
		float lerpTime = 0;
		
		if (duration <= 0) {
			// For any two distinct points, magnitude divided by distance is 1, so the fallback
			// duration works out to 5 seconds.
			duration = (destinationPos - startPos).magnitude / Vector3.Distance(startPos, destinationPos);
			duration *= 5;
		}
		
		while(lerp < 1){
			ObjectToMove.position = Vector3.Lerp(startPos, destinationPos, lerp);
			lerpTime += Time.deltaTime / duration;
			// lerpTime rises linearly over duration seconds and SmoothStep eases it (t²(3−2t));
			// for example, lerpTime 0.25 gives lerp 0.156 and 0.5 gives 0.5, so the move starts
			// and ends slowly.
			lerp = Mathf.SmoothStep(0, 1, lerpTime); // More natural flow than easeinoutsine	
			yield return null;
		}
	}
}
