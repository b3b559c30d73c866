/*
 * Wraps PlayerPrefs with string and int accessors that check their keys, and holds the key names
 * used for level and gem values. Empty or null keys are logged and rejected instead of being
 * passed on.
 */
using UnityEngine;
public static class PersistentData
{
	public static string CurrentLevelIDKey="current_level_id";
	public static string CurrentLevelNameKey="current_level_name";
	public static string PreviousLevelIDKey="previous_level_id";
	public static string PreviousLevelNameKey="previous_level_name";
	public static string LoadLevelNameKey="load_level_name";
	public static string LoadLevelIDKey="load_level_id";
	public static string GemCountKey="gem_count";
	public static string LevelTitleName="level_title";
	
	
	public static void SetString(string key,string stringToSet)
	{
		// An empty value is refused too, so this method cannot store an empty string, and any
		// earlier value under the key stays.
		if(string.IsNullOrEmpty(key)||string.IsNullOrEmpty(stringToSet))
		{
			Debug.LogError("PersistentData::SetString( ) - Neither key nor data can be null!");
			return;
		}
		
		PlayerPrefs.SetString(key,stringToSet);
	}
	
	public static string GetString(string key)
	{
		if(string.IsNullOrEmpty(key))
		{
			Debug.LogError("PersistentData::GetString( ) - Key cannot be null!");
			return null;
		}
		if(PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetString(key);
		}
		return null;
	}
	
	public static void SetInt(string key,int data)
	{
		if(string.IsNullOrEmpty(key))
		{
			Debug.LogError("PersistentData::SetInt( ) - Key cannot be null!");
			return;
		}
		PlayerPrefs.SetInt(key,data);
	}
	
	public static int GetInt(string key)
	{
		if(string.IsNullOrEmpty(key))
		{
			Debug.LogError("PersistentData::GetInt( ) - Key cannot be null!");
			return -1;
		}
		if(PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetInt(key);
		}
		// -1 covers both a missing value and an empty key, so it cannot be told apart from a
		// stored -1.
		return -1;
	}
	
	
	
	
}
