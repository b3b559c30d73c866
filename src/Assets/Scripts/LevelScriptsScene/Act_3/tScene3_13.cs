/*
 * Runs an opening path ride and three button-driven portraits. Start records the camera's field of
 * view, then fStartRoutine launches two coroutines that share pathPrinceFollower: one moves it
 * node by node along pathPrince, and the other snaps the player to it every physics step until the
 * first clears mPrinceFollowPath. Each button press, while its portrait is idle, shows a tutorial,
 * activates that portrait's plants and locks the button for fifteen seconds. During that window
 * the camera triggers widen the field of view on entry and restore it on exit. The lever opens the
 * gate once, one second after the pull.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("SceneScripts/Act 3/tScene3_13")]
public class tScene3_13 : tSceneScript
{
    //------------------------------------------
    // Attributes
    //------------------------------------------
    public tLevelTrigger triggerIntro;
    public tLevelTrigger triggerCamera1;
    public tLevelTrigger triggerCamera2;
    public tLevelTrigger triggerCamera3;
    public tLeverController lever;
    public tGate gate;
    public tGate gate2;
    
    public tPath pathPrince;
    public GameObject pathPrinceFollower;
    
    public tButton button1;
    public tButton button2;
    public tButton button3;
    public Texture2D headSidney;

    public AudioClip clipGlass;
    public AudioSource musicPrinceExploration;
    public AudioSource musicStingerPuzzle;
    public GameObject[] PortraitOnePlants;
    public GameObject[] PortraitTwoPlants;
    public GameObject[] PortraitThreePlants;

    /// <summary>
    /// Latch for the lever; it is set on the first pull and never reset.
    /// </summary>
    private bool mLeverPulled;
   
    /// <summary>
    /// Captured once in Start from the current camera. The far value is 20 degrees wider, so 60
    /// becomes 80.
    /// </summary>
    private float mNormalFOV;
    private float mFarFOV;
    /// <summary>
    /// True while the matching button's fifteen-second narration window runs. It gates both
    /// re-pressing that button and the camera zoom for its trigger.
    /// </summary>
    private bool mButton1Playing = false;
    private bool mButton2Playing = false;
    private bool mButton3Playing = false;
    
    /// <summary>
    /// Tracks whether the player is inside camera triggers 2 and 3; set on entry and cleared on
    /// exit.
    /// </summary>
    private bool mPlayerInCameraTrigger2 = false;
    private bool mPlayerInCameraTrigger3 = false;
   
    /// <summary>
    /// Shared by the two path coroutines: fPathPrinceRoutine clears it at the end of the path,
    /// which ends fPrinceFollowPathRoutine at its next loop check.
    /// </summary>
    private bool mPrinceFollowPath = true;
    
    //------------------------------------------
    // Methods
    //------------------------------------------
    protected override void Start ()
    {
        base.Start();

        triggerExit.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);
            
        triggerIntro.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnTriggerEntered);

        triggerCamera1.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnCameraTriggerEntered);
        triggerCamera2.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnCameraTriggerEntered);
        triggerCamera3.OnTriggerEntered +=
            new EventHandler<EventArgs>(fOnCameraTriggerEntered);
        triggerCamera1.OnTriggerExited +=
            new EventHandler<EventArgs>(fOnCameraTriggerExited);
        triggerCamera2.OnTriggerExited +=
            new EventHandler<EventArgs>(fOnCameraTriggerExited);
        triggerCamera3.OnTriggerExited +=
            new EventHandler<EventArgs>(fOnCameraTriggerExited);
           
        button1.OnInputTriggered +=
            new EventHandler<EventArgs>(fOnButtonPressed);
        button2.OnInputTriggered +=
            new EventHandler<EventArgs>(fOnButtonPressed); 
        button3.OnInputTriggered +=
            new EventHandler<EventArgs>(fOnButtonPressed); 
            
        lever.OnLeverPull += new EventHandler<EventArgs>(fOnLeverPulled);
            
        // Read before fStartRoutine or any zoom runs, so it records the unmodified field of view.
        mNormalFOV = tGame.Instance.CameraLogic.fGetCurrentCamera().camera.fieldOfView;        
        mFarFOV = mNormalFOV + 20.0f;

        // fStartRoutine runs synchronously up to its first wait, so both path coroutines are
        // already running when the next line calls fSetCinematicModeEnabled(true).
        StartCoroutine(fStartRoutine());
        fSetCinematicModeEnabled(true);
    }
    void fOnTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
        if(trigger == triggerIntro)
            StartCoroutine(fTriggerIntro());
        else if(trigger == triggerExit)
            StartCoroutine(fTriggerExit());
        
    }     
    
    void fOnCameraTriggerEntered(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
        if(trigger == triggerCamera1)
        {
			if(mButton1Playing == true)
			{
				// Uses the string overloads because StopCoroutine(string) stops only coroutines
				// started by name. Stopping the opposite lerp first keeps the two from writing the
				// field of view on the same frames.
				StopCoroutine("fLerpCameraToNormalFOV");
            	StartCoroutine("fLerpCameraToFarFOV", 3.0f);
            }
        }
        else if(trigger == triggerCamera2)
        {
            mPlayerInCameraTrigger2 = true;
			if(mButton2Playing == true && mPlayerInCameraTrigger2 == true)
			{
                StopCoroutine("fLerpCameraToNormalFOV");
            	StartCoroutine("fLerpCameraToFarFOV", 3.0f);
            }
        }
        else if (trigger == triggerCamera3)
        {
            mPlayerInCameraTrigger3 = true;
			if(mButton3Playing == true && mPlayerInCameraTrigger3 == true)
			{
                StopCoroutine("fLerpCameraToNormalFOV");
            	StartCoroutine("fLerpCameraToFarFOV", 3.0f);
            }
        }
    }
    void fOnCameraTriggerExited(System.Object sender, EventArgs e)
    {
        tLevelTrigger trigger = sender as tLevelTrigger;
        if(trigger == triggerCamera1)
        {
            if(mButton1Playing == true)
            {
                StopCoroutine("fLerpCameraToFarFOV");
                // Each lerp starts from whatever field of view it finds, so reversing mid-zoom
                // continues from the current value without a jump.
                StartCoroutine("fLerpCameraToNormalFOV", 3.0f);
            }
        }
        else if(trigger == triggerCamera2)
        {
            mPlayerInCameraTrigger2 = false;
            if(mButton2Playing == true)
            {
                StopCoroutine("fLerpCameraToFarFOV");
                StartCoroutine("fLerpCameraToNormalFOV", 3.0f);
            }
        }
        else if (trigger == triggerCamera3)
        {
            mPlayerInCameraTrigger3 = false;
            if(mButton3Playing == true)
            {
                StopCoroutine("fLerpCameraToFarFOV");
                StartCoroutine("fLerpCameraToNormalFOV", 3.0f);
            }
        }
    }
    void fOnButtonPressed(System.Object sender, EventArgs e)
    {
        // Each button acts only when its narration flag is false, so a press during its
        // fifteen-second window is ignored.
        tButton b = sender as tButton;
        if(b == button1 && mButton1Playing == false)
        {
            tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialGalleryPicture01", false);
            
            foreach(GameObject plant in PortraitOnePlants)
            {
                plant.SetActive(true);
            }
            
            mButton1Playing = true;
            StartCoroutine(fSlimeNarration1());
        }
        else if(b == button2 && mButton2Playing == false)
        {
            tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialGalleryPicture02", false);
            foreach(GameObject plant in PortraitTwoPlants)
            {
                plant.SetActive(true);
            }
            mButton2Playing = true;
            StartCoroutine(fSlimeNarration2());
        }
        else if(b == button3 && mButton3Playing == false)
        {

            // Runs on every accepted press of button 3, so gate2.fOpen is called again each time
            // the button returns after its fifteen-second lockout.
            gate2.fOpen();
            tGame.Instance.MenuFramework.TutorialController.fShowTutorial("MiniTutorialGalleryPicture03", false);
            
            foreach(GameObject plant in PortraitThreePlants)
            {
                plant.SetActive(true);
            }
            
            mButton3Playing = true;
            StartCoroutine(fSlimeNarration3());
        }
    }
    
    

    void fOnLeverPulled(System.Object sender, EventArgs e)
    {
        if(mLeverPulled == false)
        {
            mLeverPulled = true;
            StartCoroutine(fLeverPulled());
        }
    }
    

    
    IEnumerator  fStartRoutine()
    {

        // The follow routine starts first, so on this frame it copies the follower's position to
        // the player before the path routine first places the follower.
        StartCoroutine(fPrinceFollowPathRoutine());
        StartCoroutine(fPathPrinceRoutine());
        // Timeline from Start: the glass clip plays at the player's position after one second, and
        // the exploration music starts after three seconds in total.
        yield return new WaitForSeconds(1.0f);
        AudioSource.PlayClipAtPoint(clipGlass, mPlayerController.transform.position, 1f);
        yield return new WaitForSeconds(2.0f);
        musicPrinceExploration.Play();
    }
    
    IEnumerator  fTriggerIntro()
    {
        yield return new WaitForSeconds(2.0f);
        fSetCinematicModeEnabled(false);
    }
    
    IEnumerator fPrinceFollowPathRoutine()
    {
        // Loops on the shared flag, copying the follower's position onto the player once per
        // physics step until the flag turns false.
        for(;mPrinceFollowPath;)
        {
            mPlayerController.gameObject.transform.position = pathPrinceFollower.transform.position;
            
            yield return new WaitForFixedUpdate();
        }
    }
    
    IEnumerator fPathPrinceRoutine()
    {
        float lerp = 0;
        // Seconds assigned to a leg as long as the whole path, so each leg gets a share of this
        // time proportional to its length.
        float mPathTime = 2.0f;      
        Transform[] pathTransforms = pathPrince.pNodeList;
        float pathTotalDistance = pathPrince.pTotalLength;
        float normalizedDistance = 1;
        foreach(Transform t in pathTransforms)
        {           
            // Leg duration in seconds is the distance from the follower's current position to this
            // node, divided by the path's total length, times mPathTime. For example, a 5-unit leg
            // of a 20-unit path gives 5/20*2 = 0.5 s; with a 0.02 s fixed step, lerp rises by 0.04
            // per step, about 25 steps.
            normalizedDistance = (t.position - pathPrinceFollower.transform.position).magnitude/pathTotalDistance;
            normalizedDistance *= mPathTime;          
            Vector3 startPosition = pathPrinceFollower.transform.position;            
            lerp = 0;                 
            // The loop exits once lerp reaches 1 without a final assignment at 1, so the follower
            // ends the leg at its last sampled point and the next leg is measured from there. If
            // the follower already sits on the node, the leg length is zero, the float division
            // gives infinity, and the loop runs a single step.
            while(lerp < 1.0f)
            {
                pathPrinceFollower.transform.position = Vector3.Lerp(startPosition, t.position, lerp);              
                lerp += Time.fixedDeltaTime / (normalizedDistance);
                yield return new WaitForFixedUpdate();
            }
             
        }
        // Ends the follow routine; the player stays where it was last copied from the follower.
        mPrinceFollowPath = false;
        yield break;
    }
    
    IEnumerator  fLeverPulled()
    {
        yield return new WaitForSeconds(1f);
        fPlayStinger(musicPrinceExploration, musicStingerPuzzle);
        gate.fOpen();
    }
    
    IEnumerator fSlimeNarration1()
    {
        // The collider stays off and the playing flag stays true for 15 seconds; both are restored
        // together afterwards.
        button1.collider.enabled = false;
        yield return new WaitForSeconds(15f);
       
        mButton1Playing = false;
        button1.collider.enabled = true;
    }
    
    IEnumerator fSlimeNarration2()
    {
        button2.collider.enabled = false;
        yield return new WaitForSeconds(15f);
        mButton2Playing = false;
        button2.collider.enabled = true;
    }
    
    IEnumerator fSlimeNarration3()
    {
        button3.collider.enabled = false;
        yield return new WaitForSeconds(15f);
        mButton3Playing = false;
        button3.collider.enabled = true;
    }

    /// <summary>
    /// Eases the camera's field of view from its present value to mFarFOV with SmoothStep. lerp
    /// advances by deltaTime/duration each frame, so a 3-second duration at 60 frames per second
    /// takes about 180 frames.
    /// </summary>
    IEnumerator fLerpCameraToFarFOV(float duration)
    {
        float lerp = 0.0f;
        // The camera is fetched once, so the whole lerp writes to the camera that was current when
        // it began.
        Camera cam = tGame.Instance.CameraLogic.fGetCurrentCamera().camera;
        float currentFOV = cam.fieldOfView;
        for(;lerp < 1.0f;)
        {
            cam.fieldOfView = Mathf.SmoothStep(currentFOV, mFarFOV, lerp);
            lerp += Time.deltaTime/duration;
            yield return null;
        }
    }
    
    /// <summary>
    /// Mirrors fLerpCameraToFarFOV, easing toward the mNormalFOV captured in Start.
    /// </summary>
    IEnumerator fLerpCameraToNormalFOV(float duration)
    {
        float lerp = 0.0f;
        Camera cam = tGame.Instance.CameraLogic.fGetCurrentCamera().camera;
        float currentFOV = cam.fieldOfView;
        for(;lerp < 1.0f;)
        {
            cam.fieldOfView = Mathf.SmoothStep(currentFOV, mNormalFOV, lerp);
            lerp += Time.deltaTime/duration;
            yield return null;
        }
    }
}
