/*
 * Drives a slime enemy on top of tCharacterLogic by turning trigger-volume contacts into
 * state-machine events and attacks. Start hooks handlers onto the detect, attack and weapon
 * volumes, and OnDestroy unhooks them. A player entering a detect volume becomes the attack
 * target. An attack volume stores its attack as the current one when none is set, keeping it only
 * if the state machine accepts the attackable event. Weapon volumes start with forwarding off;
 * animation events switch forwarding on and off, and their hits send the current attack's damage
 * and knockback. Health loss turns the material red, and Update fades it back to the natural
 * colour.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class tSlimeCharacterLogic : tCharacterLogic
{
	/* Constants */
	protected const string				cOnPrinceEnterDetectionStateEvent		= "OnPrinceEnterDetection";
	protected const string				cOnPrinceLeaveDetectionStateEvent		= "OnPrinceLeaveDetection";
	protected const string				cOnPrinceEnterAttackableStateEvent		= "OnPrinceEnterAttackable";
	protected const string				cOnPrinceLeaveAttackableStateEvent		= "OnPrinceLeaveAttackable";
	protected const string				cOnPrinceBehindStateEvent				= "OnPrinceBehind";
	/// <summary>
	/// Length of the damage flash in seconds; once ColorChangeTime reaches this value, Update stops
	/// tweening.
	/// </summary>
	protected const float				cColorFlashDuration				= 0.4f;
	
	/* Event Handlers */
	public event EventHandler<EventArgs> OnEnemyKill;
	
	/* Volumes */
	[SerializeField]
	private List<GameObject>			mDetectVolumes						= null;
	[SerializeField]
	private List<GameObject>			mAttackVolumes						= null;
	[SerializeField]
	private List<GameObject>			mWeaponVolumes						= null;
	[SerializeField]
	private bool						mKeepAttackTarget					= false;
	
	/* Members */
	private GameObject					mAttackTarget						= null;
	private tAttack						mCurrentAttack						= null;
	private tNavigationAgentLogic		mNavigationAgentLogic;
	/// <summary>
	/// Uses the renderer's bounds centre when a renderer exists, otherwise the transform position.
	/// </summary>
	public Vector3 Center 
	{
		get
		{
			if(renderer != null)
			{
				return renderer.bounds.center;
			}
			else
			{
				return transform.position;
			}
		}
	}
	/// <summary>
	/// Seconds elapsed since the last damage flash, clamped to cColorFlashDuration.
	/// </summary>
	protected float ColorChangeTime { get; set; }
	protected float BounceForce { get; set; }
	protected Color NaturalColor { get; set; }
	protected Color DamageColor { get; set; }
	
	
	/* Initialization */
	protected override void Start()
	{
		mNavigationAgentLogic = GetComponent<tNavigationAgentLogic>();
	
		base.Start();
		this.fAssembleTriggers();
		
		this.BounceForce = 15.0f;
		// Starting at the full duration means no flash plays at spawn.
		ColorChangeTime = cColorFlashDuration;
		// The natural colour is read from the material here, and the fade in Update returns to it.
		NaturalColor = renderer.material.color;
		DamageColor = new Color(1, 0, 0, 1);
	}
	
	protected override void OnDestroy()
	{
		// Listeners are notified before the base teardown runs and before the volume handlers are
		// removed.
		if (this.OnEnemyKill != null)
		{
			this.OnEnemyKill(this, new EventArgs());
		}
		
		base.OnDestroy();
		this.fDisassembleTriggers();
	}
	
	/* Event Handlers */
	protected override void OnEnable()
	{
		// Sends the enter-detection event every time the component is enabled, whether or not a
		// target is set.
		fGetStateMachine().fOnStateEvent(cOnPrinceEnterDetectionStateEvent);
	}
	
	protected virtual void OnCollisionEnter(Collision c)
	{
		Rigidbody rb = c.gameObject.GetComponent<Rigidbody>();
		if (rb == null)
		{
			return;		
		}
		
		// Pushes the other body back against the relative velocity at half of at least
		// BounceForce. With a relative speed of 10, max(10, 15) * 0.5 gives 7.5; with a speed of
		// 40 it gives 20. A zero relative velocity normalizes to zero, which stops the body.
		rb.velocity = c.relativeVelocity.normalized * 
			Mathf.Max(c.relativeVelocity.magnitude, BounceForce) * -1.0f * .5f;
		
		tCharacterLimb limb = c.gameObject.GetComponent<tCharacterLimb>();
		if (limb != null)
		{
			// send an attack that gives no damage and no knockback to the prince so that he redirects
			tAttackContext context = new tAttackContext(this.gameObject, 0, Vector3.zero);
			limb.Prince.gameObject.SendMessage("fOnAttacked", context, SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	protected override void Update()
	{
		base.Update();
		
		if(ColorChangeTime < cColorFlashDuration)
		{
			ColorChangeTime += Time.deltaTime;
			// Clamping keeps t at or below 1, so the colour lands exactly on NaturalColor and the
			// tween stops on the next frame.
			ColorChangeTime = Math.Min(ColorChangeTime,cColorFlashDuration);
			
			// Smoothly tween our current colour to the target colour over time.
			float t = ColorChangeTime / cColorFlashDuration;
			renderer.material.color = Color.Lerp(DamageColor,NaturalColor,t);
		}
	}
	
	
	/* Animation */
	// sets a secondary weapon collider on or off
	protected void fSetWeaponEnabled(AnimationEvent e)
	{
		// The event's stringParameter names the weapon volume, and its intParameter selects on or
		// off.
		GameObject weaponVolume = this.fFindWeaponVolume(e);
		bool weaponEnabled		= this.fFindWeaponEnable(e);

		if (weaponVolume != null)
		{
			tTriggerLogic weaponLogic = weaponVolume.GetComponent<tTriggerLogic>();
			if (weaponLogic != null)
			{
				// Toggles the forwarding flag that fAssembleTriggers turns off for every weapon
				// volume.
				weaponLogic.EventForwardingEnabled = weaponEnabled;
			}
		}
		else
		{
			Debug.LogWarning("tSlimeCharacterLogic.fSetWeaponEnabled - no weapon named [" + e.stringParameter + "] found in the weapon list! Skipping...");
		}
	}
	
	
	/* Collision Volumes */
	
	// enters into the detect zone
	protected void fOnEnterDetectVolume(object sender, tTriggerLogic.tTriggerEventArgs e)
	{
		if (e.Tripper.gameObject.CompareTag("Player"))
		{
			this.fSetAttackTarget(e.Tripper.gameObject);
			this.fGetStateMachine().fOnStateEvent(cOnPrinceEnterDetectionStateEvent);
		}
	}
	
	// exits the detect zone
	protected void fOnExitDetectVolume(object sender, tTriggerLogic.tTriggerEventArgs e)
	{
		// Checked before the tag test, so with this flag set, no exit changes the target.
		if (mKeepAttackTarget == true)
		{
			return;
		}
			
		if (e.Tripper.gameObject.CompareTag("Player"))
		{
			this.fSetAttackTarget(null);
			this.fGetStateMachine().fOnStateEvent(cOnPrinceLeaveDetectionStateEvent);
		}
	}
	
	// enters the attackable zone
	protected void fOnEnterAttackVolume(object sender, tAttackTriggerLogic.tAttackTriggerEventArgs e)
	{
		if (e.Tripper.gameObject.CompareTag("Player"))
		{	
			// check if this is the first attack volume the Prince is entering
			if (this.fGetCurrentAttack() == null)
			{
				// set the attack (Note: the assumption is that detectVolume received the OnEnter first!)
				this.fSetCurrentAttack(e.Attack);

				// try to transition to the attackable state
				bool transitioned = this.fGetStateMachine().fOnStateEvent(cOnPrinceEnterAttackableStateEvent);
				// Clearing the attack after a rejected transition lets a later entry into an
				// attack volume try again.
				if (transitioned == false)
				{
					// clear the attack
					this.fSetCurrentAttack(null);
				}
			}
		}
	}
	
	// enters the weapon zone
	protected void fOnEnterWeaponVolume(object sender, tTriggerLogic.tTriggerEventArgs e)
	{
		if (e.Tripper.gameObject.CompareTag("Player"))
		{								
			tAttack attack = this.fGetCurrentAttack();
			if (attack != null)
			{
				Vector2 knockback = attack.fGetKnockbackSpeed();
				
				// adjust knockback direction if it will make char move away from attacker
				if (knockback.x * this.fGetTransformComponent().forward.x <= 0)
				{
					knockback.x *= -1;
				}
				
				Vector3 newSpeed = new Vector3(knockback.x, knockback.y, 0f);
					
				// Damage comes from the stored attack, so weapon hits do nothing until an attack
				// volume has set one.
				tAttackContext attackContext = new tAttackContext(this.gameObject, attack.fGetDamageToGive(), newSpeed);
				e.Tripper.gameObject.SendMessage("fOnAttacked", attackContext, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/* Health */
	protected override void fOnHealthLoss(tAttackContext context)
	{
		base.fOnHealthLoss(context);
		
		// A zero or positive delta skips the flash; the base handler still runs first in every
		// case.
		if (context.mHealthDelta >= 0)
			return;
		
		// Resetting to zero restarts the fade in Update from full DamageColor.
		ColorChangeTime = 0f;
		renderer.material.color = DamageColor;
	}
	
	/* Volumes */
	protected virtual void fAssembleTriggers()
	{	
		// Add detect zone trigger components and hook up to events
		foreach (GameObject detectVolume in this.mDetectVolumes)
		{	
			// Adds the component when a volume lacks it, so every listed volume ends up with a
			// handler.
			tTriggerLogic detectVolumeLogic = tCharacterLogic.fGetComponentOrAddComponentIfMissing<tTriggerLogic> (detectVolume);
			detectVolumeLogic.OnTriggerEnterHandlers += fOnEnterDetectVolume;
			detectVolumeLogic.OnTriggerExitHandlers += fOnExitDetectVolume;
		}
		
		// Add attack volume components and hook up to events
		foreach (GameObject attackVolume in this.mAttackVolumes)
		{
			tAttackTriggerLogic attackVolumeLogic = tCharacterLogic.fGetComponentOrAddComponentIfMissing<tAttackTriggerLogic>(attackVolume); 
			attackVolumeLogic.OnAttackTriggerEnterHandlers += this.fOnEnterAttackVolume;
			
			// add the attack animation to the animation component
			tAttack attack = attackVolumeLogic.fGetAttack();
			if (attack != null)
			{
				// Registers each attack's clip on the animation component, so the clip from
				// fGetAttackAnimationClip is already present on it.
				tCharacterLogic.fAddAnimationClip(this.fGetAnimationComponent(), attack.fGetAnimationClip());
			}
		}
		
		// Add weapon volume components and hook up to events
		foreach (GameObject weaponVolume in this.mWeaponVolumes)
		{
			tTriggerLogic weaponVolumeLogic = tCharacterLogic.fGetComponentOrAddComponentIfMissing<tTriggerLogic>(weaponVolume);
			weaponVolumeLogic.OnTriggerEnterHandlers += this.fOnEnterWeaponVolume;
			// Weapons begin disarmed; only fSetWeaponEnabled turns forwarding on.
			weaponVolumeLogic.EventForwardingEnabled = false;
		}
	}
	
	protected virtual void fDisassembleTriggers()
	{
		// removed detect volume events
		foreach (GameObject detectVolume in this.mDetectVolumes)
		{	
			// Uses GetComponent without adding, so volumes whose component is gone are skipped.
			tTriggerLogic detectVolumeLogic = detectVolume.GetComponent<tTriggerLogic>();
			if (detectVolumeLogic != null)
			{
				detectVolumeLogic.OnTriggerEnterHandlers -= fOnEnterDetectVolume;
				detectVolumeLogic.OnTriggerExitHandlers -= fOnExitDetectVolume;
			}
		}
		
		// Remove attack volume events
		foreach (GameObject attackVolume in this.mAttackVolumes)
		{
			tAttackTriggerLogic attackVolumeLogic = attackVolume.GetComponent<tAttackTriggerLogic>();
			if (attackVolumeLogic != null)
			{
				attackVolumeLogic.OnAttackTriggerEnterHandlers -= this.fOnEnterAttackVolume;
			}
		}
		
		// Remove weapon volume events
		foreach (GameObject weaponVolume in this.mWeaponVolumes)
		{
			tTriggerLogic weaponVolumeLogic = weaponVolume.GetComponent<tTriggerLogic>();
			if (weaponVolumeLogic != null)
			{	
				weaponVolumeLogic.OnTriggerEnterHandlers -= this.fOnEnterWeaponVolume;
			}
		}
		
		// Release all listed volumes
		mDetectVolumes	= null; 
		mAttackVolumes	= null;		
		mWeaponVolumes	= null;
	}
	
	// accessors for derived classes
	protected List<GameObject> fGetDetectVolumes()
	{
		return this.mDetectVolumes;
	}
	
	protected List<GameObject> fGetAttackVolumes()
	{
		return this.mAttackVolumes;
	}
	
	protected List<GameObject> fGetWeaponVolumes()
	{
		return this.mWeaponVolumes;
	}
	
	
	/* Members */
	
	// handle to the prince that this slime is aware of
	protected GameObject fGetAttackTarget()
	{
		return this.mAttackTarget;
	}
	
	// NOTE: should only be called by volume handlers
	protected void fSetAttackTarget(GameObject attackTarget)
	{
		this.mAttackTarget = attackTarget;
	}
	
	// getter/setters for the current attack
	protected tAttack fGetCurrentAttack()
	{
		return this.mCurrentAttack;
	}
	
	protected void fSetCurrentAttack(tAttack attack)
	{
		this.mCurrentAttack = attack;
	}
	
	protected tNavigationAgentLogic fGetNavigationAgentLogic()
	{
		return this.mNavigationAgentLogic;
	}
	
	protected AnimationClip fGetAttackAnimationClip()
	{
		tAttack currentAttack = this.fGetCurrentAttack();
				
		// Returns null with a warning both when no attack is stored and when the attack has no
		// clip.
		if (currentAttack == null)
		{
			Debug.LogWarning("tSlimeCharacterLogic.fGetAttackAnimationClip - current attack is null! Returning null...");
			return null;
		}
		
		AnimationClip currentAttackAnimationClip = currentAttack.fGetAnimationClip();
		if (currentAttackAnimationClip == null)
		{
			Debug.LogWarning("tSlimeCharacterLogic.fGetAttackAnimationClip - current attack AnimationClip is null! Returning null...");
			return null;
		}
		
		return currentAttackAnimationClip;
	}
	
	/* Patrolling */
	protected void fOrientToNavigationNode(tNavigationNodeLogic nodeLogic)
	{
		if (nodeLogic == null)
		{
			Debug.LogWarning("tSlimeCharacterLogic.fOrientToNavigationNode - nodeLogic parameter is null! Aborting...");
			return;
		}
		
		// Orient slime onto plane defined by node's normal
		Transform transformComponent = this.fGetTransformComponent();
        Vector3 normal = nodeLogic.Normal;
		Vector3 right = transformComponent.right;
        // Crossing right with the node normal gives a forward that lies in the node's plane.
        // LookRotation then uses the normal as up, which stands the slime on that surface while
        // keeping its sideways axis.
        Vector3 desiredForward = Vector3.Cross(right, normal);
        transformComponent.rotation = Quaternion.LookRotation(desiredForward, normal);
	}
	
	protected bool fIsAttackTargetBehind()
	{
		GameObject attackTarget = this.fGetAttackTarget();
		Transform attackerTransform = this.fGetTransformComponent();
		Transform otherTransform = attackTarget != null ? attackTarget.GetComponent<Transform>() : null;
		
		if (attackerTransform != null && otherTransform != null)
		{
			Vector3 attackerForward = attackerTransform.forward;
        	Vector3 diff = otherTransform.position - attackerTransform.position;
			// A negative dot product means the target lies more than 90 degrees from the facing
			// direction. With no target, the method returns false.
			return Vector3.Dot(attackerForward, diff) < 0;
		}
		
		return false;
	}
	
	// handles garbage collection of slimes through drops of loot or not
	protected void fDoLootLogic()
	{
		tLootDropper dropper = GetComponent<tLootDropper>();
		if (dropper != null)
		{
			// Activates the dropper only once. The object survives while loot is pending, and a
			// later call destroys it after Pending clears.
			if (!dropper.Triggered)
			{
				dropper.fActivate();
			}
			
			if (!dropper.Pending)
			{
				Destroy(this.gameObject);
			}
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
		
	/* Helpers */
	protected static List<GameObject> fGetVolumesContaining(List<GameObject> sourceVolumes, GameObject targetVolume)
	{
		// extract all the collider volumes that contain the target
		List<GameObject> containingVolumes = new List<GameObject>();
		// Each source volume needs a tTriggerLogic, because fContains is called on the result of
		// GetComponent without a null check.
		foreach (GameObject sourceVolume in sourceVolumes)
		{
			tTriggerLogic sourceLogic = sourceVolume.GetComponent<tTriggerLogic>();
			if (sourceLogic.fContains(targetVolume) == true)
			{
				containingVolumes.Add(sourceVolume);
			}
		}
		return containingVolumes;
	}
	
	
	/* Private Member Functions */
	private GameObject fFindWeaponVolume(AnimationEvent e)
	{
		// find the weapon
		String weaponName = e.stringParameter;
		// A null or empty name returns null; with duplicate names, the first match in list order
		// wins.
		if (String.IsNullOrEmpty(weaponName) == false)
		{
			foreach(GameObject weaponVolume in this.mWeaponVolumes)
			{
				if (weaponVolume.name == weaponName)
				{
					return weaponVolume;
				}
			}
		}
		return null;
	}
	
	private bool fFindWeaponEnable(AnimationEvent e)
	{
		// Any nonzero intParameter, negative values included, enables the weapon.
		return !(e.intParameter == 0);
	}
}
