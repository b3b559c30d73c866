/*
 * On enable, adds a tTutorialEnemy to the existing _monsterReference object and points it at
 * _deathCounter, so that enemy's death reaches the counter.
 */
using UnityEngine;

public class tTutorialCustom_MonsterSpawner : MonoBehaviour 
{
	public GameObject _monsterReference;
	public tTutorialCustom_MonsterDeathCounter _deathCounter;

	void OnEnable()
	{
		if( _monsterReference != null )
		{
			tTutorialEnemy tutorialEnemy		= _monsterReference.AddComponent("tTutorialEnemy") as tTutorialEnemy;
			tutorialEnemy._master				= _deathCounter;
		}
	}
}
