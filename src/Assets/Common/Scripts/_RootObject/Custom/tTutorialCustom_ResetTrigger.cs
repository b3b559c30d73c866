/*
 * Sends the prince back to _teleportPoint after he fails a tutorial section. Entering sets
 * _resetting, loads _resetTimer from _resetDelay and calls Failed, which broadcasts SetFailed to
 * _customObject and its children. When the timer runs out, Update plays effects, teleports and
 * relaunches the prince, resets _customObject and clears _resetting.
 */
using UnityEngine;

public class tTutorialCustom_ResetTrigger : MonoBehaviour 
{
	public Transform _teleportPoint;
	public tTutorialCustomObject _customObject;
	public GameObject _fxPrefab;
	public float _audioVolume = 1f;
	public AudioClip _audioClip;

	public float _resetDelay;
	public float _resetTimer;
	public bool _resetting;

	public GameObject _affirmation;
	public bool _destroyOnCollision;
	
	public void OnTriggerEnter(Collider otherObject) 
	{
		// The _resetting check keeps a second entry from restarting a pending countdown.
		if( otherObject.gameObject == tGame.Instance.Prince.gameObject && !_resetting )
		{
			_resetting = true;
			_resetTimer = _resetDelay;
			Failed();
		}
	}

	void Update () 
	{
		if( _resetting  )
		{
			_resetTimer -= Time.deltaTime;
			if( _resetTimer < 0f )
			{
				// _fxPrefab is spawned twice: here at the spot he leaves, and again at the
				// teleport point.
				Instantiate(_fxPrefab, tGame.Instance.Prince.gameObject.transform.position, Quaternion.identity);
				tGame.Instance.Prince.gameObject.GetComponent<tPrinceLogic>().fSetInputEnabled(false);
				tGame.Instance.Prince.gameObject.transform.position = _teleportPoint.transform.position;
				tGame.Instance.Prince.gameObject.GetComponent<tPrinceLogic>().fSetInputEnabled(true);
				// Horizontal velocity is mirrored and the prince is pushed down: moving at x = 4,
				// he leaves at (-4, -10, 0).
				tGame.Instance.Prince.gameObject.GetComponent<tPrinceLogic>().fSetPrinceVelocity(new Vector3(tGame.Instance.Prince.gameObject.GetComponent<Rigidbody>().velocity.x * -1, -10, 0));
				Instantiate(_fxPrefab, tGame.Instance.Prince.gameObject.transform.position, Quaternion.identity);
				if( _affirmation != null )
				{
					Instantiate(_affirmation, tGame.Instance.Prince.gameObject.transform.position, Quaternion.identity);
				}

				if( _audioClip != null )
				{
					AudioSource.PlayClipAtPoint(_audioClip, tGame.Instance.Prince.gameObject.transform.position, _audioVolume);
				}
				if( _customObject != null )
				{
					_customObject.Reset();
				}
				_resetting = false;
				if( _destroyOnCollision )
				{
					Destroy(this);
				}
			}
		}
	}

	public void Failed()
	{
		if( _customObject != null )
		{
			_customObject.BroadcastMessage("SetFailed", SendMessageOptions.DontRequireReceiver);
		}
	}
}
