/*
 * Runs a bubble obstacle that knocks the player down on touch and dies after a set number of hits.
 * Start makes the collider a trigger and caches the bubble renderer, and Update scrolls that
 * renderer's texture vertically. Each time the player enters, the bubble ragdolls them, counts a
 * hit and raises OnBubbleHit until the count reaches mHits. Then fSetDeath swaps the particles,
 * turns off the collider and raises OnBubbleDeath.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("SceneScripts/Props/tPlushkinBubble")]
public class tPlushkinBubble : tComponent {
    public event EventHandler<EventArgs> OnBubbleHit;
    public event EventHandler<EventArgs> OnBubbleDeath;

    public GameObject mPlushkinBubble;
    public GameObject mPlushkinMesh;
    public GameObject HitSparkles;
    public AnimationClip mAnimBubbleIdle;
    public AnimationClip mAnimHit;
    public AudioClip mClipHit;
    public AudioClip mClipDeath;

    public ParticleSystem mParticleIdle;
    public ParticleSystem mParticleDeath;

    public int mHits = 3;
    /// <summary>
    /// Seconds per offset unit, since the offset grows by deltaTime divided by this; 0.5 gives two
    /// units a second.
    /// </summary>
    private float scrollSpeed = 0.5f;
    private float scrollOffset = 0.0f;
    private int mHitsTaken;

    private bool mAlive = true;
    private bool invulnerablePeriod;

    private MeshRenderer mPlushkinBubbleRenderer;

    protected override void Start() {
        base.Start();
        if (collider != null) {
            collider.isTrigger = true;
        }

        mPlushkinBubbleRenderer = mPlushkinBubble.GetComponent<MeshRenderer>();
        mParticleIdle.Play();
    }

    protected void Update() {
        if (mPlushkinBubbleRenderer != null && mPlushkinBubbleRenderer.enabled) {
            mPlushkinBubbleRenderer.material.SetTextureOffset("_MainTex", new Vector2(0, scrollOffset));
            scrollOffset += Time.deltaTime / scrollSpeed;
        }
    }

    public void fSetDeath() {
        mAlive = false;
        AudioSource.PlayClipAtPoint(mClipDeath, transform.position, 1.0f);

        mParticleIdle.enableEmission = false;
        mParticleDeath.Simulate(0.01f);
        mParticleDeath.Play();

        // Turning off the collider stops further trigger entries, as well as the mAlive check.
        collider.enabled = false;

        if (OnBubbleDeath != null) {
            OnBubbleDeath(this, new EventArgs());
        }
    }

    protected void OnTriggerEnter(Collider info) {
        if (!mAlive) {
            return;
        }

        PlayerCollider other = info.gameObject.GetComponentInChildren<PlayerCollider>();

        if (other != null) {
            // Pushes the player away from the bubble's centre with a strong downward pull: a unit
            // direction plus (0, -3, 0).
            Vector3 hitVector = other.transform.position - transform.position;
            other.PlayerController.mPlayerRagdoll.fSetKinematic(false);
            other.PrinceLogic.fMakeFall();
            other.PlayerController.mPlayerRagdoll.fSetVelocity(hitVector.normalized + Vector3.down * 3.0f);
        }
            

        // The knockback above happens on every live touch, but counting a hit depends on
        // invulnerablePeriod.
        if (other != null && !invulnerablePeriod) {
            invulnerablePeriod = true;

            Vector3 effectPosition = transform.position;
            Instantiate(HitSparkles, effectPosition, Quaternion.Euler(0, 0, 0));

            mHitsTaken += 1;

            // With mHits 3, the first two hits play the hit sound and raise OnBubbleHit, and the
            // third kills the bubble. Later touches return early because mAlive is false.
            if (mHitsTaken < mHits) {
                if (mClipHit != null) {
                    AudioSource.PlayClipAtPoint(mClipHit, transform.position, 1.0f);
                }

                if (OnBubbleHit != null) {
                    OnBubbleHit(this, new EventArgs());
                }
                StartCoroutine(fInvulnerablePeriodRoutine());
            } else if (mHitsTaken == mHits) {
                fSetDeath();
                StartCoroutine(fInvulnerablePeriodRoutine());
            }
        }
    }

    /// <summary>
    /// Clears the flag on its first step, which StartCoroutine runs at once, so the next touch can
    /// count again.
    /// </summary>
    IEnumerator fInvulnerablePeriodRoutine() {
        invulnerablePeriod = false;
        yield break;
    }
}
