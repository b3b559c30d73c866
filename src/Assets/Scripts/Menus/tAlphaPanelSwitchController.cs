using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that cycles through a list of menu objects.
/// Only the object at the current index is active; stepping forward or backward
/// deactivates it and activates the next one, wrapping around at either end.
/// </summary>
public class tAlphaPanelSwitchController: tComponent {
	#region Unity Inspector Variables
	public List<GameObject> objects;
	#endregion

	private int mIndex;

	#region Unity API Functions
	protected override void Awake() {
		base.Awake();
		mIndex = 0;
	}
	#endregion

	#region Public Functions
	public void fSetIndex(int index) {
		mIndex = index;
	}
	#endregion

	#region Unity Inspector Function
	public void OnReverseToggle() {
		objects[mIndex].SetActive(false);
		if(mIndex - 1 < 0) {
			mIndex = objects.Count - 1;
		}
		else {
			mIndex--;
		}
		objects[mIndex].SetActive(true);
	}

	public void OnForwardToggle() {
		objects[mIndex].SetActive(false);
		if(mIndex + 1 >= objects.Count) {
			mIndex = 0;
		}
		else {
			mIndex++;
		}
		objects[mIndex].SetActive(true);
	}
	#endregion
}
