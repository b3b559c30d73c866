/*
 * A stopwatch that the caller advances through fUpdate. It counts only between fStart and fStop,
 * and fReset zeroes it without stopping it.
 */
using UnityEngine;

public class tTimer 
{
	public tTimer( )
	{
		mKeepTime = false;
		mElapsedTime = 0f;
	}
	
	public void fUpdate( float dt )
	{
		if ( mKeepTime )
		{
			// Once the time passes the limit, the next update clamps it to cMaxTime, which formats
			// as 99:59.
			if ( mElapsedTime < cMaxTime )
			{
				mElapsedTime += dt;
			}
			else
			{
				mElapsedTime = cMaxTime;
			}
		}
	}
	
	public void fStart( )
	{
		mKeepTime = true;
	}
	
	public void fStop( )
	{
		mKeepTime = false;
	}
	
	public void fReset( )
	{
		mElapsedTime = 0f;
	}
	
	public float ElaspedTime
	{
		get
		{
			return this.mElapsedTime;
		}
	}
		
	public float fGetTime( )
	{
		return mElapsedTime;
	}
	
	public string fGetFormattedTime( )
	{
		// For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as 02:05.
		int lMinutes = (int)(mElapsedTime / 60);
		int lSeconds = (int)(mElapsedTime - ( lMinutes * 60 ) );
		return string.Format ( cTimeFormat, lMinutes, lSeconds );
	}
		
	public const float cMaxTime = 5999.99f;
	
	
	private const string cTimeFormat = "{0:00}:{1:00}";
	
	private bool mKeepTime = false;
	
	private float mElapsedTime = 0f;
}
