/*
 * Turns the head toward the prince each frame while mEnabled, by at most mTurnRate degrees per
 * second.
 */
using UnityEngine;

[AddComponentMenu("SceneScripts/Props/tAmbientSlimePlant")]
public class tAmbientSlimePlant : tComponent
{
	
	public GameObject head;
	
	public bool mEnabled;
	
	public float mTurnRate = 50.0f;
	
	protected override void Start()
	{
		base.Start();
		
	}
	
	void Update()
	{
		fHeadRoutine();
	}
	
	
	void fHeadRoutine()
	{
		if( mEnabled )
		{
			Vector3 direction = tGame.Instance.Prince.transform.position - head.transform.position;
			
			// Converts degrees to radians per frame: 50 degrees per second at 0.02 seconds gives 1
			// degree, about 0.0175 radians.
			direction = Vector3.RotateTowards( head.transform.forward, direction, Mathf.PI/180.0f*mTurnRate*Time.deltaTime, 1.0f );
			
			head.transform.rotation = Quaternion.LookRotation( direction );
		}
	}
	
}
