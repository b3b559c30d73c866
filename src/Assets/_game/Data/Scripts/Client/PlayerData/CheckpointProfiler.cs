// Marks named points of the start-up in the log.
using UnityEngine;

public static class CheckpointProfiler
{
	public static void ProfileCheckpoint(string name)
	{
		Debug.Log("Checkpoint: " + name + " (" + Time.realtimeSinceStartup + "s)");
	}
}
