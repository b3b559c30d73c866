/*
 * Counts tutorial gems and finishes the step once enough are gathered. Gems call GemCounter, and
 * reaching _targetGemCount starts a _timer countdown. Update runs that countdown down, then sends
 * Complete upwards and removes the component. SetFailed halts the countdown and swaps the rings;
 * Reset undoes that and takes the collected gems back out of the inventory.
 */
using UnityEngine;

public class tTutorialCustom_GemCounter : MonoBehaviour 
{
	public int _targetGemCount = 0;
	private int _currentGemCount = 0;

	public float _timer = 0;
	private bool _delaying = false;
	private float _currentTimer = 0;

	private bool _failed = false;
	public GameObject _failRing = null;
	public GameObject _gemRing = null;
	
	void OnEnable()
	{
		_currentGemCount = 0;
		_delaying = false;
	}

	public void GemCounter()
	{
		_currentGemCount++;
		// Each call at or past the target restarts the countdown: with a target of 3, the third
		// gem starts it and a fourth sets it back to _timer.
		if( _currentGemCount >= _targetGemCount )
		{
			_delaying = true;
			_currentTimer = _timer;
		}
	}
	
	void Update ()
	{
		if( _delaying && !_failed )
		{
			_currentTimer -= Time.deltaTime;
			if( _currentTimer < 0f )
			{
				gameObject.SendMessageUpwards("Complete", SendMessageOptions.DontRequireReceiver);
				Destroy ( this );
			}
		}
	}

	public void Reset()
	{
		_delaying = false;
		_failed = false;
		if( _failRing != null )
		{
			_failRing.SetActive(false);
		}
		if( _gemRing != null )
		{
			_gemRing.SetActive(true);
		}

		if( _currentGemCount > 0 )
		{
			tInventoryItemDef inventoryItemDef		= tGame.Instance.InventoryItemTable.fGetInventoryItem("gem");
			if(inventoryItemDef == null) 
			{ 
				tGame.fError("tInventoryData - no gem definition."); 
				return;
			}

			var playerItems			= tGame.Instance.GameServer.PlayerData.fInventoryItems();
			tItem value;

			if (playerItems.TryGetValue("gem", out value ))
			{
				// _currentGemCount is cleared only in OnEnable, so it still holds this attempt's
				// gems here; 3 gems collected are sent as -3.
				tGame.Instance.GameServer.PlayerData.fUpdateInventoryItem(inventoryItemDef.ServerId, (_currentGemCount *-1));
			}
			else
			{
				tItem itemData			= new tItem();
				itemData.definitionId	= inventoryItemDef.ServerId;
				itemData.count			= 1;
				itemData.instanceValues	= string.Empty;
				tGame.Instance.GameServer.PlayerData.fSetInventoryItem(itemData);
			}
		}
	}

	public void SetFailed()
	{
		_failed = true;
		if( _failRing != null )
		{
			_failRing.SetActive(true);
		}
		if( _gemRing != null )
		{
			_gemRing.SetActive(false);
		}
	}
}
