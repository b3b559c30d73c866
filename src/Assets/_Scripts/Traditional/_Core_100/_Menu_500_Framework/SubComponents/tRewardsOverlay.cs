/*
 * Shows a timed reward popup with a title, an optional "unlocked" line, and up to three reward
 * icons, then removes itself. SpawnPrefab instantiates the overlay and copies the caller's title,
 * colours, reward data, unlocked flag and completion callback onto it. Because Unity runs Start
 * later than Awake, these values are in place when Start_Coroutine reads them. The coroutine plays
 * the audio, reveals each part after its inspector delay, waits _lifetime and closes. CloseOverlay
 * destroys the object and calls the callback once. A static counter tracks how many overlays are
 * alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class tRewardsOverlay : MonoBehaviour
{
	/// <summary>
	/// Caller-supplied settings that SpawnPrefab copies onto a new overlay. A null onComplete here
	/// replaces the default empty delegate, and CloseOverlay checks for that.
	/// </summary>
	public class SpawnParams
	{
		public string text;
		public Color textColor;
		public Color textEffectColor;
		public RewardData rewardData;
		public System.Action onComplete;
		public bool showUnlocked;
	}
	
	/// <summary>
	/// One reward icon entry: the inventory sprite to show and the amount shown as "+amount".
	/// </summary>
	private class RewardDisplayData
	{
		public string spriteName;
		public int amount;
		
		public RewardDisplayData( string spriteName, int amount )
		{
			this.spriteName = spriteName;
			this.amount		= amount;
		}
	}
	
	[WelteviaLayout("Time Delays", Order = 0)]
	[SerializeField] public float _viewDelay_Title	= 0.05f;
	[WelteviaLayout("Time Delays")]
	[SerializeField] public float _viewDelay_Anchor1	= 0.2f;
	[WelteviaLayout("Time Delays")]
	[SerializeField] public float _viewDelay_Anchor2	= 0.2f;
	[WelteviaLayout("Time Delays")]
	[SerializeField] public float _viewDelay_Anchor3	= 0.2f;
	[WelteviaLayout("Time Delays")]
	[SerializeField] public float _lifetime = 3.0f;
	
	[WelteviaLayout("Audio Sources", Order = 1)]
	[SerializeField] public AudioSource _musicAudioSource;
	[WelteviaLayout("Audio Sources")]
	[SerializeField] public AudioSource _stingerAudioSource;
	[WelteviaLayout("Audio Sources")]
	[SerializeField] public AudioSource _titleAudioSource;
	[WelteviaLayout("Audio Sources")]
	[SerializeField] public AudioSource _reward1AudioSource;
	[WelteviaLayout("Audio Sources")]
	[SerializeField] public AudioSource _reward2AudioSource;
	[WelteviaLayout("Audio Sources")]
	[SerializeField] public AudioSource _reward3AudioSource;
	
	[WelteviaLayout("Reward Objects", Order = 3)]
	[SerializeField] public GameObject _rewardPrefab;
	[WelteviaLayout("Reward Objects")]
	[SerializeField] public GameObject _anchor1;
	[WelteviaLayout("Reward Objects")]
	[SerializeField] public GameObject _anchor2;
	[WelteviaLayout("Reward Objects")]
	[SerializeField] public GameObject _anchor3;
	
	[WelteviaLayout("Title Objects", Order = 4)]
	[SerializeField] public GameObject _titleContainer;
	[WelteviaLayout("Title Objects")]
	[SerializeField] public UILabel _titleLabel;
	[WelteviaLayout("Title Objects")]
	[SerializeField] public UILabel _titleDropLabel;
	[WelteviaLayout("Title Objects")]
	[SerializeField] public GameObject _unlockedContainer;
	[WelteviaLayout("Title Objects")]
	[SerializeField] public UILabel _unlockedLabel;
	[WelteviaLayout("Title Objects")]
	[SerializeField] public UILabel _unlockedDropLabel;
	
	[WelteviaLayout("Other Objects", Order = 5)]
	[SerializeField] public GameObject _container1;
	[WelteviaLayout("Other Objects")]
	[SerializeField] public GameObject _container2;
	[WelteviaLayout("Other Objects")]
	[SerializeField] public GameObject _container3;
	
	
	private System.Action _onComplete = delegate{};
	/// <summary>
	/// Awake raises this count and OnDestroy lowers it, so Exists stays true while any overlay is
	/// alive.
	/// </summary>
	private static int _instanceCount;
	
	private RewardData _rewardData;
	private bool _showUnlocked;
	private bool _closing = false;
	
	
	
	
	
	public static bool Exists
	{
		get { return _instanceCount > 0; }
	}
	
	public string TitleText
	{
		set
		{
			if( _titleLabel != null )
				_titleLabel.text = value;
			
			if( _titleDropLabel != null )
				_titleDropLabel.text = value;
		}
	}
	
	public Color TitleColor
	{
		set
		{
			if( _titleLabel != null )
				_titleLabel.color = value;
			
			if( _titleDropLabel != null )
				_titleDropLabel.color = value;
		}
	}
	
	public Color TitleEffectColor
	{
		set
		{
			if( _titleLabel != null )
				_titleLabel.effectColor = value;
			
			if( _titleDropLabel != null )
				_titleDropLabel.effectColor = value;
		}
	}
	
	public RewardData RewardData
	{
		set { _rewardData = value; }
	}
	
	
	
	/// <summary>
	/// Returns null only when the prefab is null. If the instance has no tRewardsOverlay, it comes
	/// back without any setup. Scale is reset to one even when no parent is given.
	/// </summary>
	public static GameObject SpawnPrefab(GameObject prefab, GameObject parent, SpawnParams spawnParams)
	{
		if( prefab==null )
			return null;
		
		GameObject spawnedPrefab = Instantiate(prefab) as GameObject;
		tRewardsOverlay rewardsOverlay = spawnedPrefab.GetComponent<tRewardsOverlay>();
		if( rewardsOverlay==null )
			return spawnedPrefab;
		
		if( parent!=null )
		{
			rewardsOverlay.transform.parent		= parent.transform;
			rewardsOverlay.transform.localPosition	= Vector3.zero;
		}
        rewardsOverlay.transform.localScale = Vector3.one;

		if( spawnParams!=null )
		{
			rewardsOverlay.TitleText		= spawnParams.text;
			rewardsOverlay.TitleColor		= spawnParams.textColor;
			rewardsOverlay.TitleEffectColor	= spawnParams.textEffectColor;
			rewardsOverlay.RewardData		= spawnParams.rewardData;
			rewardsOverlay._onComplete		= spawnParams.onComplete;
			rewardsOverlay._showUnlocked	= spawnParams.showUnlocked;
		}
		
		return spawnedPrefab;
	}
	
	
	
	void Awake()
	{
		_instanceCount++;
	}
	
	void Start()
	{
		StartCoroutine(Start_Coroutine());
	}
	
	void OnDestroy()
	{
		_instanceCount--;
	}
	
	
	/// <summary>
	/// Timeline example with the default delays, a title, and two rewards: wait 0.05s and show the
	/// title, wait 0.2s and show reward 1, wait 0.2s and show reward 2, then wait 3.0s and close.
	/// That totals about 3.45s, plus another 0.05s when the unlocked line is shown.
	/// </summary>
	IEnumerator Start_Coroutine()
	{
		PlayAudio("music");
		PlayAudio("stinger");
		PlayAudio("title");
		
		// An empty title skips the title delay. The first reward then uses _viewDelay_Title
		// instead of _viewDelay_Anchor1, so the reveal rhythm starts earlier.
		bool hasTitleText = !string.IsNullOrEmpty(_titleLabel.text);
		if( hasTitleText )
			yield return new WaitForSeconds(_viewDelay_Title);
		_titleContainer.SetActive(true);
		_titleLabel.font = tGameData.Instance.CurrentLanguageFont;
		_titleDropLabel.font = tGameData.Instance.CurrentLanguageFont;
		
		// The unlocked line always waits its own title delay, whether or not the title text was
		// empty.
		if( _showUnlocked )
		{
			yield return new WaitForSeconds(_viewDelay_Title);
			_unlockedContainer.SetActive(true);
			_unlockedLabel.font = tGameData.Instance.CurrentLanguageFont;
			_unlockedDropLabel.font = tGameData.Instance.CurrentLanguageFont;
		}
		
		List<RewardDisplayData> displayDataList = new List<RewardDisplayData>();
		
		if( _rewardData.Gems > 0 )
			displayDataList.Add( new RewardDisplayData(tInventoryData.fGetItemDef("gem").SpriteName, _rewardData.Gems) );
		
		if( _rewardData.MagicRefills > 0 )
			displayDataList.Add( new RewardDisplayData(tInventoryData.fGetItemDef("refillMagicFull").SpriteName, _rewardData.MagicRefills) );
		
		// A boost whose item definition or sprite name is missing logs an error and breaks out of
		// the loop. Boosts after it in the list are then not shown, while entries already added
		// stay.
		foreach( var boostData in _rewardData.Boosts )
		{
			if( boostData.Count > 0 )
			{
				var currItemDef = tInventoryData.fGetItemDef(boostData.BoostType.InventoryItemId());
				if( currItemDef==null )
				{
					Debug.LogError("tInventoryItemDef not found for inventory item id: "+boostData.BoostType.InventoryItemId());
					break;
				}
				
				if( string.IsNullOrEmpty(currItemDef.SpriteName) )
				{
					Debug.LogError("tInventoryItemDef for inventory item id ("+boostData.BoostType.InventoryItemId()+") has no SpriteName");
					break;
				}
				
				displayDataList.Add( new RewardDisplayData(currItemDef.SpriteName, boostData.Count) );
			}
		}
		
		// Only indexes 0 to 2 map to an anchor. Any further entries keep a null anchor and are
		// skipped without waiting, so at most three icons appear.
		for( int i=0; i<displayDataList.Count; i++ )
		{
			float viewDelay = 0.0f;
			GameObject anchor=null, container=null;
			switch( i )
			{
				case 0:
					if( hasTitleText )
						viewDelay = _viewDelay_Anchor1;
					else
						viewDelay = _viewDelay_Title;
					anchor = _anchor1;
					container = _container1;
					break;
				
				case 1:
					viewDelay = _viewDelay_Anchor2;
					anchor = _anchor2;
					container = _container2;
					break;
				
				case 2:
					viewDelay = _viewDelay_Anchor3;
					anchor = _anchor3;
					container = _container3;
					break;
			}
			
			if( anchor != null )
			{
				yield return new WaitForSeconds(viewDelay);
				CreateRewardPrefab( _rewardPrefab, anchor, displayDataList[i] );
				container.SetActive(true);
				// For index 1 this builds "reward2", which PlayAudio maps to the
				// _reward2AudioSource field.
				PlayAudio("reward"+(i+1));
			}
		}
		
		// The lifetime countdown starts only after the last icon is shown, so each added reward
		// makes the popup stay longer.
		yield return new WaitForSeconds(_lifetime);
		
		CloseOverlay();
	}
	
	/// <summary>
	/// The _closing flag makes repeat calls do nothing. An early close from outside and the
	/// coroutine's own close therefore destroy the object and run the callback only once.
	/// </summary>
	public void CloseOverlay()
	{
		if( _closing )
			return;
		_closing = true;

        // Destroy takes effect at the end of the frame, so the callback still runs while this
        // object exists.
        Destroy( gameObject );

		if( _onComplete != null )
			_onComplete();
	}
	
	/// <summary>
	/// Returns without doing anything when an argument is null or the prefab has no tGenericReward.
	/// In that second case the instance is left unparented.
	/// </summary>
	private void CreateRewardPrefab(GameObject prefab, GameObject parent, RewardDisplayData displayData)
	{
		if( prefab==null || parent==null || displayData==null )
			return;
		
		GameObject spawnedPrefab = Instantiate(prefab) as GameObject;
		tGenericReward genericReward = spawnedPrefab.GetComponent<tGenericReward>();
		if( genericReward == null)
			return;
		
		genericReward.Text				= string.Format("+{0}", displayData.amount);
		genericReward.Sprite.spriteName	= displayData.spriteName;
		
		spawnedPrefab.transform.parent = parent.transform;
		spawnedPrefab.transform.localPosition = Vector3.zero;
		spawnedPrefab.SetActive (true);
	}
	
	/// <summary>
	/// Looks up the public field named "_" + name + "AudioSource" by reflection, so "title" reads
	/// _titleAudioSource. An unknown name or an unassigned source is skipped silently.
	/// </summary>
	private void PlayAudio(string name)
	{
		string key = string.Format("_{0}AudioSource", name);
		FieldInfo field = typeof(tRewardsOverlay).GetField( key );
		if( field == null )
			return;
		
		AudioSource audioSource = field.GetValue(this) as AudioSource;
		if( audioSource == null )
			return;
		
		audioSource.Play();
	}
}
