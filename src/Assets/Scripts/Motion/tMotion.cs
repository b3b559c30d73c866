using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

/// <summary>
/// A single frame holds the motion input for a single render frame. This stores the information necessary to 
/// replay the frame.
/// </summary>
public class tMotionFrame
{
	public enum eFrameType
	{
		Empty = 0,
		Drag = 1,
		PressChanged = 2,
	}

	public tMotionFrame( eFrameType t, bool pressed, Vector2 screenDelta, Vector3 worldDelta, Vector2 pos, int frameId, float frameDt )
	{
		FrameType = t;
		Pressed = pressed;
		ScreenDelta = screenDelta;
		WorldDelta = worldDelta;
		NGUILastTouch = pos;
		ScreenPosition = new Vector3( pos.x, pos.y, 100.0f );

		FrameId = frameId;
		FrameDt = frameDt;
	}

	public override string ToString()
	{
		return String.Format( "[Frame: FT={0}, WD={1:N1}, V={2:N2}]", FrameType.ToString().Substring(0,4), WorldDelta, WorldDelta.magnitude );
	}

	public void fApplyCurrentFrame()
	{
		UICamera.lastTouchPosition = NGUILastTouch;
	}

	public void fProgressMotion( tPrinceLogic prince )
	{
		UICamera.lastTouchPosition = NGUILastTouch;

		if( FrameType == eFrameType.Drag )
		{
			prince.OnDrag( ScreenDelta );
		}
		else if( FrameType == eFrameType.PressChanged )
		{
			prince.OnPress( Pressed );
		}
	}

	public eFrameType FrameType	{ get; private set; }
	public bool Pressed { get; private set; }
	public Vector2 ScreenDelta { get; private set; }
	public Vector3 WorldDelta { get; private set; }
	public Vector2 NGUILastTouch { get; private set; }
	public Vector3 ScreenPosition { get; private set; }

	public int FrameId { get; private set; }
	public float FrameDt { get; private set; }
}

/// <summary>
/// A motion is a recording of the player's gestures made from the time a finger is pressed to the screen to
/// the time it's off the touch screen. A motion can be recorded and replayed.
/// </summary>
public class tMotion
{
	List<tMotionFrame> mFrames;
	int mReplayFrameNumber = -1;

	public tMotion()
	{
		mFrames = new List<tMotionFrame>();

		StartTime = 0;
		EndTime = 0;
		RootSpeedAtEnd = -1;
		MotionSpeedAtEnd = -1;
		TotalSpeed = -1;
		TotalForce = -1;
		InflectionTime = -1;
	}

	public float MotionElapsedTime { get { return EndTime - StartTime; } }

	public float EndTime { get; private set; }
	public float StartTime { get; private set; }
	public float RootSpeedAtEnd	{ get; private set; }
	public float MotionSpeedAtEnd { get; private set; }
	public float TotalSpeed	{ get; private set; }
	public float TotalForce { get; private set; }
	public Vector3 InflectionVector { get; private set; }
	public float InflectionTime { get; private set; }
	public List<tMotionFrame> Frames { get { return mFrames; } }

	public override string ToString()
	{
		string str = string.Format( "[Motion: T:{0:N3} RS:{1:N1} MS: {2:N1} TS:{3:N1} TF:{4:N1} \nSum:{5} Spe:{6:N2}]\n", 
			MotionElapsedTime, RootSpeedAtEnd, MotionSpeedAtEnd, TotalSpeed, TotalForce, InflectionVector, InflectionVector.magnitude/InflectionTime );

		for( int ig=0; ig<mFrames.Count; ig++ )
		{
			if( (mReplayFrameNumber != -1) && (ig > mReplayFrameNumber) )
				continue;
			str += mFrames[ig] + "\n";
		}

		return str;
	}

	public void fCalculateInflection()
	{
		// We calc the motion backwards, because the final frame may not have motion, for instance if
		// the player pressed, dragged and then let go very slowly.
		InflectionVector = Vector3.zero;
		InflectionTime = 0;

		for( int ig=mFrames.Count-1; ig>=0; ig-- )
		{
			tMotionFrame frame = mFrames[ig];

			InflectionTime += frame.FrameDt;
			InflectionVector += frame.WorldDelta;

			// exit early
			if( InflectionTime > 0.35f )
				break;
		}

		InflectionTime = Mathf.Max( InflectionTime, 0.001f );
	}

	public void fReportSpeeds( float root, float motion, float totalSpeed, float totalForce )
	{
		RootSpeedAtEnd = root;
		MotionSpeedAtEnd = motion;
		TotalSpeed = totalSpeed;
		TotalForce = totalForce;
	}

	public void fStartReplay()
	{
		mReplayFrameNumber = 0;
	}

	public void fApplyCurrentFrame()
	{
		if( mReplayFrameNumber == -1 )
		{
			tGame.fWarning( "tMotion - attempting replay on a motion that hasn't started." );
			return;
		}
		if( mFrames.Count == 0 )
		{
			tGame.fWarning( "tMotion - attempted replay has no frames." );
			return;
		}

		if( (mFrames[mReplayFrameNumber].FrameType == tMotionFrame.eFrameType.PressChanged) && !mFrames[mReplayFrameNumber].Pressed )
		{
			return;
		}

		mFrames[mReplayFrameNumber].fApplyCurrentFrame();
	}

	public bool fProgressMotion( tPrinceLogic prince )
	{
		if( mReplayFrameNumber == -1 )
		{
			tGame.fWarning( "tMotion - attempting replay on a motion that hasn't started." );
			return true;
		}
		if( mFrames.Count == 0 )
		{
			tGame.fWarning( "tMotion - attempted replay has no frames." );
			return true;
		}

		mFrames[mReplayFrameNumber].fProgressMotion( prince );

		return (++mReplayFrameNumber) >= mFrames.Count;
	}

	public void fAddUpdate()
	{
		// If a frame was already recorded this render frame, we skip this one, because only one Motion can be recorded per frame.
		if( mFrames.Count != 0 )
		{
			tMotionFrame prevFrame  = mFrames[mFrames.Count - 1];
			if( prevFrame.FrameId == Time.frameCount )
				return ;
		}

		mFrames.Add( new tMotionFrame( tMotionFrame.eFrameType.Empty, false, Vector2.zero, Vector3.zero, UICamera.lastTouchPosition, Time.frameCount, Time.deltaTime ) );
	}

	public void fAddOnPress( bool pressed )
	{
		// If the last frame this control change, we throw it away, because only one Motion can have been recorded per frame.
		if( mFrames.Count != 0 )
		{
			tMotionFrame prevFrame  = mFrames[mFrames.Count - 1];
			if( (prevFrame.FrameId == Time.frameCount) && (prevFrame.FrameType == tMotionFrame.eFrameType.Empty) )
				mFrames.RemoveAt( mFrames.Count-1 );
		}

		mFrames.Add( new tMotionFrame( tMotionFrame.eFrameType.PressChanged, pressed, Vector2.zero, Vector3.zero, UICamera.lastTouchPosition, Time.frameCount, Time.deltaTime ) );

		if( pressed )
			StartTime = Time.timeSinceLevelLoad;
		else
			EndTime = Time.timeSinceLevelLoad;
	}

	public void fAddOnDrag( Vector2 delta, Vector3 worldDelta )
	{
		// If the last frame this control change, we throw it away, because only one Motion can have been recorded per frame.
		if( mFrames.Count != 0 )
		{
			tMotionFrame prevFrame  = mFrames[mFrames.Count - 1];
			if( (prevFrame.FrameId == Time.frameCount) && (prevFrame.FrameType == tMotionFrame.eFrameType.Empty) )
				mFrames.RemoveAt( mFrames.Count-1 );
		}

		mFrames.Add( new tMotionFrame( tMotionFrame.eFrameType.Drag, false, delta, worldDelta, UICamera.lastTouchPosition, Time.frameCount, Time.deltaTime ) );
	}
}
