// The stack of in-game screens: the top one is shown, the one under it covered.
using System.Collections.Generic;
using UnityEngine;

public class tScreenManager : MonoBehaviour
{
	private readonly List<tScreen> mScreens = new List<tScreen>();

	public void fPushScreen(tScreen screen, bool animate)
	{
		if (mScreens.Count > 0)
		{
			mScreens[mScreens.Count - 1].fOnCovered(animate);
		}
		mScreens.Add(screen);
		screen.fOnPushed(animate);
	}
}
