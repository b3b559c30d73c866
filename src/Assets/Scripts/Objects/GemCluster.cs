/*
 * Gathers the tGem components under this object, listens for each one being collected, and rewards
 * the player once all of them are picked up with no gap longer than the configured time: a
 * randomly chosen style spawns an effect and floating localized text at the prince and plays a
 * sound. Awake creates the list, Start fills it and subscribes, and OnDestroy unsubscribes from
 * the gems still listed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GemCluster : MonoBehaviour
{
	#region Member Variables

	/// <summary>
	/// Holds only the gems not yet collected; the cluster completes when this list is empty.
	/// </summary>
	private List<tGem>		_gems				= null;
	/// <summary>
	/// -1 marks "no pickup yet", so the first pickup never fails the time-gap test.
	/// </summary>
	private float			_lastPickupTime		= -1;

	#endregion

	#region MonoBehaviour Functions

	void Awake()
	{
		_gems = new List<tGem>();
		_lastPickupTime = -1;
	}

	void Start()
	{
		tGem[] gems = GetComponentsInChildren<tGem>();
		foreach (tGem gem in gems)
		{
			if (gem != null)
			{
				gem.OnGemCollected += OnGemCollected;
				_gems.Add(gem);
			}
		}
	}

	void OnDestroy()
	{
		foreach (tGem gem in _gems)
		{
			gem.OnGemCollected -= OnGemCollected;
		}
	}

	#endregion
	
	#region Private Functions
	
	private void OnGemCollected(object obj, System.EventArgs args)
	{
		tGem gem = obj as tGem;
		// Events raised by anything other than a tGem are ignored.
		if(gem == null)
		{
			return;
		}
		
		// check if it's been too long since the last gem pickup
		if (_lastPickupTime > 0 && Time.time - _lastPickupTime > tGameData.Instance.GemClusterData.TimeAllowedBetweenPickups)
		{
			// destroy this object
			Object.Destroy(this);
			return;
		}
		
		// Stamped only after the gap test passes. Example: with 2 seconds allowed and the last
		// pickup at 10.0, a pickup at 12.5 gives a gap of 2.5 and removes this component instead.
		_lastPickupTime = Time.time;
		
		// remove this gem from the list
		_gems.Remove(gem);
		
		// check if we're done, and trigger completion
		CheckForCompletion();
	}
	
	private void CheckForCompletion()
	{
		// check if we're complete
		if (_gems.Count > 0)
		{
			return;
		}

		// Missing data ends completion silently, with no effect, text or sound.
		GemClusterData data = tGameData.Instance.GemClusterData;
		if (data == null)
		{
			return;
		}

		// select a random style
		GemClusterData.GemClusterEntry clusterEntry = data.GemClusterStyles[Random.Range(0, data.GemClusterStyles.Count)];

        // The style came from integer Random.Range, whose upper bound is exclusive, so any index
        // from 0 to Count-1 can be picked.
        if (clusterEntry != null)
        {
			// instantiate the FX
			Object.Instantiate(clusterEntry.collectFx, tGame.Instance.Prince.transform.position, tGame.Instance.Prince.transform.rotation);

			FloatingText.TextParams textParams = new FloatingText.TextParams();
			textParams.text = Localization.Localize(clusterEntry.textLocalizationKey);
			textParams.font = tGameData.Instance.GetCurrentLanguageFont();
			textParams.startScale = new Vector3(data.ScaleStart, data.ScaleStart, 1.0f);
			textParams.endScale = new Vector3(data.ScaleEnd, data.ScaleEnd, 1.0f);
			textParams.duration = data.Duration;
			textParams.rotationMin = new Vector3(0.0f, 0.0f, data.RotationMin);
			textParams.rotationMax = new Vector3(0.0f, 0.0f, data.RotationMax);
			textParams.startPosition = tGame.Instance.Prince.transform.position;
			// The text rises from the prince's position by the fixed PositionChange offset.
			textParams.endPosition = textParams.startPosition + data.PositionChange;
			textParams.easeStyle = JalraRix.Easing.Style.Linear;
			textParams.startAlpha = data.AlphaStart;
			textParams.endAlpha = data.AlphaEnd;
			textParams.color = clusterEntry.textColor;
			textParams.effectStyle = clusterEntry.effectStyle;
			textParams.effectColor = clusterEntry.effectColor;
			textParams.effectDistance = clusterEntry.effectDistance;
			
			// spawn the text object
			FloatingText.CreateObject(textParams);

			// The effect and text appear at the prince, but the sound plays at the cluster's own
			// position.
			AudioSource.PlayClipAtPoint( clusterEntry.collectAudioClip, transform.position );
        }
	}
	
	#endregion
}
