// Enemies take the prince's hits and die; props react to him; the health rules.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	/// <summary>
	/// Parents the new object under the given one, with any component types added at creation.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] types)
	{
		var go = new GameObject(name, types);
		go.transform.parent = parent.transform;
		return go;
	}

	// A level's prince, as its scene holds him.
	static tPrinceLogic Prince()
	{
		// Two hundred frames let the boot finish before the level scene is loaded.
		GameBoot.Start(200);
		LevelScene.Load<tScene1_6>("1_6");
		return tGame.Instance.Prince;
	}

	// A slime grunt as a level holds it.
	static tSlimeGruntLogic Slime()
	{
		var go = new GameObject("slime", typeof(MeshRenderer), typeof(tHealthLogic));
		// The slime is built inactive so its volume lists are set before its scripts run on
		// activation.
		go.SetActive(false);
		var slime = go.AddComponent<tSlimeGruntLogic>();
		foreach (var f in new[] { "mDetectVolumes", "mAttackVolumes", "mWeaponVolumes" }) LevelScene.Set(slime, f, new List<GameObject>());
		go.SetActive(true);
		return slime;
	}

	[Fact]
	public void SlimeHitThreeTimesByTheSpinningPrinceDies()
	{
		var prince = Prince();
		var slime = Slime();
		// Errors are counted from here, so anything logged during the boot does not fail the test.
		int errors = Debug.ErrorCount;
		prince.fEquipSword(true);
		EngineLoop.Step(5);
		// Each OnTriggerEnter sent to the prince's attack volume is one hit; after the third,
		// health is 0.
		for (int i = 0; i < 3; i++) prince.AttackRoot.transform.Find("AttackVolume").SendMessage("OnTriggerEnter", slime.collider);
		Assert.Equal(0u, slime.GetComponent<tHealthLogic>().fGetHealth());
		EngineLoop.Step(90);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the slime
		// was removed within 90 frames.
		Assert.True(slime == null);
		Assert.Equal(errors, Debug.ErrorCount);
	}

	[Fact]
	public void FallingKnightHurtsTheSlimeItLandsOn()
	{
		GameBoot.Start(2);
		var slime = Slime();
		var knight = new GameObject("knight", typeof(Rigidbody));
		knight.SetActive(false);
		// mBoneZPlane is the knight itself, set before activation like the slime's fields.
		LevelScene.Set(knight.AddComponent<tKnightLogic>(), "mBoneZPlane", knight);
		knight.SetActive(true);
		// Health is read before the landing so the assert below only needs to see a drop.
		uint health = slime.GetComponent<tHealthLogic>().fGetHealth();
		EngineLoop.Step(2);
		knight.SendMessage("OnTriggerEnter", slime.collider);
		Assert.True(slime.GetComponent<tHealthLogic>().fGetHealth() < health);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void BreakableStruckByTheSpinningPrinceBreaksIntoItsShards()
	{
		var prince = Prince();
		var prefabs = new GameObject("Prefabs");
		// An inactive parent keeps the broken-state template from being a live object.
		prefabs.SetActive(false);
		var broken = Child(prefabs, "broken");
		// The shard starts kinematic; the later isKinematic check shows the break set it free.
		Child(broken, "shard", typeof(Rigidbody), typeof(MeshRenderer)).rigidbody.isKinematic = true;
		var crate = new GameObject("crate", typeof(BoxCollider));
		crate.SetActive(false);
		crate.transform.position = new Vector3(2, 0, 0);
		var intact = Child(crate, "intact");
		var breakable = crate.AddComponent<tBreakable>();
		LevelScene.Set(breakable, "mIntactState", intact);
		LevelScene.Set(breakable, "mBrokenStatePrefab", broken);
		crate.SetActive(true);
		int errors = Debug.ErrorCount;
		prince.fEquipSword(true);
		EngineLoop.Step(2);
		prince.AttackRoot.transform.Find("AttackVolume").SendMessage("OnTriggerEnter", crate.collider);
		EngineLoop.Step(1);
		// One frame after the hit, the intact child is destroyed and the crate's collider is off;
		// 150 frames later the shards under the crate are gone too.
		Assert.True(intact == null);
		Assert.False(crate.collider.enabled);
		Assert.False(crate.GetComponentInChildren<Rigidbody>().isKinematic);
		EngineLoop.Step(150);
		Assert.Equal(0, crate.transform.childCount);
		Assert.Equal(errors, Debug.ErrorCount);
	}

	[Fact]
	public void BounceSurfaceLaunchesThePrinceAlongItsUp()
	{
		var prince = Prince();
		var pad = new GameObject("pad", typeof(BoxCollider)).AddComponent<tBounceSurface>();
		// A rotation of -90° about z turns the pad's up (0, 1, 0) into (1, 0, 0), so a strength of
		// 20 should give the velocity (20, 0, 0) checked below.
		pad.transform.rotation = Quaternion.Euler(0, 0, -90);
		pad.mBounceStrength = 20;
		EngineLoop.Step(1);
		pad.SendMessage("OnCollisionEnter", new Collision { collider = prince.GetComponentInChildren<PlayerCollider>().collider });
		Assert.True(prince.IsFalling);
		Assert.True(Vector3.Distance(new Vector3(20, 0, 0), prince.fGetPrinceVelocity()) < 0.01f);
	}

	[Fact]
	public void SlimeLeverPullsOnlyOnceTheSpinningPrinceHasPoppedItsSlime()
	{
		var prince = Prince();
		var slime = new GameObject("leverSlime", typeof(SphereCollider)).AddComponent<tSlimeTemp>();
		slime.mEnabled = true;
		var lever = new GameObject("lever", typeof(BoxCollider), typeof(AudioSource), typeof(Animation)).AddComponent<tLeverController>();
		lever.IsSlimeLever = true;
		lever.slimeTemp = slime;
		lever.LeverAnims = lever.animation;
		int pulls = 0;
		lever.OnLeverPull += (s, e) => pulls++;
		EngineLoop.Step(1);
		// Presses made before the slime is popped, first untouched and then touched by the
		// swordless prince, must not count as pulls.
		UICamera.Press(lever.gameObject, true, Vector2.zero);
		slime.SendMessage("OnTriggerEnter", prince.GetComponentInChildren<PlayerCollider>().collider);
		UICamera.Press(lever.gameObject, true, Vector2.zero);
		Assert.Equal(0, pulls);
		prince.fEquipSword(true);
		// With the sword equipped, the touch pops the slime; of the two presses after it, only one
		// pull is counted, and the lever's collider is turned off.
		slime.SendMessage("OnTriggerEnter", prince.GetComponentInChildren<PlayerCollider>().collider);
		UICamera.Press(lever.gameObject, true, Vector2.zero);
		UICamera.Press(lever.gameObject, true, Vector2.zero);
		EngineLoop.Step(1);
		Assert.Equal(1, pulls);
		Assert.False(lever.collider.enabled);
	}

	/// <summary>
	/// Records the health messages the object receives, in the order they arrive.
	/// </summary>
	class HealthMessages : MonoBehaviour
	{
		public List<string> Got = new List<string>();
		void fOnHealthLoss(tAttackContext c) { Got.Add("loss"); }
		void fOnHealthZero(tAttackContext c) { Got.Add("zero"); }
		void fOnHealthGain(tAttackContext c) { Got.Add("gain"); }
		void fOnHealthFull(tAttackContext c) { Got.Add("full"); }
	}

	[Fact]
	public void DemimortalHealthStopsAtOneAndHealingToFullSaysSo()
	{
		GameBoot.Start(2);
		var go = new GameObject("knight", typeof(HealthMessages));
		var health = go.AddComponent<tHealthLogic>();
		LevelScene.Set(health, "mMortality", tHealthLogic.tMortality.cDemimortal);
		// A demimortal hit of 5 leaves 1 instead of 0, so "loss" arrives but "zero" does not.
		go.SendMessage(tHealthLogic.cOnHurtMessage, new tHealthLogic.tHurtContext(null, 5));
		Assert.Equal(1u, health.fGetHealth());
		// Healing 5 from 1 stops at 3, and the "full" message shows that 3 is the maximum here.
		go.SendMessage(tHealthLogic.cOnHealMessage, new tHealthLogic.tHealContext(null, 5));
		Assert.Equal(3u, health.fGetHealth());
		Assert.Equal(new[] { "loss", "gain", "full" }, go.GetComponent<HealthMessages>().Got);
	}
}
