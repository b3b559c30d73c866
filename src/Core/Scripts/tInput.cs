/*
 * A static touch state machine over a platform-chosen input controller. fInitialize must run
 * first: it picks touch input on iPhone and mouse input elsewhere. fUpdate then moves the state
 * between Trigger, Press, Release and None, broadcasting a messenger event on each Trigger, Press
 * and Release and tracking the screen-space touch velocity.
 */
using UnityEngine;

namespace nInput
{
	public static class tInput
	{
		public enum tTouchState
		{
			Trigger,
			Press,
			Release,
			None
		}

		public const string 		cTouchTriggerEvent = "touch_trigger";
		public const string 		cTouchPressEvent = "touch_press";
		public const string 		cTouchReleaseEvent = "touch_release";
		
		private static tTouchState	mTouchState;
		
		private static tInputController mInputController;
		
		private static Vector3		mPreviousTouch;
		private static Vector3		mPreviousVelocity;

		public static tTouch pTouch
		{
			get { return mInputController.pTouch; }
		}

		public static Vector3 TouchVelocity
		{
			get { return mPreviousVelocity; }
		}

		public static tTouchState TouchState
		{
			get { return mTouchState; }
		}

		public static void fInitialize()
		{
			mTouchState = tTouchState.None;
			
			if( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				mInputController = new tTouchController();
			}
			else
			{
				mInputController = new tMouseController();
			}
		}
		
		/// <summary>
		/// A touch that starts from None or Release becomes Trigger. While it is held, every call
		/// yields Press, and lifting it yields one Release before the state returns to None.
		/// Velocity is the delta between successive recorded positions, so moving from (100,200) to
		/// (110,205) gives (10,5); it keeps its last value while the touch does not move.
		/// </summary>
		public static void fUpdate()
		{
			if ( ( mTouchState == tTouchState.None ) || ( mTouchState == tTouchState.Release ) )	
			{
				if ( mInputController.fTouchDetected() )
				{
					mTouchState = tTouchState.Trigger;
					mPreviousTouch = pTouch.screenPosition;
					nMessenger.tMessenger.fInvoke( cTouchTriggerEvent );
				}
				else
				{
					mTouchState = tTouchState.None;
				}
			}
			else
			{
				if ( mPreviousTouch != pTouch.screenPosition )
				{
					mPreviousVelocity = pTouch.screenPosition - mPreviousTouch;
					mPreviousTouch = pTouch.screenPosition;
				}
				
				if ( mInputController.fTouchDetected() )
				{
					mTouchState = tTouchState.Press;
					nMessenger.tMessenger.fInvoke( cTouchPressEvent );
				}
				else
				{
					mTouchState = tTouchState.Release;
					nMessenger.tMessenger.fInvoke( cTouchReleaseEvent );
					// Only the previous position is reset here; TouchVelocity still holds its last
					// value.
					mPreviousTouch = new Vector3( 0.0f, 0.0f, 0.0f );
				}
			}
		}
		
		public static bool fTouchDetected()
		{
			return mInputController.fTouchDetected();
		}
	}
}
