using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests
{
	[Fact]
	public void Explore()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		new GameObject("boot").AddComponent<tGame>();
		EngineLoop.Step(5);
		System.Console.WriteLine("GEMS=" + tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount());
		foreach (string e in Debug.Errors) System.Console.WriteLine("ERR: " + e.Split('\n')[0]);
	}
}
