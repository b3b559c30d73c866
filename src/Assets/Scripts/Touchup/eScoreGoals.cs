/*
 * Score goals as combinable bit flags; e.g. Gems | Time is 5.
 */
using System;

[Flags]
public enum eScoreGoals
{
	None = 0,
	Gems = 1,
	Stars = 2,
	Time = 4,
	ZCoins = 8
}
