/*
 * Relays an enemy's death to the assigned death counter; with none set, the call does nothing.
 */
using UnityEngine;

public class tTutorialEnemy : MonoBehaviour 
{
	public tTutorialCustom_MonsterDeathCounter _master;

	public void TutorialEnemyDead()
	{
		if( _master != null )
		{
			_master.DeathCounter();
		}
	}
}
