/*
 * Serialized list of audio clips with indexed and random access; Random.Range excludes its upper
 * bound, so random picks stay within 0 to count-1.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class tAudioBank : ScriptableObject {
	
	[SerializeField]
	private List<AudioClip> mAudioClips;
	
	public int fGetAudioClipCount() {
		return mAudioClips.Count;
	}
	
	public AudioClip fGetAudioClip(int index) {
		return mAudioClips[index];
	}
	
	public AudioClip fGetRandomAudioClip() {
		return mAudioClips[UnityEngine.Random.Range(0, fGetAudioClipCount())];
	}
}
