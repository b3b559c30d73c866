using UnityEngine;

/* The base class for all character logic. It contains basic components that the designers pick if they know what they're doing. The purpose
 * being this class is to be extensible. It provides sufficient GameObject awareness for a Unity3d gameplay programmer to modify its behavior
 * several times over without actually modifying its interface. The karate principle: Leverage you enemies knowledge against him. If your 
 * enemy knows how to fly a plane and now it knows how to fly a glider, you should be one up. */
[RequireComponent(typeof(Transform))]
[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Collider))]
public class tCharacterLogic : MonoBehaviour
{
	//------------------------------------------------PUBLIC MEMBER CONSTANTS-----------------------------------------------
	/* Animation events defined to change the state of something in this class. For instance, consider a knife that must be thrown
	 * and a knife that must be drawn. In animation, they are the same, but in game terms they are not because one looks to hit a projectile lift
	 * and the other looks to determine whether what it hit is a valid target. Both have different sets of animation events to callback on, 
	 * but while in animation a state animating they are trusted to be different states. You'll have to set up the state machine to do what
	 * you want. If transition conditions fail enemies might just stand around confused. */
	protected const string cOnAnimationCompleteStateEvent = "OnAnimationComplete";	// For animations that need to move onto the next state after finishing an animation. 

	// Health event states, enemies would call these on their targets' tCharacterState. 
	protected const string cOnHealthLossStateEvent = "OnHealthLoss";	// Equivalent to animation complete, but for gameplay.
	protected const string cOnHealthZeroStateEvent = "OnHealthZero";	// Used for instance to warp to damage sequences when player is 0. Using OnHealthLoss for this purpose is ok, 
																		// you just don't get a distinction between a death state and a non death state when you lose all of your health.

	// Animation blend factors. In case the default value is too noticeable a transition between animation states or is not noticeable enough.
	protected const float cAnimationBlendNone = 0.0f;
	protected const float cAnimationBlendDefault = 0.2f;
	//----------------------------------------------------------------------------------------------------------------------

	/* Private Members. cached so we don't mess with game performance (assuming it happens in critical sections). Depending on the script we our care less about these cached
	 * values and more about their availability and not being null. */
	//---------------------------------------------PRIVATE MEMBER ATTRIBUTES----------------------------------------------
	// All character logic runs on a state machine
	private tStateMachine2 mStateMachine;

	// Components assumed to be there with no knowledge of how it got there or when the user will delete it. Sloppy code, but is optimal in that we can assume the presence and quit testing
	// for it being null.

	// optimal, but sloppy component bindings. 
	private Transform mTransformComponent;
	private Collider mColliderComponent;
	private Animation mAnimationComponent;
	private AudioSource mAudioSourceComponent;
	//--------------------------------------------------------------------------------------------------------------------
	
	/* MONOBEHAVIOR ATTRIBUTES */
	//----------------------------------------------_MONOBEHAVIOR ATTRIBUTES----------------------------------------------
	protected virtual void Awake()
	{
		mTransformComponent = GetComponent<Transform>();
		mColliderComponent = GetComponent<Collider>();
		mAnimationComponent = GetComponent<Animation>();
		mAudioSourceComponent = GetComponent<AudioSource>();
		
		fAssembleAudio();
		fAssembleAnimations();
		fAssembleStateMachine();
	}
	
	protected virtual void OnDestroy()
	{
		fDisassembleStateMachine();
		fDisassembleAnimations();
		fDisassembleAudio();
		
		mAudioSourceComponent = null;
		mAnimationComponent = null;
		mColliderComponent = null;
		mTransformComponent = null;
	}
	
	protected virtual void OnEnable()
	{
	
	}

	// Use this for initialization
	protected virtual void Start()
	{
	
	}
	
	// Update is called once per frame
	protected virtual void Update()
	{
		mStateMachine.fOnUpdate(Time.deltaTime);
	}
	
	protected virtual void FixedUpdate()
	{
		mStateMachine.fOnFixedUpdate(Time.fixedDeltaTime);
	}
	
	protected virtual void LateUpdate()
	{

	}
	
	protected virtual void OnDrawGizmos()
	{
	
	}

	protected virtual void OnDrawGizmosSelected()
	{

	}
	//--------------------------------------------------------------------------------------------------------------------
		
	/* PROTECTED METHODS */
	//---------------------------------------------PROTECTED METHODS------------------------------------------------------
	// Message callbacks
	// Letting custom class handle it gives its character logic the flexibility to alert different state events
	// in response to these events.
	protected virtual void fOnHealthLoss(tAttackContext context)
	{
		mStateMachine.fOnStateEvent(cOnHealthLossStateEvent);
	}
	
	protected virtual void fOnHealthZero(tAttackContext context)
	{
		mStateMachine.fOnStateEvent(cOnHealthZeroStateEvent);
	}
	
	// Handlers for each animation event we allow to play audio or create effects
	protected void fPlayAudio(AnimationEvent e)
	{
		// Assumption - An AudioClip or AudioBank object must be serialized in the receipt of the event
		AudioClip audioClip = fFindAudioClip(e);
		
		GameObject go = fFindGameObjectInTree(this.gameObject, e.stringParameter);
		if(audioClip == null)
		{
			tGame.fWarning("tCharacterLogic.fPlayAudio - no AudioClip or tAudioBank defined in AnimationEvent in AnimationClip [" + e.animationState.name + "]! Aborting...");
			return;
		}
		if(go == null)
		{
			if(string.IsNullOrEmpty(e.stringParameter) == false)
				tGame.fWarning("tCharacterLogic.fPlayAudio - could not find GameObject named [" + e.stringParameter + "] to parent the audio to. Parenting to GameObject named [" + this.gameObject.name + "] instead.");
			
			go = this.gameObject;
		}
		
		// Play the audio as a static source. We don't want the audio to be lost if the character model is destroyed while the audio is playing.
		AudioSource.PlayClipAtPoint(audioClip, go.transform.position);
	}
	
	protected void fPlayEffect(AnimationEvent e)
	{
		GameObject prefab = e.objectReferenceParameter as GameObject;
		GameObject go = fFindGameObjectInTree(this.gameObject, e.stringParameter);
		if(prefab == null)
		{
			tGame.fWarning("tCharacterLogic.fPlayEffect - no prefab defined in AnimationEvent in AnimationClip [" + e.animationState.name + "]! Aborting...");
			return;
		}
		if(go == null)
		{
			if(string.IsNullOrEmpty(e.stringParameter) == false)
				tGame.fWarning("tCharacterLogic.fPlayEffect - could not find GameObject named [" + e.stringParameter + "] to parent the effect to. Parenting to GameObject named [" + this.gameObject.name + "] instead.");
			
			go = this.gameObject;
		}
		
		// Assumption - We can instantiate a GameObject out of the prefab
		GameObject effect = Instantiate(prefab) as GameObject;
		if(effect == null)
		{
			tGame.fWarning("tCharacterLogic.fPlayEffect - could not instantiate GameObject from prefab [" + prefab.name + "]! Aborting...");
			return;
		}
		
		// Position and parent the prefab
		effect.transform.position = go.transform.position;
		effect.transform.rotation = go.transform.rotation;
		effect.transform.parent = go.transform;
		
		// Assumption - The prefab contains a ParticleSystem at the root
		ParticleSystem ps = effect.GetComponent<ParticleSystem>();
		
		// Optional
		TrailRenderer tr = effect.GetComponent<TrailRenderer>();
		
		if(ps != null)
		{
			fSetParticleEffectEnabled(false, effect);	// Reset all the ParticleSystemComponents! Particles will not play otherwise.
			fSetParticleEffectEnabled(true, effect);
			
			// Assumption - destructions happens when the effect is done playing using the first paticle system's duration
			Destroy(effect, effect.particleSystem.duration);
		}
		else if(tr != null)
		{
			tr.autodestruct = true;	// Assumes max life time of a Trail Render in the scene
		}
	}
	
	protected virtual void fAssembleAudio()
	{
	}
	protected virtual void fDisassembleAudio()
	{
	}
	
	protected virtual void fAssembleAnimations()
	{
	}
	
	protected virtual void fDisassembleAnimations()
	{
	}

	protected virtual void fAssembleStateMachine()
	{
		mStateMachine = new tStateMachine2();
	}
	
	protected virtual void fDisassembleStateMachine()
	{
		mStateMachine = null;
	}

	/* Accessors. */
	protected Transform fGetTransformComponent() { return mTransformComponent; }
	protected Collider fGetColliderComponent() { return mColliderComponent; }
	protected Animation fGetAnimationComponent() { return mAnimationComponent; }
	protected AudioSource fGetAudioSourceComponent() { return mAudioSourceComponent; }
	protected tStateMachine2 fGetStateMachine() { return mStateMachine; }
	
	protected static void fAddAnimationClip(Animation animationComponent, AnimationClip animationClip)
	{
		if(animationComponent == null)
		{
			tGame.fWarning("tCharacterLogic.fAddAnimationClip - Animation component is null! Skipping...");
			return;
		}
		if(animationClip == null)
		{
			tGame.fWarning("tCharacterLogic.fAddAnimationClip - AnimationClip is null! Skipping...");
			return;
		}
		
		// Add the clip and its alias as well
		animationComponent.AddClip(animationClip, animationClip.name);
	}
	
	protected static void fRemoveAnimationClip(Animation animationComponent, AnimationClip animationClip)
	{
		if(animationComponent != null && animationClip != null)
			animationComponent.RemoveClip(animationClip);
	}

	// spawn clips are skipped instantly without a blend. Necessary for monsters that morph or when trying to restore a spawn state for spawns with default visual quality.
	protected static void fPlaySpawnAnimationClip(Animation animationComponent, AnimationClip animationClip)
	{
		if(animationComponent == null)
		{
			tGame.fWarning("tCharacterLogic.fPlayAnimationClip - Animation component is null! Skipping...");
			return;
		}
		if(animationClip == null)
		{
			tGame.fWarning("tCharacterLogic.fPlayAnimationClip - AnimationClip is null! Skipping...");
			return;
		}
		
		animationComponent.CrossFade(animationClip.name, cAnimationBlendNone, PlayMode.StopSameLayer);
	}
	
	protected static void fPlayAnimationClip(Animation animationComponent, AnimationClip animationClip)
	{
		if(animationComponent == null)
		{
			tGame.fWarning("tCharacterLogic.fPlayAnimationClip - Animation component is null! Skipping...");
			return;
		}
		if(animationClip == null)
		{
			tGame.fWarning("tCharacterLogic.fPlayAnimationClip - AnimationClip is null! Skipping...");
			return;
		}
			
		// Smooths out the animation of changing states.
		animationComponent.CrossFade(animationClip.name, cAnimationBlendDefault, PlayMode.StopSameLayer);
	}
	
	protected static bool fGetAnimationClipComplete(Animation animationComponent, AnimationClip animationClip, float earlyCompletionSeconds)
	{
		// We can use this function to determine if we've waited long enough to end the current state / go ahead with the next state.
		if(animationComponent == null)
		{
			tGame.fWarning("tCharacterLogic.fGetAnimationClipComplete - Animation component is null! Returning false...");
			return false;
		}
		if(animationClip == null)
		{
			tGame.fWarning("tCharacterLogic.fGetAnimationClipComplete - AnimationClip is null! Returning false...");
			return false;
		}
			
		// Assumption - Animation can be stopped or changed while playing. In such a case, we call it "done". 
		if(animationComponent.IsPlaying(animationClip.name) == false)
			return true;
			
		AnimationState curState = animationComponent[animationClip.name];
		return curState.time >= (curState.length - earlyCompletionSeconds);
	}
	
	protected static void fPlayAudioClip(AudioSource audioSourceComponent, AudioClip audioClip)
	{
		if(audioSourceComponent == null)
		{
			tGame.fWarning("tCharacterLogic.fPlayAudioClip - AudioSource component is null! Skipping...");
			return;
		}
		if(audioClip == null)
		{
			tGame.fWarning("tCharacterLogic.fPlayAudioClip - AudioClip is null! Skipping...");
			return;
		}

		// Overwrite any playing sound
		audioSourceComponent.clip = audioClip;
		audioSourceComponent.loop = true;
		audioSourceComponent.Play();
	}
	
	protected static T fGetComponentOrAddComponentIfMissing<T>(GameObject entity) where T : MonoBehaviour
	{
		T component = entity.GetComponent<T>();
		
		// Should assume this is not critical path
		if(component == null)
			component = entity.AddComponent<T>();
			
		return component;
	}
	
	protected static GameObject fFindGameObjectInTree(GameObject root, string name)
	{
		if(root.name == name)
			return root;

		// Depth first recursion in the off chance that object is in a child
		foreach(Transform child in root.transform)
		{
			GameObject go = fFindGameObjectInTree(child.gameObject, name);
			if(go != null)
				return go;
		}
		
		return null;
	}
	//--------------------------------------------------------------------------------------------------------------------
	
	/* PRIVATE METHODS */
	//----------------------------------------------PRIVATE METHODS-------------------------------------------------------
	private AudioClip fFindAudioClip(AnimationEvent e)
	{
		AudioClip audioClip;
		
		// Allow numerous audio clips to be played
		tAudioBank audioBank = e.objectReferenceParameter as tAudioBank;
		if(audioBank != null)
			audioClip = audioBank.fGetRandomAudioClip();
		else
			audioClip = e.objectReferenceParameter as AudioClip;
		
		return audioClip;
	}
	
	private static void fSetParticleEffectEnabled(bool enable, GameObject root)
	{
		if(root.GetComponent<ParticleSystem>() != null)
			root.SetActive(enable);
		
		foreach(Transform child in root.transform)
			fSetParticleEffectEnabled(enable, child.gameObject);
	}
	//--------------------------------------------------------------------------------------------------------------------
}
