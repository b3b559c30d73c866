/*
 * Keeps a ring of fireball projectiles circling a followed transform and fires them outward on a
 * button press. fConfigure must run before Start, which spawns the ring. Update then tracks the
 * target, spins each fireball and refills emptied slots after a cooldown. fReceiveButtonInput
 * detaches and launches every remaining fireball and removes this component, and Update does the
 * same once no slot holds a fireball.
 */
using UnityEngine;

public class tBurstAbility : tAbility
{
	const string cFireballPrefabPath = "FireballProjectile";
	const float cFireballRespawnTime = 1f;

	Transform mEntityToFollow;
	
	/// <summary>
	/// Loaded from Resources on the first Start and shared by every instance.
	/// </summary>
	static GameObject mFireballTemplate = null;
	
	GameObject[] mFireballs = null;
	
	/// <summary>
	/// Per-slot respawn countdowns, held at the respawn time while the slot is occupied.
	/// </summary>
	float[] mFireballTimers = null;
	
	float mCurrentDegrees;

	uint mNumFireballs;
	
	float mRotateSpeed; // degrees per sec
	
	float mLaunchSpeed;
	
	int mDamage;
	
	float mRadius;
	
	public void fConfigure(Transform entityToFollow, uint numFireballs, float rotateSpeed, float launchSpeed, int damage, float radius) {
		mEntityToFollow = entityToFollow;
		mNumFireballs = numFireballs;
		mRotateSpeed = rotateSpeed;
		mLaunchSpeed = launchSpeed;
		mDamage = damage;
		mRadius = radius;
	}

	public override bool fReceiveButtonInput() {
		Vector3 center = transform.position;

		foreach(GameObject fireball in mFireballs) {
			if(fireball == null) {
				continue;
			}

			// Unparented so the launched fireball no longer follows this root.
			fireball.transform.parent = null;

			Transform childTransform = fireball.transform;

			Rigidbody body = fireball.GetComponent<Rigidbody>();

			// Velocity scales with distance from the center: at radius 1 and launch speed 4 the
			// fireball leaves at 4 units per second.
			Vector3 awayFromCenter = childTransform.position - center;
			body.velocity = awayFromCenter * mLaunchSpeed;

            tProjectileLogic projectileLogic = fireball.GetComponent<tProjectileLogic>();
            projectileLogic.fSetLifetime(3f);
		}
		// fireballs will destroy themselves when they hit an object or their time limit is reached
		Destroy(this);

		return false;	// capture the button so that no other abilities affect player input
	}
	
	private void Start() {
		if(mFireballTemplate == null) {
			mFireballTemplate = Resources.Load(cFireballPrefabPath, typeof(GameObject)) as GameObject;
		}

		Transform transform = this.transform;
		transform.position = mEntityToFollow.position;
		
		// Even angular gap between slots, e.g. 5 fireballs give 72 degrees.
		float spacing = 360f / mNumFireballs;
		
		mCurrentDegrees = 0;
		mFireballs = new GameObject[mNumFireballs];
		mFireballTimers = new float[mNumFireballs];
		
		for(uint iFireball = 0 ; iFireball < mNumFireballs ; iFireball++) {
			mFireballs[iFireball] = fCreateNewFireball(iFireball, spacing);
			mFireballTimers[iFireball] = 0;
		} // end for
	}
	
	private void Update() {
		Transform transform = this.transform;
		transform.position = mEntityToFollow.position;
		
		bool allGone = true;
		
		mCurrentDegrees += mRotateSpeed * Time.deltaTime;
		
		if(mCurrentDegrees > 360f) {
			mCurrentDegrees -= 360f;
		}
		
		for(uint iFireball = 0 ; iFireball < mNumFireballs ; iFireball++) {			
			GameObject fireball = mFireballs[iFireball];
			
			// A slot respawns once its timer, reset to one second while occupied, runs out. Slots
			// still waiting are skipped and don't count as present, so if every slot is empty and
			// waiting, the component destroys itself without respawning.
			if(fireball == null) {
				// count down until respawn
				mFireballTimers[iFireball] -= Time.deltaTime;

				if(mFireballTimers[iFireball] <= 0) {
					float spacing = 360f / mNumFireballs;
					mFireballs[iFireball] = fireball = fCreateNewFireball(iFireball, spacing);
				} else {
					continue;
				}
			} else {
				// reset cooldown
				mFireballTimers[iFireball] = cFireballRespawnTime;
			}

			fireball.transform.RotateAround(transform.position, Vector3.forward, mRotateSpeed * Time.deltaTime);
			
			allGone = false;
		}
		
		if(allGone) {
			Destroy(this);
		}
	}

	private GameObject fCreateNewFireball(uint iPosition, float spacing) {
		Transform transform = this.transform;

		GameObject fireball = Instantiate(mFireballTemplate) as GameObject;
		fireball.transform.parent = transform;
		// Placed above the root at mRadius, then swung around the z axis to its slot angle; slot 2
		// of 5 at mCurrentDegrees 30 lands at 30 + 144 = 174 degrees.
		fireball.transform.localPosition = Vector3.up * mRadius; 
		fireball.transform.localScale = Vector3.one;

		fireball.transform.RotateAround(
			transform.position,
			Vector3.forward,
			mCurrentDegrees + (spacing * iPosition));
		
		tProjectileLogic projectileLogic = fireball.GetComponent<tProjectileLogic>();

		// The attack is credited to this root object, with a zero vector.
		tAttackContext attackContext = new tAttackContext(gameObject, mDamage, Vector3.zero);
		projectileLogic.fSetAttackContext(attackContext);
		
		return fireball;
	}
}
