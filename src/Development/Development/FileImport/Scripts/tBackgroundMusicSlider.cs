/*
 * Binds a slider to the theme music volume. The slider starts at the audio source's current
 * volume, and each change sets both the source and the audio manager's background volume.
 */
using UnityEngine;

public class tBackgroundMusicSlider : MonoBehaviour {

    public UISlider slider;
    public AudioSource backgroundMusic;

    void Awake()
    {
        if(backgroundMusic == null)
        {
            backgroundMusic = GameObject.FindGameObjectWithTag("ThemeMusic").GetComponent<AudioSource>();
        }

        slider.sliderValue = backgroundMusic.volume;
    }

    void OnSliderChange()
    {
        backgroundMusic.volume = slider.sliderValue;
        tGame.Instance.AudioManager.BgVolume = slider.sliderValue;
    }
}
