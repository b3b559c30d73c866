/*
 * Drives a flying slime enemy that either flies along a tPath or drifts sideways in a rising and
 * falling wave, and handles how it dies. Start picks the movement coroutine. fFollowPath or the
 * end of a path can swap one movement coroutine for another. fSetDeath stops all coroutines and
 * runs either a spiral crash or a pop. The pop hides the mesh, plays effects, waits a second,
 * raises OnBatDead and destroys the object. Separately, bMarkedForDeath lets Update remove a bat
 * once it is off screen, and bAlive makes the death sequence start only once.
 */
using UnityEngine;
using System.Collections;

public class tSlimeBatLogic : tSlimeCharacterLogic {

    /// <summary>
    /// Raised right before the object is destroyed, either by Update for a marked bat or at the end
    /// of fPopCoroutine.
    /// </summary>
    public event System.EventHandler<System.EventArgs> OnBatDead;

    public float mFlightSpeed = 1.0f;
    public float mFlightWaveSize = 1.5f;
    public bool mFlightRandomizeStartHeight = true;
    /// <summary>
    /// Horizontal distance after which free flight marks the bat for removal; zero or less turns
    /// the limit off.
    /// </summary>
    public float mFlightDistanceLimit = 30.0f;
	public LayerMask mWallLayer;

    public Animation mSlimeBatAnimation;
    public AudioSource mSlimeBatAudioSource;
    public Collider mCollider;
    
    public AnimationClip mIdle;
    public AnimationClip mIntoFly;
    public AnimationClip mFly;
    public AnimationClip mDeathSpiral;

    public AudioClip mClipAttack;
    public AudioClip mClipDeath;
    public AudioClip mClipFlight;
    public AudioClip mClipKnockback;
    public AudioClip mClipHitSword;
    
    public bool mFollowPath;
    public tPath mPathToFollow;
    public bool mLoopOnPath;
    public bool mTeleportOnLoop;
    public bool mIgnoreCollision;
    public bool mDestroyAtEndOfPath;
    public bool mDestroySilently;
	public float mPathTime = 5;
    
    public ParticleSystem mParticleDeath;

    private float iInitialY;
    private bool bAlive = true;
    private bool bMarkedForDeath;

    private const float kCrashAngleSpeed = 2f;
    private const float kCrashDistanceLimit = 5.0f; // how many units of travel until death when crashing into wall

    /// <summary>
    /// The bAlive guard makes repeated calls do nothing. StopAllCoroutines halts path or flight
    /// movement so it cannot fight the crash or pop that follows.
    /// </summary>
    public void fSetDeath(bool doCrash) {
        if(bAlive) {
            bAlive = false;

            StopAllCoroutines();

            if(doCrash) {
                StartCoroutine(fSpiralCrashCoroutine());
            } else {
                StartCoroutine(fPopCoroutine());
            }
        }        
    }

    public void fMarkForDeath() {
        bMarkedForDeath = true;
    }

    /// <summary>
    /// A null path is ignored. Otherwise the current movement or death coroutine is replaced by
    /// path following.
    /// </summary>
    public void fFollowPath(tPath pathToFollow) {
        if(pathToFollow != null) {
            StopAllCoroutines();
            StartCoroutine(fSlimeBatFollowPath(pathToFollow));                
        }
    }

    protected override void Start() {
        base.Start();
        
		mSlimeBatAnimation.Play(mFly.name);
        iInitialY = transform.position.y;
        
        // Flight moves only along x using transform.forward.x, so the bat is snapped to face
        // exactly +x or -x based on the sign of its clamped yaw.
        if(tComponent.fClampAngle(transform.eulerAngles.y) < 0.0f) {
            transform.forward = Vector3.right;
        } else {
            transform.forward = Vector3.left;
        }

        if(mFollowPath) {
            StartCoroutine(fSlimeBatFollowPath(mPathToFollow));
        } else {
            StartCoroutine(fSlimeBatFlight());
        }
    }

    protected override void Update() {
        base.Update();

        // Unmarked bats need no cleanup. A marked bat keeps moving until its collider bounds leave
        // the camera view, so it never vanishes on screen. With no camera controller it is removed
        // at once.
        if(!bMarkedForDeath) {
            return;
        }

        tCameraController cameraController = tGame.Instance.CameraLogic;

        if(cameraController != null) {
            if(!cameraController.fIsVisible(mCollider.bounds)) {
                StopAllCoroutines();
        
                if(OnBatDead != null) {
                    OnBatDead(this, new System.EventArgs());
                }
                
                Destroy(gameObject);
            }
        } else {
            StopAllCoroutines();
        
            if(OnBatDead != null) {
                OnBatDead(this, new System.EventArgs());
            }
            
            Destroy(gameObject);
        }
    }
    
    // on attack
    protected override void OnCollisionEnter(Collision c) {
        // Dead or dying bats play no attack sound and skip the base collision handling.
        if(!bAlive) {
            return;
        }

        // play hit sound
        if(mClipAttack != null) {
            AudioSource.PlayClipAtPoint(mClipAttack, transform.position); 
        }
        
        base.OnCollisionEnter(c);
    }
    
    protected override void fOnHealthZero(tAttackContext context) {
        base.fOnHealthZero(context);

        fSetDeath(true);

         // play hit sound
        if(mClipHitSword != null) {
            AudioSource.PlayClipAtPoint(mClipHitSword, transform.position, cAnimationBlendDefault); 
        }

        if(mClipKnockback != null) {
            AudioSource.PlayClipAtPoint(mClipKnockback, transform.position, 0.5f);  
        }
    }

    // Callback for when collided with enemy King
    private void fOnKingCollision(System.Object sender) {
        StartCoroutine(fPopCoroutine());
    }

	private IEnumerator fSlimeBatFollowPath(tPath pathToFollow) {

        // time2 is the wave phase in 0..1. It starts at a random value so several bats on the same
        // path do not bob in step.
        float time = 0, time2 = Random.Range(0f, 1f);
        bool firstNode = true, looped = false, upward = true;
        float newY = 0;
        Vector3 startPosBat = transform.position;
        Quaternion startRotBat = transform.rotation;
        Transform[] nodeList = pathToFollow.pNodeList;
        float pathTotalLength = pathToFollow.pTotalLength;
        float normalizedDist = 1.0f;

        // Runs while alive, and either forever when looping or for exactly one pass otherwise.
        while(bAlive && (mLoopOnPath || (!mLoopOnPath && !looped))) {
            foreach(Transform t in nodeList) {
                // The first node is not flown to. The bat is placed on it directly, and on
                // teleport loops the wave phase is re-randomised.
                if(firstNode) {
                    firstNode = false;
                    transform.position = startPosBat = t.position;
                    transform.rotation = startRotBat = t.rotation;
                    if(mTeleportOnLoop) {
                        time2 = Random.Range(0f, 1f);
                    }
                } else {
                    // Segment duration in seconds is this segment's share of the total path length
                    // times mPathTime. For example, a 10-unit segment on a 50-unit path with
                    // mPathTime 5 gives 1 second, so time gains deltaTime each frame.
                    normalizedDist = (t.position - transform.position).magnitude / pathTotalLength;
					normalizedDist = normalizedDist * mPathTime;
                    time = 0.0f;
                    // The current wave offset is removed so the lerp starts from the un-waved
                    // line; otherwise the offset would add up from segment to segment.
                    startPosBat = transform.position - new Vector3(0.0f, newY, 0.0f);
                    startRotBat = transform.rotation;
                    
                    while(time < 1.0f) {
                        if(mFlightWaveSize > 0.0f) {
                            if(upward) {
                                time2 += Time.deltaTime;
                            } else {
                                time2 -= Time.deltaTime;
                            }
                            
                            // The phase ping-pongs between 0 and 1 and flips direction at each
                            // end, so one full bob takes two seconds. With wave size 1.5, phase 0
                            // gives -1.5, 0.5 gives 0 and 1 gives +1.5.
                            time2 = Mathf.Clamp(time2, 0.0f, 1.0f);
                            newY = Mathf.SmoothStep(-mFlightWaveSize, mFlightWaveSize, time2);
                            
                            if(time2 == 0.0f) {
                                upward = true;
                            } else if(time2 == 1.0f) {
                                upward = false;
                            }
                        }
                        
                        Vector3 newPosition = Vector3.Lerp(startPosBat, t.position, time);
                        newPosition.y += newY;
                        
                        transform.position = newPosition;
                        transform.rotation = Quaternion.Lerp(startRotBat, t.rotation, time);
                        time += Time.deltaTime / normalizedDist;
                        
                        yield return null;
                    }
                }
            }
            
            // fSetDeath clears bAlive, so the while loop ends and the switch to free flight below
            // is skipped.
            if(mDestroyAtEndOfPath) {
                fSetDeath(false);
            }
            
            // With teleport, the next pass snaps back to the first node. Without it, the bat flies
            // from the last node to the first as an ordinary segment.
            if(!mLoopOnPath) {
                looped = true;
            } else if(mTeleportOnLoop) {
                firstNode = true;
            }

            yield return null;
        } // end while

        // after bat streams once through its path, if not destroyed / setup to not follow path, 
        // then go into flight mode
        if(bAlive && !mLoopOnPath && !mDestroyAtEndOfPath) {
            // Free flight waves around the height the path left the bat at, not its spawn height.
            iInitialY = transform.position.y;
            mFollowPath = false;
            StartCoroutine(fSlimeBatFlight());
        }
	}

    private IEnumerator fSlimeBatFlight() {
        float newX;
        float newY = iInitialY;
        
        float time = 0.5f;
        bool upward = true;
        float newSpeed = 0.0f, newDistance = 0.0f;
        
        if(mFlightRandomizeStartHeight) {
            time = Random.Range(0f, 1f);
        }

        // Flight stops once a wall-layer collider lies within 0.5 units, unless collisions are
        // ignored, or once mFollowPath is set. Then the bat pops.
        while((mIgnoreCollision || (!mIgnoreCollision && Physics.OverlapSphere(transform.position, 0.5f, mWallLayer).Length == 0)) && (!mFollowPath)) {
            if(mFlightWaveSize > 0.0f) {
                if(upward) {
                    time += Time.deltaTime;
                } else {
                    time -= Time.deltaTime;
                }
                
                time = Mathf.Clamp(time, 0.0f, 1.0f);
                newY = iInitialY + Mathf.SmoothStep(-mFlightWaveSize, mFlightWaveSize, time);
                
                if(time == 0.0f) {
                    upward = true;
                } else if(time == 1.0f) {
                    upward = false;
                }
            }
            
            // Only x changes with speed, and z is kept fixed, so the bat stays in its plane.
            newSpeed = mFlightSpeed * Time.deltaTime;
            newX = transform.position.x + transform.forward.x * newSpeed;
            
            transform.position = new Vector3(newX, newY, transform.position.z);
            
            if(mFlightDistanceLimit > 0.0f) {
                // Marking does not stop the flight. For example, at speed 1 and limit 30 the bat
                // is marked after about 30 seconds, and Update removes it once it is off screen.
                newDistance += Mathf.Abs(transform.forward.x * newSpeed);
                
                if(newDistance > mFlightDistanceLimit) {
                    bMarkedForDeath = true;
                }
            }
            
            yield return null;
        }
                  
        fSetDeath(false);
    }

    private IEnumerator fSpiralCrashCoroutine() {           
        if(mCollider != null) {
            // Disabling the collider keeps the falling bat from being hit again or hitting
            // anything.
            mCollider.enabled = false;
        } 

        mSlimeBatAnimation.CrossFade(mDeathSpiral.name, cAnimationBlendDefault, PlayMode.StopSameLayer);
        // The clip loops so the spin lasts however long the fall takes.
        mDeathSpiral.wrapMode = WrapMode.Loop;
        
        // Adjust bat flying direction
        float accumulatedCrashDistance = 0.0f;
        
        while(Physics.OverlapSphere(transform.position, 0.5f, mWallLayer).Length == 0) {
            // Each frame the heading turns toward straight down at 2 radians per second. The right
            // axis is chosen from the side the bat faces, and up is rebuilt by a cross product so
            // LookRotation gets a steady frame.
            Vector3 fxgForward = Vector3.RotateTowards(transform.forward, Vector3.down, 2.0f * Time.deltaTime, 1f);
            Vector3 fxgRight = Vector3.Dot(fxgForward, Vector3.right) < 0f ? Vector3.forward : Vector3.back;
            Vector3 fxgUp = Vector3.Normalize(Vector3.Cross(fxgForward, fxgRight));
            
            transform.rotation = Quaternion.LookRotation(fxgForward, fxgUp);
            transform.position += (transform.forward * mFlightSpeed * Time.deltaTime);
            
            accumulatedCrashDistance += (mFlightSpeed * Time.deltaTime);

            // The fall ends at a wall or after 5 units of travel, which is 5 seconds at speed 1.
            if(accumulatedCrashDistance >= 5.0f) {
                break;
            }

            yield return null;
        }

        // Whichever way the fall ends, the bat then pops.
        StartCoroutine(fPopCoroutine());
    }
    
    // when the bat hits an enemy in the air or on the ground, it despawns with sound and particle animation
    private IEnumerator fPopCoroutine() {
        if(mCollider != null) {
            mCollider.enabled = false;
        }
        
        // mDestroySilently skips only the particles and the death sound. The bat is still hidden,
        // reported and destroyed.
        if(mParticleDeath != null && !mDestroySilently) {
            mParticleDeath.transform.position =  transform.position;
            mParticleDeath.Simulate(0.01f);
            mParticleDeath.Play();
        }
        
        if(mSlimeBatAudioSource != null && mSlimeBatAudioSource.isPlaying) {
            mSlimeBatAudioSource.Stop();
        }
        
        if(mClipDeath != null && !mDestroySilently) {
            AudioSource.PlayClipAtPoint(mClipDeath, transform.position, 1.0f);
        }

        // disable the mesh renderer for the bat, then wait until the particles have dissipated
        SkinnedMeshRenderer batMesh = GetComponentInChildren<SkinnedMeshRenderer>();
        if(batMesh != null) {
            batMesh.enabled = false;
        }
        
        yield return new WaitForSeconds(1.0f);

        // Listeners hear of the death before the object is gone.
        if(OnBatDead != null) {
            OnBatDead(this, new System.EventArgs());
        }
        
        Destroy(gameObject);
    }
}
