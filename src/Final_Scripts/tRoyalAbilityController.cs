/*
 * Runs four timed power-ups for the player (sword, Plushkin flying machine, queen bubble and
 * king). Each runs as a coroutine that counts its remaining time down every frame and shows it on
 * the power-up indicator. Starting one ability clears the other abilities' active flags, so their
 * loops exit on a later frame and clean up. Starting the sword, queen or king again while it runs
 * adds a full duration instead of starting a second coroutine. A new Plushkin activation instead
 * replaces the older routine through an order counter. As each routine finishes it calls
 * fDestroyPickups, which only hides the timer and destroys the registered pickups once no ability
 * flag remains set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tRoyalAbilityController : MonoBehaviour {

    public enum RoyalAbility
    {
        PowerUpSword    = 0, 
        PowerUpPlushkin = 1,
        PowerUpKing     = 2,
        PowerUpQueen    = 3
    }

    /// <summary>
    /// Icon identifiers passed to the indicator's fSetIcon when the matching ability starts.
    /// </summary>
    public const string mSwordIcon = "abilitySword";
    public const string mFlyingMachineIcon = "abilityPlushkin";
    public const string mKingIcon = "abilityKing";
    public const string mQueenIcon = "abilityQueen";

    /// <summary>
    /// Instantiated fresh on each activation; the Plushkin and queen instances are kept in fields,
    /// while the king instance lives only inside its coroutine.
    /// </summary>
    [SerializeField] GameObject mPlushkinAbilityPrefab = null;
    [SerializeField] GameObject mQueenAbilityPrefab = null;
    [SerializeField] GameObject mKingAbilityPrefab = null;
        
    /// <summary>
    /// Full duration in seconds for each ability, set in the inspector or replaced by
    /// fSetRoyalTimers; it is also the amount a repeat activation adds.
    /// </summary>
    [SerializeField] float mSwordAbilityDuration;
    [SerializeField] float mPlushkinAbilityDuration;
    [SerializeField] float mQueenAbilityDuration;
    [SerializeField] float mKingAbilityDuration;

    [SerializeField] AudioClip mSfxAbilityDrop = null;
    [SerializeField] AudioClip mSfxAbilityReclaim = null;

    [SerializeField] GameObject mFxAbilitySpawn = null;

    /// <summary>
    /// cSpawnOffset lifts the king 0.05 above the ground point found by the raycast;
    /// cSpawnEffectOffset places the spawn effect 0.75 up and at z -1 relative to the player or the
    /// king's pelvis.
    /// </summary>
    private Vector3 cSpawnOffset = new Vector3(0, 0.05f, 0);
    private Vector3 cSpawnEffectOffset = new Vector3(0, 0.75f, -1);

    
    //Scene references
    private tPowerUpIndicator mPowerUpIndicator;
    /// <summary>
    /// Filled through fSetPowerUpPickup and destroyed as a group by fDestroyPickups.
    /// </summary>
    private List<GameObject>  mPowerUpPickups = new List<GameObject>();
    private tPlayerController mPlayerController = null;
    private tPrinceLogic      mPrinceLogic      = null;
    private GameObject        mPlushkinAbilityInstance = null;
    private GameObject        mQueenAbilityInstance    = null;

    //Ability locals
    private float mKingDuration = 0;
    /// <summary>
    /// Remaining seconds for the sword, queen and king abilities, decremented by their coroutines;
    /// a repeat activation adds the full duration to the running counter.
    /// </summary>
    private float mSwordDuration = 0;
    private float mQueenDuration = 0;

   
    /// <summary>
    /// Set by the grab controller's events; if it is still true when a Plushkin routine ends, the
    /// prince is made to fall.
    /// </summary>
    private bool mPlushkinAbilityGrabbed = false;
    private bool mPlushkinAbilityActive = false;
   
    /// <summary>
    /// Each Plushkin activation increments this, and each routine keeps the value it saw at start.
    /// A routine whose saved value no longer matches has been replaced. For example, the first
    /// activation gives 1 and the second gives 2, so the first routine sees 2≠1 and ends. It wraps
    /// to 0 before incrementing once it reaches 1000, so values run 1 to 1000.
    /// </summary>
    private int iPlushkinOrder = 0;
   

    /// <summary>
    /// Popped is set by the bubble's collision event; the velocity is sampled every bubble frame
    /// and handed to the prince when the bubble ends.
    /// </summary>
    private bool  mQueenAbilityActive = false;
    private bool  mQueenAbilityPopped = false;
    private Vector3 mQueenVelocity    = Vector3.zero;

   
    /// <summary>
    /// Set by the "KingFinalState" message or when the king's timer runs out; either one ends the
    /// king loop.
    /// </summary>
    private bool mKingAbilityActive = false;
    private bool mKingInFinalState = false;
  
    private bool mSwordAbilityActive = false;

    /// <summary>
    /// Layer bitmask used by the king's downward raycast to find ground.
    /// </summary>
    private int mKingGroundMask;

    private Vector3 mQueenAbilityOrigin;
    /// <summary>
    /// Grab point of the bubble; the prince is pinned to it, and the end effect is placed relative
    /// to it.
    /// </summary>
    private Transform mQueenGrabPoint;

    public bool fGetQueenAbilityActive()
    {
        return mQueenAbilityActive;
    }

    /// <summary>
    /// Clears the sword and Plushkin flags so their loops end. If the king was active, input is
    /// restored and the prince drops, because the king coroutine only notices its cleared flag on
    /// its next frame.
    /// </summary>
    public void fActivateQueenAbility(Vector3 startPosition)
    {
        //deactivate other abilities
        mSwordAbilityActive = false;
        mPlushkinAbilityActive = false;

        if (mKingAbilityActive)
        {
            mKingAbilityActive = false;
            mPrinceLogic.fSetInputEnabled(true);
            mPrinceLogic.fMakeFall();
        }
        // Repeat activation extends the running bubble: with 5 s left and a duration of 8, the
        // counter becomes 13.
        if(mQueenAbilityActive)
        {
            mQueenDuration += mQueenAbilityDuration;
        }
        else
        {
            mQueenAbilityActive = true;
            StartCoroutine(fQueenAbilityRoutine(startPosition));
        }     
    }

    /// <summary>
    /// Callers clear mQueenAbilityActive first. The bubble loop then exits on its next frame, finds
    /// the instance already destroyed here, and stops without a second teardown.
    /// </summary>
    public void fDeactivateQueenAbility()
    {
        if (mQueenGrabPoint != null)
        {
            // End effect sits 0.4 right of and 0.45 above the grab point, at z -1, in front of the
            // scene.
            mQueenAbilityOrigin = new Vector3(mQueenGrabPoint.position.x+0.4f, mQueenGrabPoint.position.y+0.45f, -1f);
            Instantiate(mFxAbilitySpawn, mQueenAbilityOrigin, Quaternion.Euler(0, 0, 0));
        }

        fEndQueenBubble();
    }

    public bool fGetKingAbilityActive()
    {
        return mKingAbilityActive;
    }

    /// <summary>
    /// Unlike the sword and queen paths, an active queen bubble is torn down right away instead of
    /// waiting for its loop to notice.
    /// </summary>
    public void fActivateKingAbility(Vector3 startPosition)
    {
        //deactivate other abilities
        mSwordAbilityActive = false;
        mPlushkinAbilityActive = false;

        if (mQueenAbilityActive)
        {
            mQueenAbilityActive = false;
            fDeactivateQueenAbility();
        }
        // A running king gets another full duration added to mKingDuration, which its coroutine
        // keeps counting down.
        if (mKingAbilityActive)
        {
            mKingDuration += mKingAbilityDuration;
        }
        else
        {
            mKingAbilityActive = true;
            StartCoroutine(fKingAbilityCoroutine(startPosition));
        }
    }

    public void fSetPowerUpPickup(GameObject powerUpPickup)
    {
        mPowerUpPickups.Add(powerUpPickup);
    }

    /// <summary>
    /// Changes only later activations and extensions; the remaining counters of running abilities
    /// are left as they are.
    /// </summary>
    public void fSetRoyalTimers(float SwordTime, float PlushkinTime, float QueenTime, float KingTime)
    {
        mSwordAbilityDuration = SwordTime;
        mPlushkinAbilityDuration = PlushkinTime;
        mQueenAbilityDuration = QueenTime;
        mKingAbilityDuration = KingTime;
    }

    /// <summary>
    /// Ends the king and queen the same way as the other activation methods; the sword coroutine
    /// sends no "abilityActive" messages.
    /// </summary>
    public void fActivateSwordAbility()
    {        
        mPlushkinAbilityActive = false;

        if (mKingAbilityActive)
        {
            mKingAbilityActive = false;
            mPrinceLogic.fSetInputEnabled(true);
            mPrinceLogic.fMakeFall();
        }
        if (mQueenAbilityActive)
        {
            mQueenAbilityActive = false;
            fDeactivateQueenAbility();
        }
        if (mSwordAbilityActive)
        {
            mSwordDuration += mSwordAbilityDuration;
        }
        else
        {
            mSwordAbilityActive = true;
            StartCoroutine(fSwordAbilityCoroutine());
        }
    }

    /// <summary>
    /// The flag is set to true before the others are cleared, so a Plushkin already running stays
    /// in its loop until the order counter replaces it.
    /// </summary>
    public void fActivatePlushkinAbility(tFlyingMachineGroup mFlyingMachineGroup)
    {
        mPlushkinAbilityActive = true;
        mSwordAbilityActive = false;

        if (mKingAbilityActive)
        {
            mKingAbilityActive = false;
            mPrinceLogic.fSetInputEnabled(true);
            mPrinceLogic.fMakeFall();
        }
        if (mQueenAbilityActive)
        {
            mQueenAbilityActive = false;
            fDeactivateQueenAbility();
        }

        if (iPlushkinOrder >= 1000) { iPlushkinOrder = 0; }
        // With no group, a single machine is spawned at the player; with a group, that group's
        // machines are used instead.
        if (mFlyingMachineGroup == null) 
        {
            iPlushkinOrder++;
            StartCoroutine(fPlushkinAbilityRoutine()); 
        }
        else 
        { 
            iPlushkinOrder++;
            StartCoroutine(fMultiPlushkinAbilityRoutine(mFlyingMachineGroup)); 
        }                
    }

    /// <summary>
    /// Resets the per-ability state flags, then caches the player controller and the prince,
    /// logging an error if either is missing.
    /// </summary>
    private void Awake()
    {
        mPlushkinAbilityGrabbed = false;
        mQueenAbilityPopped = false;
        mKingInFinalState = false;

        mPlayerController = GameObject.FindObjectOfType(typeof(tPlayerController)) as tPlayerController;
        if (mPlayerController == null)
        {
            Quamebex.tLogger.fLogError(gameObject, "tRoyalAbilityController::Awake( ) - Player could not be found in scene!");
        }

        mPrinceLogic = tGame.Instance.Prince;

        if (mPrinceLogic == null)
        {
            Quamebex.tLogger.fLogError(gameObject, "tRoyalAbilityController::Awake( ) - Prince could not be found in scene!");
        }

        // Ors one bit per layer. For example, layers 8 and 9 would give 256 | 512 = 768.
        mKingGroundMask = 1 << LayerMask.NameToLayer("LevelCollider") |
                          1 << LayerMask.NameToLayer("PropCollider");
    }

    /// <summary>
    /// Every ability routine calls the indicator without a null check.
    /// </summary>
    private void Start()
    {
        mPowerUpIndicator = GameObject.FindObjectOfType(typeof(tPowerUpIndicator)) as tPowerUpIndicator;
    }

    /// <summary>
    /// Listeners are paired with OnDisable, so the handlers only receive messages while the
    /// component is enabled.
    /// </summary>
    private void OnEnable()
    {
        nMessenger.tMessenger.fAddListener("KingFinalState", fOnKingFinalState);
        nMessenger.tMessenger.fAddListener("ExitRun",        fOnKingExitRunState);
    }

    private void OnDisable()
    {
        nMessenger.tMessenger.fRemoveListener("KingFinalState", fOnKingFinalState);
        nMessenger.tMessenger.fRemoveListener("ExitRun", fOnKingExitRunState);
    }

    private void fOnPlushkinAbilityGrabbed(object sender, System.EventArgs e)
    {
        mPlushkinAbilityGrabbed = true;
    }

    /// <summary>
    /// Unsubscribes itself from the releasing controller before clearing the grabbed flag.
    /// </summary>
    void fOnPlushkinAbilityRelease(object sender, System.EventArgs e)
    {
        tGrabController grabController = (sender as tGrabController);
        if (grabController != null)
        {
            grabController.OnReleased -= fOnPlushkinAbilityRelease;
        }
        mPlushkinAbilityGrabbed = false;
    }

    /// <summary>
    /// Runs on "ExitRun" even when no king is active; if one is, its loop exits on the next frame.
    /// </summary>
    void fOnKingExitRunState()
    {
        mKingAbilityActive = false;
        mPrinceLogic.fMakeFall();
    }

    /// <summary>
    /// fDestroyPickups here only acts if no other ability is active; the king coroutine also calls
    /// it when its loop ends.
    /// </summary>
    void fOnKingFinalState()
    {
        mKingInFinalState = true;
        mKingAbilityActive = false;

        fDestroyPickups();
    }

    void fOnBubbleCollision(object sender, System.EventArgs e)
    {
        // Unsubscribes before marking the bubble popped, so the bubble loop exits and runs its end
        // sequence.
        mQueenAbilityInstance.GetComponentInChildren<tQueenBubbleTemp>().OnCollision -= fOnBubbleCollision;
        mQueenAbilityPopped = true;


        fDestroyPickups();
    }


    IEnumerator fPlushkinAbilityRoutine()
    {
        nMessenger.tMessenger<tAbility.eType, bool>.fInvoke("abilityActive", tAbility.eType.Plushkin, false);

        Vector3 abilityPosition = Vector3.zero;
        bool mPlushkinCycle = true;
        // Saved so the loop can detect a newer activation.
        int PlushkinNo = iPlushkinOrder;
       
        // The machine appears at the player's x and y with z 0.5, rotated 180° about the y axis.
        if (mPlayerController != null && mPlushkinAbilityPrefab != null)
        {
            abilityPosition = new Vector3( mPlayerController.transform.position.x, mPlayerController.transform.position.y, 0.5f );            
            Instantiate(mFxAbilitySpawn, abilityPosition, Quaternion.Euler(0, 0, 0));            
            mPlushkinAbilityInstance = Instantiate( mPlushkinAbilityPrefab, abilityPosition, Quaternion.Euler(0, 180, 0) ) as GameObject;                 
        }

        GameObject lPlushkinInstance = mPlushkinAbilityInstance;
        tGrabController lGrabController = mPlushkinAbilityInstance.GetComponentInChildren<tGrabController>();
        if (lGrabController != null)
        {
            lGrabController.OnGrabbed += fOnPlushkinAbilityGrabbed;
            lGrabController.OnReleased += fOnPlushkinAbilityRelease;
        }

        AudioSource.PlayClipAtPoint(mSfxAbilityDrop, abilityPosition, 1f );

        // Local copy, so this ability cannot be extended; a repeat activation replaces the routine
        // instead.
        float duration = mPlushkinAbilityDuration;

        mPowerUpIndicator.fSetIcon(mFlyingMachineIcon);
        mPowerUpIndicator.fSetTimerVisible(true);
        mPowerUpIndicator.fSetTime(duration);

        // Exits when another ability's flag is set, when a newer Plushkin routine replaces this
        // one, or one frame after the time reaches zero. For example, 0.02 s at 0.016 s frames
        // gives 0.004 and then -0.012, which is shown on the third frame before the loop ends.
        while (mPlushkinCycle && !mQueenAbilityActive && !mKingAbilityActive && !mSwordAbilityActive)
        {
            if (duration > 0f)
            {
                if (iPlushkinOrder == PlushkinNo)
                {
                    duration -= Time.deltaTime;
                    mPowerUpIndicator.fSetTime(duration);

                }
                else
                {
                    duration = 0f; 
                    mPlushkinCycle = false;
                }
                
            }
            else
            {
                if (iPlushkinOrder == PlushkinNo)
                {
                    mPowerUpIndicator.fSetTime(duration);
                   
                }
                mPlushkinCycle = false;
            }
            yield return null;
        }

        // Only the current routine clears the shared flag, so a replaced routine doesn't switch
        // off its successor.
        if (iPlushkinOrder == PlushkinNo) { mPlushkinAbilityActive = false; }

        Instantiate(mFxAbilitySpawn, abilityPosition, Quaternion.Euler(0, 0, 0));
        if (mPlushkinAbilityGrabbed)
        {
            mPrinceLogic.fMakeFall();
        }

        lPlushkinInstance.SetActive(false);
        AudioSource.PlayClipAtPoint(mSfxAbilityReclaim, abilityPosition, 1f);

        // Destroys only this routine's own machine, and clears the shared field only if a newer
        // routine hasn't already replaced it.
        if (lPlushkinInstance != null)
        {
            Destroy(lPlushkinInstance.gameObject);
            if (mPlushkinAbilityInstance == lPlushkinInstance) { mPlushkinAbilityInstance = null; }
        }
        nMessenger.tMessenger<tAbility.eType, bool>.fInvoke("abilityActive", tAbility.eType.Plushkin, true);
        
        // A replaced routine leaves the pickups and timer to the routine that replaced it.
        if (iPlushkinOrder == PlushkinNo)
        {
            fDestroyPickups();
        }

    }

    /// <summary>
    /// Uses the same countdown and replacement rules as the single-machine routine, but sends no
    /// messages and plays no sounds.
    /// </summary>
    IEnumerator fMultiPlushkinAbilityRoutine(tFlyingMachineGroup mFlyingMachineGroup)
    {
        // If the group reports its machines already spawned, fHideMachines(true) is called before
        // fRevealMachines(false).
        if (mFlyingMachineGroup.fGetMachinesSpawned() == true)
        {
            mFlyingMachineGroup.fHideMachines(true);
        }
        mFlyingMachineGroup.fRevealMachines(false);

        float duration = mPlushkinAbilityDuration;
        bool mPlushkinCycle = true;

        int PlushkinNo = iPlushkinOrder;

        mPowerUpIndicator.fSetIcon(mFlyingMachineIcon);
        mPowerUpIndicator.fSetTimerVisible(true);
        mPowerUpIndicator.fSetTime(duration);

        while (mPlushkinCycle && !mQueenAbilityActive && !mKingAbilityActive && !mSwordAbilityActive)
        {
            if (duration > 0f)
            {
                if (iPlushkinOrder == PlushkinNo)
                {
                    duration -= Time.deltaTime;
                    mPowerUpIndicator.fSetTime(duration);

                }
                else
                {
                    duration = 0f;
                    mPlushkinCycle = false;
                }

            }
            else
            {
                if (iPlushkinOrder == PlushkinNo)
                {
                    mPowerUpIndicator.fSetTime(duration);

                }
                mPlushkinCycle = false;
            }
            yield return null;
        }

        if (iPlushkinOrder == PlushkinNo) { mPlushkinAbilityActive = false; }

        // Called by every routine that exits, including one that has been replaced.
        mFlyingMachineGroup.fHideMachines(false);
        if (iPlushkinOrder == PlushkinNo)
        {
            fDestroyPickups();
        }
    }

    IEnumerator fQueenAbilityRoutine(Vector3 startPosition)
    {
        // Stops any sword attack in progress before the prince is moved into the bubble.
        if (mPrinceLogic.fSwordEquipped() == true) { mPrinceLogic.fAttackStop(); }

        mPowerUpIndicator.fSetIcon(mQueenIcon);
        mPowerUpIndicator.fSetTimerVisible(true);
        mPowerUpIndicator.fSetTime(mQueenAbilityDuration);

        float       lerp      = 0f;
        float       lerpDuration = 0.25f;        
        Vector3     abilityPosition  = Vector3.zero;
        GameObject  princeGameObject = mPlayerController.gameObject;

        nMessenger.tMessenger<tAbility.eType, bool>.fInvoke("abilityActive", tAbility.eType.Queen, false);

        // The effect spawns 0.5 above the start point at z -1; the bubble itself sits at the start
        // point on z 0.
        if (mPlayerController != null && mQueenAbilityPrefab != null)
        {
            abilityPosition = new Vector3(startPosition.x, startPosition.y + 0.5f, -1);            
            Instantiate(mFxAbilitySpawn, abilityPosition, Quaternion.Euler(0, 0, 0));
            abilityPosition = new Vector3(startPosition.x, startPosition.y, 0);            
            mQueenAbilityInstance = Instantiate(mQueenAbilityPrefab, abilityPosition, Quaternion.Euler(0, 0, 0)) as GameObject;
        }

        // The bubble starts at rest, and it is kinematic while the prince is moved to it, so
        // physics doesn't push it away.
        Rigidbody r = mQueenAbilityInstance.GetComponentInChildren<Rigidbody>();
        r.velocity = Vector3.zero;
        r.angularVelocity = Vector3.zero;

        // Player ragdoll physics stays off for the whole bubble ride, until fEndQueenBubble turns
        // it back on.
        mPlayerController.mPlayerRagdoll.fEnablePhysics(false);
        
        mQueenAbilityInstance.rigidbody.isKinematic = true;

        mPrinceLogic.fMakeFall();

        Vector3 initialPrincePosition = princeGameObject.transform.position;
        // Moves the prince from its fixed start toward the bubble over 0.25 s; at 0.125 s it is
        // halfway. The loop stops if the bubble was destroyed meanwhile, for example by another
        // ability.
        while (lerp < lerpDuration)
        {
            princeGameObject.transform.position = Vector3.Lerp(initialPrincePosition, abilityPosition, (lerp / lerpDuration));
            lerp += Time.deltaTime;
            yield return null;
            if (mQueenAbilityInstance == null) yield break;
        }
        // Snaps to the exact target, because the last lerp step can stop short of it.
        princeGameObject.transform.position = abilityPosition;

        mQueenAbilityInstance.rigidbody.isKinematic = false;

        // Matched by the Sword "true" message sent in fEndQueenBubble.
        nMessenger.tMessenger<tAbility.eType, bool>.fInvoke("abilityActive", tAbility.eType.Sword, false);

        mQueenAbilityPopped = false;

        StartCoroutine(fQueenBubbleRoutine());

    }

    /// <summary>
    /// Pins the prince below the grab point every frame until the bubble pops, its time runs out,
    /// or another ability clears its flag.
    /// </summary>
    IEnumerator fQueenBubbleRoutine()
    {
        mQueenAbilityOrigin = mQueenAbilityInstance.transform.position;

        // Restarts the counter at the full duration.
        mQueenDuration = mQueenAbilityDuration;
        GameObject princeGameObject = mPlayerController.gameObject;
        
        tQueenBubbleTemp queenBubbleComponent = mQueenAbilityInstance.GetComponentInChildren<tQueenBubbleTemp>();
        queenBubbleComponent.OnCollision += fOnBubbleCollision;
        mQueenGrabPoint = queenBubbleComponent.transformGrabPoint;

        Transform princeTransform = princeGameObject.transform;
        while (!mQueenAbilityPopped && mQueenAbilityActive)
        {
            if ( mQueenDuration > 0f)
                    {               
                       // Holds the prince 0.3 below the grab point on z 0 and turns him with the
                       // bubble.
                       princeTransform.position = new Vector3 ( mQueenGrabPoint.position.x, mQueenGrabPoint.position.y - 0.3f, 0);
                       princeTransform.rotation = mQueenAbilityInstance.transform.rotation;
                       mQueenDuration -= Time.deltaTime;
                       mPowerUpIndicator.fSetTime(mQueenDuration);
                    }
                    else 
                    {
                        mPowerUpIndicator.fSetTime(mQueenDuration);
                        mQueenAbilityActive = false;
                    } 
                    // Sampled every frame, so the bubble's last motion can be handed on when it
                    // ends.
                    mQueenVelocity = mQueenAbilityInstance.rigidbody.velocity;                 
                    yield return null;
                }
        // Instance is null when fDeactivateQueenAbility already tore the bubble down.
        if (mQueenAbilityInstance == null) yield break;
        mQueenAbilityOrigin = new Vector3(mQueenGrabPoint.position.x+0.4f, mQueenGrabPoint.position.y+0.45f, -1f);
        Instantiate(mFxAbilitySpawn, mQueenAbilityOrigin, Quaternion.Euler(0, 0, 0));
        fEndQueenBubble();
        fDestroyPickups();
    }

    /// <summary>
    /// Shared teardown used both by the bubble routine and by fDeactivateQueenAbility.
    /// </summary>
    void fEndQueenBubble()
    {
        mPlayerController.mPlayerRagdoll.fEnablePhysics(true);
                
        nMessenger.tMessenger<tAbility.eType, bool>.fInvoke("abilityActive", tAbility.eType.Sword, true);

        mQueenAbilityInstance.SetActive(false);

        AudioSource.PlayClipAtPoint(mSfxAbilityReclaim, mPlayerController.transform.position, 1f);

        mQueenAbilityActive = false;

        if (mQueenAbilityInstance != null)
        {
            Destroy(mQueenAbilityInstance.gameObject);
            mQueenAbilityInstance = null;
        }
       nMessenger.tMessenger<tAbility.eType, bool>.fInvoke("abilityActive", tAbility.eType.Queen, true);
              
        // Gives the prince the bubble's last sampled velocity, so its momentum carries on after
        // the bubble ends.
        tGame.Instance.Prince.fSetPrinceWholeVelocity(mQueenVelocity);

        // Cleared so a later teardown doesn't reuse an old velocity.
        mQueenVelocity = Vector3.zero; //Reset velocity to zero
    }

    /// <summary>
    /// Places the king on the ground below the start point, locks the prince's input while it runs,
    /// and counts its time down.
    /// </summary>
    IEnumerator fKingAbilityCoroutine(Vector3 startPosition)
    {
        mKingInFinalState = false;
        nMessenger.tMessenger<tAbility.eType, bool>.fInvoke("abilityActive", tAbility.eType.King, false);
        mKingDuration = mKingAbilityDuration;
        
        mPowerUpIndicator.fSetIcon(mKingIcon);
        mPowerUpIndicator.fSetTimerVisible(true);
        mPowerUpIndicator.fSetTime(mKingDuration);

        RaycastHit raycastHit;
        // If the ray hits nothing, the king spawns at the start point as given.
        if (Physics.Raycast(startPosition, Vector3.down, out raycastHit, Mathf.Infinity, mKingGroundMask))
        {
            startPosition = raycastHit.point;
        }

        Instantiate(mFxAbilitySpawn, mPlayerController.transform.position + cSpawnEffectOffset, Quaternion.Euler(0, 0, 0));
        GameObject kingInstance = Instantiate(mKingAbilityPrefab, startPosition + cSpawnOffset, Quaternion.Euler(0, 180, 0)) as GameObject;
        if (kingInstance != null)
        {
            mPrinceLogic.fMakeFall();
            mPrinceLogic.fSetInputEnabled(false);

            // Ends on the final-state message, on timer expiry, or when another ability or
            // "ExitRun" clears the flag; mKingDuration can grow during the loop through repeat
            // activations.
            while (!mKingInFinalState && mKingAbilityActive)
            {
                if (mKingDuration > 0f)
                {
                    mKingDuration -= Time.deltaTime;
                    mPowerUpIndicator.fSetTime(mKingDuration);
                }
                else
                {
                    mKingInFinalState = true;
                    mKingAbilityActive = false;

                    // When the timer runs out, "fReleaseGrab" is sent to the prince.
                    mPrinceLogic.SendMessage("fReleaseGrab");
                }
                yield return 0;
            }
            
            // Input is restored on every exit path of the loop.
            mPrinceLogic.fSetInputEnabled(true);

            // The end effect is placed at the king model's pelvis bone.
            Transform KingModel = kingInstance.gameObject.transform.FindChild("ref_frame/bind_pelvis");
            cSpawnEffectOffset = new Vector3(0, 0.75f, -1);
            Instantiate(mFxAbilitySpawn, KingModel.position + cSpawnEffectOffset, Quaternion.Euler(0, 0, 0));

            Destroy(kingInstance.gameObject);
            fDestroyPickups();

        }
        
        // Sent even when instantiation failed, so the "false" message from the start always gets a
        // matching "true".
        nMessenger.tMessenger<tAbility.eType, bool>.fInvoke("abilityActive", tAbility.eType.King, true);
    }
        
    IEnumerator fSwordAbilityCoroutine()
    {
        // The sword stays equipped until its loop ends, whether it timed out or another ability
        // cleared its flag.
        tGame.Instance.Prince.fEquipSword(true);
        
        mSwordDuration = mSwordAbilityDuration;

        mPowerUpIndicator.fSetIcon(mSwordIcon);
        mPowerUpIndicator.fSetTimerVisible(true);
        mPowerUpIndicator.fSetTime(mSwordDuration);

        while (mSwordAbilityActive)
        {
            if (mSwordDuration > 0f)
            {
                mSwordDuration -= Time.deltaTime;
                mPowerUpIndicator.fSetTime(mSwordDuration);
            }
            else      
                {
                 mPowerUpIndicator.fSetTime(mSwordDuration);
                 mSwordAbilityActive = false;
                }            
            yield return 0;
        }
        
        tGame.Instance.Prince.fEquipSword(false);
        fDestroyPickups();

    }

    /// <summary>
    /// Ability routines call this as they finish, so the timer and pickups only go away after the
    /// last active ability ends. For example, if the sword ends while the queen is still active,
    /// nothing happens; when the queen ends, the timer is hidden and the pickups are destroyed.
    /// </summary>
    void fDestroyPickups()
    {
        if (!mSwordAbilityActive && !mKingAbilityActive && !mQueenAbilityActive && !mPlushkinAbilityActive)
        {
            mPowerUpIndicator.fSetTimerVisible(false);

            foreach (GameObject powerUpPickup in mPowerUpPickups)
            {
                Destroy(powerUpPickup);
            }
        }
    }
}
