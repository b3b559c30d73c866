/*
 * Sets the boost menu's tutorial-event flag whenever this component is enabled.
 */
using UnityEngine;

public class tTutorialCustom_TutorialBoostMenu : MonoBehaviour 
{
    public tBoostMenuController _boostMenu;    

	private void OnEnable()
	{
        _boostMenu._tutorialEventActive = true;
	}	
}
