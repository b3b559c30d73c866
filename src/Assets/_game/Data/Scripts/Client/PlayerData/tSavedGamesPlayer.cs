// Saved games store: one file per save name under Application.persistentDataPath/SavedGames; the last saved is the one with the higher save count.
using System;
using System.IO;
using UnityEngine;

public class tSavedGamesPlayer
{
	private string fPath(string name)
	{
		return Path.Combine(Application.persistentDataPath, "SavedGames", name);
	}

	public void fSaveDataToFile(string name, byte[] data)
	{
		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(fPath(name)));
			File.WriteAllBytes(fPath(name), data);
		}
		catch (Exception ex)
		{
			throw new SaveGamesException("could not save " + name + ": " + ex.Message, ex);
		}
	}

	public byte[] fLoadDataFromFile(string name)
	{
		try
		{
			return File.ReadAllBytes(fPath(name));
		}
		catch (Exception ex)
		{
			throw new SaveGamesException("could not load " + name + ": " + ex.Message, ex);
		}
	}

	public bool fSaveDataExists(string name)
	{
		return File.Exists(fPath(name));
	}

	public DateTime? fGetLastTimeSaved(string name)
	{
		if (!fSaveDataExists(name))
			return null;
		return File.GetLastWriteTimeUtc(fPath(name));
	}

	public int fGetLastSavedGameIndex(string name0, string name1)
	{
		int count0 = fGetSaveCount(name0);
		int count1 = fGetSaveCount(name1);
		if (count0 < 0 && count1 < 0)
			return -1;
		return (count1 > count0) ? 1 : 0;
	}

	// A save starts with its version and its save count (see tGameClientPlayerData.fSaveDataToSaveGames).
	private int fGetSaveCount(string name)
	{
		if (!fSaveDataExists(name))
			return -1;
		byte[] data = fLoadDataFromFile(name);
		return (data.Length >= 8) ? BitConverter.ToInt32(data, 4) : 0;
	}
}
