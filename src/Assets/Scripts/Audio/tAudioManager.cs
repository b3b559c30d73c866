// The sound settings: effects and music volumes, kept across starts in PlayerPrefs; effects play at the listener's volume.
using UnityEngine;

public class tAudioManager
{
	private const string cSfxVolumeKey = "SfxVolume";
	private const string cBgVolumeKey = "BgVolume";

	public tAudioManager()
	{
		AudioListener.volume = SfxVolume;
	}

	public float SfxVolume
	{
		get { return PlayerPrefs.GetFloat(cSfxVolumeKey, 1.0f); }
		set
		{
			PlayerPrefs.SetFloat(cSfxVolumeKey, value);
			PlayerPrefs.Save();
			AudioListener.volume = value;
		}
	}

	public float BgVolume
	{
		get { return PlayerPrefs.GetFloat(cBgVolumeKey, 1.0f); }
		set
		{
			PlayerPrefs.SetFloat(cBgVolumeKey, value);
			PlayerPrefs.Save();
		}
	}
}
