// A level's scene as Unity loads it: after tGame.fLoadScene, the objects the scene holds (camera, input, prince, scene script, GUI, HUD), fields wired as the inspector would.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Builds a level scene's objects around a scene script and wires them before any of them runs.
/// </summary>
public static class LevelScene
{
	// What the scenes' named objects hold for their scripts: the animated characters and props, the royals' power-up spawners.
	static readonly Dictionary<string, Type> cHeld = new Dictionary<string, Type> { { "SidneySlime", typeof(Animation) }, { "DemoQueen", typeof(Animation) }, { "mChest", typeof(Animation) }, { "KingAbility", typeof(tPowerUpSpawner) }, { "PlushkinAbility", typeof(tPowerUpSpawner) }, { "KingPower", typeof(tPowerUpSpawner) } };

	/// <summary>
	/// Asks tGame to load the named scene, then builds what that scene holds.
	/// </summary>
	public static T Load<T>(string sceneName) where T : tSceneScript
	{
		tGame.Instance.fLoadScene(sceneName);
		return Build<T>(sceneName);
	}

	/// <summary>
	/// Waits up to 300 frames for the scene to load, then creates every root inactive and wires it.
	/// The roots are activated together at the end, so no script runs before the others are set;
	/// after that it steps until tGame stops loading, at most 100 frames.
	/// </summary>
	public static T Build<T>(string sceneName) where T : tSceneScript
	{
		// The level's package may be fetched over real HTTP first: real time between frames.
		for (int i = 0; i < 300 && Application.loadedLevelName != sceneName; i++)
		{
			EngineLoop.Step(1);
			Thread.Sleep(1);
		}

		var roots = new List<GameObject>();
		GameObject cameras = Root(roots, "Cameras");
		GameObject main = Child(cameras, "MainCamera");
		main.AddComponent<Camera>();
		main.AddComponent<tCameraZoom>();
		main.AddComponent<tTargetTransform>();
		tCamera camera = main.AddComponent<tCamera>();
		camera.mName = "MainCamera";
		// The controller's default camera is the main camera's tCamera.
		cameras.AddComponent<tCameraController>().mDefaultCamera = camera;

		Wire(Root(roots, "Input").AddComponent<tInputSystem>());

		GameObject prince = Root(roots, "Prince");
		prince.tag = "Player";
		prince.AddComponent<SphereCollider>();
		prince.AddComponent<Rigidbody>();
		// The pelvis is the ragdoll root and carries the PlayerCollider, whose collider is what
		// Limb returns for touches.
		GameObject pelvis = Child(prince, "bind_pelvis");
		pelvis.AddComponent<Rigidbody>();
		pelvis.AddComponent<SphereCollider>();
		pelvis.AddComponent<PlayerCollider>();
		prince.AddComponent<tRagdoll>().ragdollRoot = pelvis;
		GameObject attack = Child(prince, "AttackRoot");
		attack.AddComponent<Rigidbody>();
		attack.AddComponent<SphereCollider>();
		attack.AddComponent<tColliderLogic>();
		// The attack volume is a trigger that tests send OnTriggerEnter to, as hits by the
		// spinning prince.
		GameObject volume = Child(attack, "AttackVolume");
		volume.AddComponent<SphereCollider>().isTrigger = true;
		volume.AddComponent<tTriggerLogic>();
		// The sword is a pickup parented to the prince, with its own hand_R object.
		tSword sword = Pickup<tSword>("sword");
		sword.transform.parent = prince.transform;
		sword.swordHand = Child(prince, "hand_R");
		foreach (Type t in new[] { typeof(tStatsInstance), typeof(tTriggerLogic), typeof(tCameraShot) })
			prince.AddComponent(t);
		tPlayerController controller = prince.AddComponent<tPlayerController>();
		controller.mPlayerRagdoll = prince.GetComponent<tRagdoll>();
		tPrinceLogic logic = prince.AddComponent<tPrinceLogic>();
		Set(logic, "mAttackRoot", attack);
		Set(logic, "mBoneZPlane", pelvis);
		Set(logic, "mMagnetTrigger", Child(prince, "Magnet").AddComponent<SphereCollider>());
		RagdollAnimation animation = Child(prince, "RagdollAnimation").AddComponent<RagdollAnimation>();
		animation.ragdoll = controller.mPlayerRagdoll;
		animation.ragdollAnimation = prince.GetComponent<Animation>();
		// Adds the two clips by name to the Animation on the prince.
		foreach (string clip in new[] { "attack", "PrincePerilousEmpoweredAnnotated" }) animation.ragdollAnimation.AddClip(new AnimationClip { name = clip }, clip);
		animation.ragdollSkeleton = animation.kinematicSkeleton = prince.AddComponent<Skeleton>();
		Set(logic, "mRagdollAnimation", animation);
		Set(logic, "mSword", sword);
		Set(logic, "mGrabHand", Child(prince, "grab_hand").AddComponent<Rigidbody>());
		// Wires every component on the prince, including the ones set by hand above.
		foreach (Component c in prince.GetComponents<Component>()) Wire(c);

		T scene = Root(roots, "SceneScript").AddComponent<T>();
		// The gold-medal check is on only when the game has stats for the current scene.
		Set(scene, "mCheckForGoldMedal", tGame.Instance.CurrentSceneStats != null);
		Wire(scene);
		// The bat triggers are ticked Check For Exit: the level turns its bats off when the prince leaves.
		foreach (tLevelTrigger trigger in scene.GetComponentsInChildren<tLevelTrigger>(true)) trigger.CheckForExit = trigger.name.StartsWith("triggerBats");
		foreach (tHintArrow arrow in scene.GetComponentsInChildren<tHintArrow>(true)) arrow.gameObject.AddComponent<SphereCollider>();
		// A path holds its nodes; a grab node its collider and the body it holds the prince to (a chain link, its hinge); a world award is a prefab, not a live object.
		foreach (tPath path in scene.GetComponentsInChildren<tPath>(true))
			for (int i = 0; i < 2; i++) Child(path.gameObject, "Node" + i).transform.localPosition = Vector3.right * i;
		foreach (tGrabController grab in scene.GetComponentsInChildren<tGrabController>(true))
		{
			grab.gameObject.AddComponent<BoxCollider>();
			Set(grab, "mAttachPrinceTo", grab.gameObject.AddComponent<Rigidbody>());
			if (grab is tChainController) grab.gameObject.AddComponent<HingeJoint>();
		}
		foreach (Transform held in scene.GetComponentsInChildren<Transform>(true))
			if (cHeld.TryGetValue(held.name, out Type type)) Wire(held.gameObject.AddComponent(type));
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		// Moving world awards under an inactive parent keeps them out of the running scene.
		foreach (tWorldAward award in scene.GetComponentsInChildren<tWorldAward>(true)) award.transform.parent = prefabs.transform;
		Wire(Root(roots, "DemoInGameGUI").AddComponent<tDemoInGameGUI>());
		tBoostMenuController boostMenu = Root(roots, "BoostMenu").AddComponent<tBoostMenuController>();
		Wire(boostMenu);
		tBootViews.fBoostMenuButtons(boostMenu);
		GameObject hud = Root(roots, "InGamePanel");
		hud.AddComponent<UIPanel>();
		tInGameScreen screen = hud.AddComponent<tInGameScreen>();
		Wire(screen);
		screen.mWidgets.mProgressMeterSlider.gameObject.AddComponent<UIPanel>();
		foreach (tZCoinIndicator indicator in hud.GetComponentsInChildren<tZCoinIndicator>(true)) indicator.gameObject.AddComponent<AudioSource>();
		Wire(hud.AddComponent<StarController>());
		GameObject powerUpIndicator = Child(hud, "PowerUpIndicator");
		powerUpIndicator.AddComponent<AudioSource>();
		Wire(powerUpIndicator.AddComponent<tPowerUpIndicator>());
		Wire(Root(roots, "StarFinder").AddComponent<tStarFinderController>());
		tRoyalAbilityController abilities = Root(roots, "RoyalAbilities").AddComponent<tRoyalAbilityController>();
		foreach (string duration in new[] { "mSwordAbilityDuration", "mPlushkinAbilityDuration", "mQueenAbilityDuration", "mKingAbilityDuration" })
			Set(abilities, duration, 10f);
		Wire(abilities);

		foreach (GameObject go in roots) go.SetActive(true);
		// Activating the roots lets the scene script finish loading, which is awaited for up to
		// 100 frames.
		for (int i = 0; i < 100 && tGame.Instance.Loading; i++) EngineLoop.Step(1);
		return scene;
	}

	/// <summary>
	/// Builds an item the prince can touch: a trigger sphere with a renderer, named after the item
	/// and wired.
	/// </summary>
	public static T Pickup<T>(string itemName) where T : tPickUp
	{
		GameObject go = new GameObject(itemName);
		go.AddComponent<SphereCollider>().isTrigger = true;
		go.AddComponent<MeshRenderer>();
		T pickup = go.AddComponent<T>();
		pickup.mItemName = itemName;
		Wire(pickup);
		return pickup;
	}

	public static Collider Limb { get { return tGame.Instance.Prince.GetComponentInChildren<PlayerCollider>().collider; } }

	/// <summary>
	/// With no collider given, the touch comes from the prince's own collider, not his limb.
	/// </summary>
	public static void Touch(Component target, Collider by = null)
	{
		target.SendMessage("OnTriggerEnter", by ?? tGame.Instance.Prince.collider);
	}

	/// <summary>
	/// Walks from the object's type up through its base types and sets the first field with that
	/// name, public or not; a name that no type declares is ignored without error.
	/// </summary>
	public static void Set(object target, string name, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
			if (t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) is FieldInfo f) { f.SetValue(target, value); return; }
	}

	/// <summary>
	/// Roots start inactive and are recorded so Build can activate them all at once.
	/// </summary>
	static GameObject Root(List<GameObject> roots, string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		roots.Add(go);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Every component built here goes through the same wiring with the same argument.
	/// </summary>
	public static void Wire(Component component)
	{
		tBootViews.fWire(component, 0);
	}
}
