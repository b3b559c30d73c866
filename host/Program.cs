// The start: Unity's part of booting the game (see README).
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
		PlayerPrefs.SetString("tElvoTia.Host", ElvoTiaServer.Start());
		new GameObject("Game").AddComponent<tGame>();
		for (int frame = 0; frame < frames && !EngineLoop.QuitRequested; frame++)
		{
			EngineLoop.Step(1);
		}
		EngineLoop.Quit();
		return 0;
	}
}
