using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineTests
{
	// A game billboard that writes down the engine's calls as it makes them.
	class RecordingBillboard : tScalingBillboard
	{
		public List<string> Calls = new List<string>();
		protected override void Awake() { Calls.Add("Awake"); base.Awake(); }
		protected override void Start() { Calls.Add("Start"); base.Start(); }
		protected override void Update() { if (!Calls.Contains("Update")) Calls.Add("Update"); base.Update(); }
	}

	[Fact]
	public void GameBehaviourRunsAwakeStartUpdateAndItsCoroutineThenDiesAsNull()
	{
		EngineLoop.Reset();
		var billboard = new GameObject("billboard").AddComponent<RecordingBillboard>();
		Assert.Equal(new[] { "Awake" }, billboard.Calls);
		Assert.NotNull(billboard.GetComponent<MeshRenderer>());

		EngineLoop.Step(1);
		Assert.Equal(new[] { "Awake", "Start", "Update" }, billboard.Calls);

		billboard.mMinScale = 1f;
		billboard.mMaxScale = 2f;
		billboard.mTime = 0.5f;
		billboard.fScaleBillboard();
		Assert.True(billboard.fIsScaling());
		EngineLoop.Step(15);
		float halfway = billboard.transform.localScale.x;
		Assert.InRange(halfway, 1.3f, 1.7f);
		EngineLoop.Step(30);
		Assert.False(billboard.fIsScaling());
		Assert.InRange(billboard.transform.localScale.x, 1.9f, 2f);

		GameObject go = billboard.gameObject;
		Object.Destroy(go);
		Assert.False(go == null);
		EngineLoop.Step(1);
		Assert.True(go == null);
		Assert.True(billboard == null);
	}
}
