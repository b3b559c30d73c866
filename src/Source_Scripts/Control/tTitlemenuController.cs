/*
 * Starts the title theme when the component starts. fFadeThemeMusicOut lowers its volume linearly
 * from the current level toward zero over duration seconds, one step per frame.
 */
using UnityEngine;
using System.Collections;

//=============================================================================
// Title Menu Controller
//=============================================================================
public class tTitleMenuController : tComponent {

	public AudioSource themeMusic;

	
	//
	// MonoBehaviour
	//
	protected override void Start() {
		base.Start();
		themeMusic.Play();
	}
	
	protected virtual void OnDestroy() {
	}

  public void fFadeThemeMusicOut(float duration)
  {
    StartCoroutine(fFadeThemMusicRoutine(duration));
  }

  private IEnumerator fFadeThemMusicRoutine(float duration)
  {
    float startVolume = themeMusic.volume;
    float keepTime = 0f;
    while (keepTime <= duration)
    {
      keepTime += Time.deltaTime;
      // Example: with duration 2 and start volume 0.8, after 1 second t is 0.5, so the volume is
      // 0.4.
      float t = 1f - (keepTime / duration);
      themeMusic.volume = t * startVolume;

      yield return 0;
    }
  }
}
