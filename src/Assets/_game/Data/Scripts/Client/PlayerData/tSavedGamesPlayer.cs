// Saved games store: one file per save name under Application.persistentDataPath/SavedGames.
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
		DateTime? time0 = fGetLastTimeSaved(name0);
		DateTime? time1 = fGetLastTimeSaved(name1);
		if (time0 == null && time1 == null)
			return -1;
		if (time0 == null || (time1 != null && time1.Value > time0.Value))
			return 1;
		return 0;
	}
}
