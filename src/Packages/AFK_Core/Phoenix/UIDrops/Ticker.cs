// Counts a value from where it stands to its goal over a duration, with an easing style.
using System;
using UnityEngine;

namespace JalraRix
{
	public static partial class Easing
	{
		public class Ticker
		{
			public event Action<float> OnChange;

			private EaseMethod mEase;
			private float mDuration;
			private float mTime;
			private float mFrom;
			private float mValue;
			/// <summary>
			/// The goal is a whole number, while mFrom and mValue hold fractional steps toward it.
			/// </summary>
			private uint mGoal;

			public Ticker(Style style, float duration, uint start)
			{
				mEase = GetEaseMethod(style);
				mDuration = duration;
				// Starting at the end of the duration with the value on the goal, Update does
				// nothing until a different goal is set.
				mTime = duration;
				mFrom = start;
				mValue = start;
				mGoal = start;
			}

			public uint Goal
			{
				set
				{
					// Setting the same goal again does not restart the tween.
					if (value == mGoal)
						return;
					mGoal = value;
					// The tween restarts from wherever the value stands now, so a goal changed
					// midway continues from there instead of jumping.
					mFrom = mValue;
					mTime = 0f;
				}
			}

			public void Update()
			{
				if (mTime >= mDuration && mValue == mGoal)
					return;
				mTime = Math.Min(mTime + Time.deltaTime, mDuration);
				// E.g. Linear from 0 to 100 over 2s gives 25 after 0.5s, and exactly 100 once time
				// reaches the duration. A zero duration jumps straight to the goal.
				mValue = mTime >= mDuration ? mGoal : mEase(mTime, mFrom, mGoal - mFrom, mDuration);
				if (OnChange != null)
					OnChange(mValue);
			}
		}
	}
}
