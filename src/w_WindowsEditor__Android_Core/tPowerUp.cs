/*
 * A one-shot pickup that a spawner creates and sets up through fSetPowerUp, fSetSpawner and, for
 * Plushkin, fSetFlyingMachineGroup. Only the loader visual that matches mPowerUp is shown. When an
 * object carrying tPrinceLogic enters the trigger, it starts the matching ability on the scene's
 * tRoyalAbilityController, plays the despawn clip and an optional sound, and hides the visual once
 * the animation stops. Its destruction enables its spawner again.
 */
using System.Collections;
using UnityEngine;

public class tPowerUp : MonoBehaviour
{
    /// <summary>
    /// Clip names passed to Animation.Play: mActive when a visual is shown, mDespawn on pickup.
    /// </summary>
    private const string mActive = "PowerUp_ActiveIdle";
    private const string mActiveIdle = "ActiveParticles";

    private const string mDespawn = "PowerUp_Despawn";

    /// <summary>
    /// Picks which loader, ability and sound are used; Plushkin uses the flying machine fields.
    /// </summary>
    public enum PowerUp
    {
        Sword,
        Plushkin,
        King,
        Queen
    };

    [SerializeField]
    tPowerUpLoader mFlyingMachinePowerUp;

    [SerializeField]
    tPowerUpLoader mKingPowerUp;

    [SerializeField]
    tPowerUpLoader mQueenPowerUp;

    [SerializeField]
    tPowerUpLoader mSwordPowerUp;

    [SerializeField]
    AudioClip mFlyingMachineSpawnSFX;

    [SerializeField]
    AudioClip mKingSpawnSFX;

    [SerializeField]
    AudioClip mQueenSpawnSFX;

    [SerializeField]
    AudioClip mSwordSpawnSFX;

    /// <summary>
    /// Stays Sword, the first enum value, until fSetPowerUp is called.
    /// </summary>
    PowerUp mPowerUp;

    tPowerUpSpawner mMySpawner;
    /// <summary>
    /// Never reset in this class, so after the first pickup every later entry is ignored.
    /// </summary>
    bool mHasBeenTriggered = false;

    tRoyalAbilityController mRoyalAbilityController;
    tFlyingMachineGroup mFlyingMachineGroup;

    public void OnTriggerEnter(Collider mPotentialPlayer)
    {
        // The GetComponent result is used as a bool, so colliders without tPrinceLogic are
        // ignored.
        if (mPotentialPlayer.GetComponent<tPrinceLogic>() && !mHasBeenTriggered)
        {
			mHasBeenTriggered = true;
			switch(mPowerUp)
			{
				case PowerUp.Sword:
					mRoyalAbilityController.fActivateSwordAbility();
					// Each case starts its ability and then registers this GameObject with the
					// controller as the pickup, before the despawn clip plays.
					mRoyalAbilityController.fSetPowerUpPickup(this.gameObject);
					mSwordPowerUp.GetComponentInChildren<Animation>().Play(mDespawn);
					if(mSwordSpawnSFX != null)
					{
						AudioSource.PlayClipAtPoint(mSwordSpawnSFX, transform.position, 0.4f);
					}
					break;

				case PowerUp.Plushkin:
					mRoyalAbilityController.fActivatePlushkinAbility(mFlyingMachineGroup);
					mRoyalAbilityController.fSetPowerUpPickup(this.gameObject);
					mFlyingMachinePowerUp.GetComponentInChildren<Animation>().Play(mDespawn);
					if(mFlyingMachineSpawnSFX != null)
					{
						AudioSource.PlayClipAtPoint(mFlyingMachineSpawnSFX, transform.position, 0.4f);
					}
					break;

				case PowerUp.King:
					mRoyalAbilityController.fActivateKingAbility(this.transform.position);
					mRoyalAbilityController.fSetPowerUpPickup(this.gameObject);
					mKingPowerUp.GetComponentInChildren<Animation>().Play(mDespawn);
					if(mKingSpawnSFX != null)
					{
						AudioSource.PlayClipAtPoint(mKingSpawnSFX, transform.position, 0.4f);
					}
					break;

				case PowerUp.Queen:
					mRoyalAbilityController.fActivateQueenAbility(this.transform.position);
					mRoyalAbilityController.fSetPowerUpPickup(this.gameObject);
					mQueenPowerUp.GetComponentInChildren<Animation>().Play(mDespawn);
					if(mQueenSpawnSFX != null)
					{
						AudioSource.PlayClipAtPoint(mQueenSpawnSFX, transform.position, 0.4f);
					}
					break;
			}

			// Hiding waits for the despawn clip; the GameObject itself is not destroyed here.
			StartCoroutine(fWaitForAnimation());
        }
    }

    /// <summary>
    /// Shows the visual at once; Start later shows the same visual again.
    /// </summary>
    public void fSetPowerUp(PowerUp newPowerUp)
    {
        mPowerUp = newPowerUp;
        fSetPowerUpEnabled(true);
    }

    public void fSetSpawner(tPowerUpSpawner newSpawner)
    {
        mMySpawner = newSpawner;
    }

    public void fSetFlyingMachineGroup(tFlyingMachineGroup newFlyingMachineGroup)
    {
        mFlyingMachineGroup = newFlyingMachineGroup;
    }

    public tPowerUpSpawner fGetPowerUpSpawner()
    {
        return mMySpawner;
    }

    protected void Start()
    {
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, 0);
        // Finds the controller here, so a pickup triggered before Start has run would have no
        // controller to call.
        mRoyalAbilityController = FindObjectOfType(typeof(tRoyalAbilityController)) as tRoyalAbilityController;
        fSetPowerUpEnabled(true);
    }

    protected void OnDestroy()
    {
        // Needs fSetSpawner to have been called. A spawner in auto-spawn mode reacts by creating a
        // new pickup.
        mMySpawner.fSetSpawnerEnabled(true);
        StopAllCoroutines();
    }

    /// <summary>
    /// Only the loader that matches mPowerUp is toggled; the other three stay as they are.
    /// Disabling only deactivates it.
    /// </summary>
    private void fSetPowerUpEnabled(bool enable)
    {
        switch(mPowerUp)
        {
            case PowerUp.Sword:
                mSwordPowerUp.gameObject.SetActive(enable);
                if(enable)
                {
                    mSwordPowerUp.GetComponentInChildren<Animation>().Play(mActive);

                    ParticleSystem[] mPowerUpAnimations = mSwordPowerUp.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem mPowerUpAnimation in mPowerUpAnimations)
                    {
                        mPowerUpAnimation.Play();
                    }
                }

                break;
            case PowerUp.Plushkin:
                mFlyingMachinePowerUp.gameObject.SetActive(enable);
                if(enable)
				{
					mFlyingMachinePowerUp.GetComponentInChildren<Animation>().Play(mActive);

					ParticleSystem[] mPowerUpAnimations = mFlyingMachinePowerUp.GetComponentsInChildren<ParticleSystem>();
					foreach (ParticleSystem mPowerUpAnimation in mPowerUpAnimations)
					{
						mPowerUpAnimation.Play();
					}
				}
                
                break;
            case PowerUp.King:
                mKingPowerUp.gameObject.SetActive(enable);
                if(enable)
				{
					mKingPowerUp.GetComponentInChildren<Animation>().Play(mActive);

					ParticleSystem[] mPowerUpAnimations = mKingPowerUp.GetComponentsInChildren<ParticleSystem>();
					foreach (ParticleSystem mPowerUpAnimation in mPowerUpAnimations)
					{
						mPowerUpAnimation.Play();
					}
				}
                
                break;
            case PowerUp.Queen:
                mQueenPowerUp.gameObject.SetActive(enable);
                if(enable)
				{
					mQueenPowerUp.GetComponentInChildren<Animation>().Play(mActive);

					ParticleSystem[] mPowerUpAnimations = mQueenPowerUp.GetComponentsInChildren<ParticleSystem>();
					foreach (ParticleSystem mPowerUpAnimation in mPowerUpAnimations)
					{
						mPowerUpAnimation.Play();
					}
				}
                
                break;
            default:
                break;
        }
    }

    IEnumerator fWaitForAnimation()
    {
        // Polls once per frame the first Animation found on this object or its children, then
        // hides the visual once that animation stops playing.
        while (gameObject.GetComponentInChildren<Animation>().isPlaying)
        {
            yield return null;
        }

        fSetPowerUpEnabled(false);
    }
}
