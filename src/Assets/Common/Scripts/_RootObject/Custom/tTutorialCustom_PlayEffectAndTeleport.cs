/*
 * After _delay scaled seconds from being enabled, optionally moves the prince to _teleportPoint,
 * then launches him upward. It spawns _fxPrefab and plays _audioClip at his position, then removes
 * itself.
 */
using UnityEngine;

public class tTutorialCustom_PlayEffectAndTeleport : MonoBehaviour 
{
	public Transform _teleportPoint = null;
	public float _audioVolume = 1f;
	public float _delay = 1f;
	public GameObject _fxPrefab;
	public AudioClip _audioClip = null;

	private bool _delaying = false;

	public void OnEnable()
	{
		_delaying = true;
	}
	
	void Update () 
	{
		if( _delaying )
		{
			_delay -= Time.deltaTime;
			if( _delay < 0f )
			{
				if( _teleportPoint != null )
				{
					// Input is disabled around the position change and enabled again straight
					// after, within the same frame.
					tGame.Instance.Prince.gameObject.GetComponent<tPrinceLogic>().fSetInputEnabled(false);
					tGame.Instance.Prince.gameObject.transform.position = _teleportPoint.transform.position;
					tGame.Instance.Prince.gameObject.GetComponent<tPrinceLogic>().fSetInputEnabled(true);
				}
				tGame.Instance.Prince.gameObject.GetComponent<tPrinceLogic>().fSetPrinceVelocity(new Vector3(0, 10, 0));
				// The effect and the sound use the prince's position after any teleport.
				Instantiate(_fxPrefab, tGame.Instance.Prince.gameObject.transform.position, Quaternion.identity);
				if( _audioClip != null )
				{
					AudioSource.PlayClipAtPoint(_audioClip, tGame.Instance.Prince.gameObject.transform.position, _audioVolume);
				}
				Destroy(this);
			}
		}
	}
}
