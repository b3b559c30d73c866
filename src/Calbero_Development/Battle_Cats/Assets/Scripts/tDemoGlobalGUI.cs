using UnityEngine;

/** PURPOSE:
 *  This script persists across level loads
 *			-> Keeps track of the level it started the game in
 *			-> Remembers the previous level and the total gems collected
 */

public class tDemoGlobalGUI : MonoBehaviour
{
	public bool mSigLogoShown;
	public bool mLevelReloaded;

	private int totalGemsCollected = 0;

	private string lastKnownLevel = string.Empty;
	private string previousLevel = string.Empty;

	protected void Awake()
	{		
		// Ensure we are not destoryed during level transitions
		DontDestroyOnLoad (this);
		
		// Calculate the level we started in
		if (lastKnownLevel == string.Empty)
		{
			lastKnownLevel = tGame.Instance.SceneName;
		}
	}

	protected void OnLevelWasLoaded(int level)
	{
		string currentScene = tGame.Instance.SceneName;
		
		if (currentScene == lastKnownLevel)
		{
			mLevelReloaded = true;
		}
		else 
		{
			mLevelReloaded = false;
			
			previousLevel = lastKnownLevel;

			lastKnownLevel = currentScene;
		}
	}
	
	public void fAddToTotalGems(int quantity)
	{
		totalGemsCollected += quantity;
	}
	
	public int fGetTotalGemsCollected()
	{
		return totalGemsCollected;
	}
	
	public string fGetPreviousLevel()
	{
		return previousLevel;
	}
}
