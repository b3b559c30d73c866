/*
 * Sets the music source's volume once at Awake, unaffected by listener volume.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class tBackgroundMusic : MonoBehaviour {
	
	void Awake() {
		audio.volume = tGame.Instance.AudioManager.BgVolume;
		audio.ignoreListenerVolume = true;
	}
}
