/*
 * Syncs a slider with the audio manager's effects volume and plays a preview sound on each change
 * but the first.
 */
using UnityEngine;

public class tSoundFxSlider : MonoBehaviour {
	
	public UISlider slider;
	public AudioSource sliderSFX;
	public bool		FirstSFX = true;
	
	void Awake()
	{
		slider.sliderValue = tGame.Instance.AudioManager.SfxVolume;
	}
	
	void OnSliderChange()
	{
		tGame.Instance.AudioManager.SfxVolume = slider.sliderValue;
		
		PlaySliderSFX();
	}
	
	void PlaySliderSFX()
	{
		if (sliderSFX != null)
		{
			// Skips the first change; repeats are also skipped while the sound is still playing.
			if (!FirstSFX)
			{
				if (!sliderSFX.isPlaying)
				{
					sliderSFX.Play();
				}
			}	
		}
		
		// Cleared even without a sound source, so only the first change stays silent.
		FirstSFX = false;
	}
	
}
