/*
 * Shows a medal reward popup that reveals the medal name, then the gem and refill amounts, and
 * destroys itself after a set lifetime. SpawnPrefab instantiates the prefab, parents it, resets
 * its scale, and copies the medal type and rewards into the new instance. That all happens before
 * the instance's Start runs and launches the reveal coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tMedalRewards : MonoBehaviour
{
	//
	// Members 
	//
	public GameObject _medalParent;
    public UILabel    _medalText;
    public UILabel    _medalDropText;
    public ParticleSystem _medalFx;

	public GameObject _gemParent;
	public UILabel    _gemCountText;
    public UILabel    _gemCountDropText;
	public ParticleSystem _gemFx;
	
	public GameObject _refillParent;
	public UILabel    _refillText;
	public UILabel    _refillDropText;
	public ParticleSystem _refillFx;
	
	private uint _gemReward;
	private uint _refillReward;

	private tLevelStats.tMedal _medalType = tLevelStats.tMedal.cNone;
	
	// Members: editor
	public float _viewDelay_Medal = 0.05f;
	public float _viewDelay_Gem = 0.15f;
	public float _viewDelay_Refill = 0.25f;
	public float _lifetime = 3.0f;
	
	
	public class SpawnParams
    {
		public tLevelStats.tMedal MedalType { get; set; }
		public uint GemReward { get; set; }
		public uint RefillReward { get; set; }
	}
	
	/// <summary>
	/// Returns silently when the prefab is null or has no tMedalRewards component; with null params
	/// the instance keeps cNone and zero rewards.
	/// </summary>
	public static void SpawnPrefab( GameObject prefab, GameObject parent, SpawnParams spawnParams )
    {
		if( prefab == null ) {
			return;
		}
		
		GameObject go = (GameObject)Instantiate( prefab );
		tMedalRewards medalRewards = go.GetComponent<tMedalRewards>();
		if( medalRewards == null ) {
			return;
		}
		
		// Link
		if( parent != null ){
			medalRewards.transform.parent = parent.transform;
		}
		
		// Reset scale
		medalRewards.transform.localScale = Vector3.one;
		
		// Set event data
		if( spawnParams != null ){
			medalRewards._medalType = spawnParams.MedalType;
			medalRewards._gemReward = spawnParams.GemReward;
			medalRewards._refillReward = spawnParams.RefillReward;
		}
	}
	
	void Start()
	{
		StartCoroutine( Start_Coroutine() );
	}

	/// <summary>
	/// Each reveal waits its own delay before activating. With the defaults the medal shows at 0.05
	/// seconds, the gems at 0.20 and the refills at 0.45, and a skipped section adds no wait.
	/// Without medal data or an entry for the medal type nothing is revealed, and the object still
	/// waits out the lifetime before being destroyed.
	/// </summary>
	IEnumerator Start_Coroutine()
	{
		MedalData medalData = tGameData.Instance.MedalData;
		if( medalData != null ){
			MedalEntry medalEntry = medalData.GetMedalEntry(_medalType);
			if( medalEntry != null ) {
				
				// Medal
				if( _medalParent != null ){
					_medalText.color = medalEntry.TextColor;
					_medalText.effectColor = medalEntry.EffectColor;
					fUpdateText(_medalText, _medalDropText, medalEntry.RewardName);
					
					yield return new WaitForSeconds( _viewDelay_Medal );
					_medalParent.SetActive(true);
				}
				
				// Gem
				if( _gemParent != null && _gemReward > 0 ){
					fUpdateText(_gemCountText, _gemCountDropText, string.Format("+{0}", _gemReward));
					
					yield return new WaitForSeconds( _viewDelay_Gem );
					_gemParent.SetActive(true);
				}
				
				// Refill
				if( _refillParent != null && _refillReward > 0 ){
					fUpdateText(_refillText, _refillDropText, string.Format("+{0}", _refillReward));
					
					yield return new WaitForSeconds( _viewDelay_Refill );
					_refillParent.SetActive(true);
				}
			}
		}
		
		yield return new WaitForSeconds( _lifetime ); // Gets overridden by queue system
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Writes the same text to both the label and its drop label.
	/// </summary>
	void fUpdateText( UILabel label, UILabel dropLabel, System.Object obj )
    {
		string text = obj.ToString();
		label.text = text;
		dropLabel.text = text;
	}
}
