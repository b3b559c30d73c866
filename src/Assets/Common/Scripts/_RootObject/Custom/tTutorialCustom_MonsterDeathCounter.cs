/*
 * Counts calls to DeathCounter and, once the count reaches targetDeathCount, sends Complete up the
 * hierarchy and removes this component.
 */
using UnityEngine;

public class tTutorialCustom_MonsterDeathCounter : MonoBehaviour 
{
	public int targetDeathCount = 0;
	private int currentDeathCount = 0;

	void OnEnable()
	{
		currentDeathCount = 0;
	}

	public void DeathCounter()
	{
		currentDeathCount++;
		if( currentDeathCount >= targetDeathCount )
		{
			gameObject.SendMessageUpwards("Complete", SendMessageOptions.DontRequireReceiver);
			Destroy ( this );
			enabled = false;
		}
	}

	void Update ()
	{
		// This also completes on the first frame when targetDeathCount is 0 or below.
		if( currentDeathCount >= targetDeathCount )
		{
			gameObject.SendMessageUpwards("Complete", SendMessageOptions.DontRequireReceiver);
			Destroy ( this );
		}
	}
}
