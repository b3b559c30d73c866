/*
 * Each time it is enabled, spawns a gem from _gemPFB at the spawner's position and links it to
 * _gemCounter through an added tTutorialCustom_Gem; Reset destroys the spawned gem.
 */
using UnityEngine;

public class tTutorialCustom_GemSpawner : MonoBehaviour 
{
	public GameObject _gemPFB;
	public tTutorialCustom_GemCounter _gemCounter;
	private GameObject _GemInstance;

	void OnEnable()
	{
		if( _gemPFB != null )
		{
			_GemInstance							= Instantiate( _gemPFB, transform.position, Quaternion.identity ) as GameObject;
			tTutorialCustom_Gem gem					= _GemInstance.AddComponent("tTutorialCustom_Gem") as tTutorialCustom_Gem;
			gem._master								= _gemCounter;
		}
	}

	public void Reset()
	{
		Destroy(_GemInstance);
	}
}
