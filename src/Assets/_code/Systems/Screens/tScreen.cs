// Base of the in-game screens that tScreenManager pushes, pops, covers and uncovers; tScreenButton clicks reach the screen's fOnClickEvent.
using UnityEngine;

public class tScreen : MonoBehaviour
{
	protected bool mTransitioning;

	protected virtual void Awake()
	{
	}

	public virtual void fOnPushed(bool animate)
	{
		mTransitioning = animate;
	}

	public virtual void fOnPopped(bool animate)
	{
		mTransitioning = animate;
	}

	public virtual void fOnCovered(bool animate)
	{
		mTransitioning = animate;
	}

	public virtual void fOnUncovered(bool animate)
	{
		mTransitioning = animate;
	}
}
