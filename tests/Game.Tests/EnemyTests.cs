using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	static void Boot()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "en" + Guid.NewGuid());
		Directory.CreateDirectory(Application.persistentDataPath);
		new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(2);
	}

	static void Set(object o, string field, object value)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(o, value); return; }
		}
		throw new MissingFieldException(o.GetType().Name, field);
	}

	static GameObject Child(GameObject parent, string name, params Type[] types)
	{
		var go = new GameObject(name, types);
		go.transform.parent = parent.transform;
		return go;
	}

	// The plainest camera rig and prince a level holds: the prince attacks through his own attack root and volume.
	static tPrinceLogic Prince()
	{
		var rig = new GameObject("Cameras");
		rig.SetActive(false);
		Child(rig, "Main", typeof(tCameraZoom), typeof(tTargetTransform)).AddComponent<tCamera>().mName = "Main";
		rig.AddComponent<tCameraController>();
		rig.SetActive(true);
		var go = new GameObject("Prince", typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(Skeleton));
		go.tag = "Player";
		go.SetActive(false);
		var root = Child(go, "AttackRoot", typeof(Rigidbody), typeof(SphereCollider), typeof(tColliderLogic));
		Child(root, "AttackVolume", typeof(SphereCollider), typeof(tTriggerLogic));
		go.AddComponent<tStatsInstance>();
		go.AddComponent<tTriggerLogic>();
		go.AddComponent<tCameraShot>();
		var ragdoll = go.AddComponent<tRagdoll>();
		ragdoll.ragdollRoot = go;
		var anim = go.AddComponent<RagdollAnimation>();
		anim.ragdollAnimation = go.AddComponent<Animation>();
		anim.ragdollAnimation.AddClip(new AnimationClip { name = "attack" }, "attack");
		anim.ragdoll = ragdoll;
		anim.ragdollSkeleton = anim.kinematicSkeleton = go.GetComponent<Skeleton>();
		var sword = Child(go, "Sword").AddComponent<tSword>();
		sword.swordHand = go;
		var prince = go.AddComponent<tPrinceLogic>();
		Set(prince, "mAttackRoot", root);
		Set(prince, "mSword", sword);
		Set(prince, "mRagdollAnimation", anim);
		Set(prince, "mMagnetTrigger", Child(go, "Magnet").AddComponent<SphereCollider>());
		go.AddComponent<tPlayerController>().mPlayerRagdoll = ragdoll;
		go.SetActive(true);
		Child(go, "Collider", typeof(SphereCollider), typeof(PlayerCollider));
		EngineLoop.Step(2);
		return prince;
	}

	static tSlimeGruntLogic Slime()
	{
		var go = new GameObject("slime", typeof(MeshRenderer), typeof(tHealthLogic));
		go.SetActive(false);
		var slime = go.AddComponent<tSlimeGruntLogic>();
		foreach (var f in new[] { "mDetectVolumes", "mAttackVolumes", "mWeaponVolumes" }) Set(slime, f, new List<GameObject>());
		go.SetActive(true);
		return slime;
	}

	[Fact]
	public void SlimeHitThreeTimesByTheSpinningPrinceDies()
	{
		Boot();
		var prince = Prince();
		var slime = Slime();
		int errors = Debug.ErrorCount;
		prince.fEquipSword(true);
		EngineLoop.Step(5);
		for (int i = 0; i < 3; i++) prince.AttackRoot.transform.Find("AttackVolume").SendMessage("OnTriggerEnter", slime.collider);
		Assert.Equal(0u, slime.GetComponent<tHealthLogic>().fGetHealth());
		EngineLoop.Step(90);
		Assert.True(slime == null);
		Assert.Equal(errors, Debug.ErrorCount);
	}
}
