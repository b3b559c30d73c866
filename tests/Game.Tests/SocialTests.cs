using System.IO;
using UnityEngine;
using Xunit;

public class SocialTests
{
	[Fact]
	public void Scratch()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(10);
		System.Console.WriteLine("ERRORS: " + string.Join("\n", Debug.Errors));
	}
}
